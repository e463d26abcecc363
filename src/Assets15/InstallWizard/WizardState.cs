using Alnotor.ZalvaVik.Desktop;

namespace Assets15.InstallWizard
{
	/// <summary>
	/// Выбор пользователя, который страницы мастера передают друг другу
	/// </summary>
	public class WizardState
	{
		public OneCConfigurationElement SelectedConfigElement { get; set; }

		/// <summary>
		/// Уровень лицензии: один из SupportTypes выбранной конфигурации
		/// </summary>
		public SupportedTypes SelectedProductLevel { get; set; }
	}
}
