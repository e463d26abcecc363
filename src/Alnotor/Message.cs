/*
 * Logging verbosity levels and log filter kinds, each member carrying a Russian Description
 * attribute meant as its display text.
 */
using System.ComponentModel;

namespace Alnotor
{
    /// <summary>
    /// Per their descriptions, members go from fewest to most messages logged, with Fatal at 0 and
    /// Debug at 4.
    /// </summary>
    public enum LevelLog
    {
        [Description("Только фатальные ошибки")]
        Fatal,
        [Description("Ошибки")]
        Error,
        [Description("Ошибки и предупреждения")]
        ErrorWarning,
        [Description("Ошибки, предупреждения и информационные сообщения")]
        All,
        [Description("Отладка (все сообщения)")]
        Debug
    }

    public enum LoggerFilterType
    {
        [Description("IP адрес")]
        IP,
        [Description("Вызываемая функция")]
        FUNCTION
    }
}
