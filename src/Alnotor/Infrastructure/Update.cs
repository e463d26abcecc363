namespace Alnotor.Infrastructure
{
    // Тип проверки апдейта
    public enum CheckEntry
    {
        Default,
        Everything, // проверка обоих пакетов
        Server, // проверка обновления только для сервера
        Client // проверка обновления только для клиента
    }

    // Состояние апдейта
    public enum CheckUpdateState
    {
        None,
        UpdateAvailable,
        UpdateUnAvailable
    }
}
