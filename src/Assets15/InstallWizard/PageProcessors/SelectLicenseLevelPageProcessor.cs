/*
 * Ties the radio buttons of one wizard page to WizardState.SelectedProductLevel. Only levels that
 * are both in LEVELS and among the selected configuration's SupportTypes count, and a radio counts
 * only if its Tag names such a level. The constructor picks a default level; BeforeOpenPage checks
 * the matching radio and subscribes to the wizard's BeforeSwitchPages, whose handler stores the
 * checked level when the user leaves this page and then unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Alnotor.ZalvaVik.Desktop;
using InstallWizard.Controls;

namespace Assets15.InstallWizard.PageProcessors
{
	/// <summary>
	/// Страница выбора уровня лицензии: переключатели, в Tag которых имя уровня
	/// </summary>
	internal class SelectLicenseLevelPageProcessor : IPageProcessor
	{
		private static readonly string[] LEVELS = { "Ass15Standardi", "Ass15Advanced" };

		private readonly Wizard _wizard;
		private readonly WizardState _state;
		private readonly WizardPage _page;

		public SelectLicenseLevelPageProcessor(Wizard wizard, WizardState state, WizardPage page)
		{
			_wizard = wizard;
			_state = state;
			_page = page;

			// Needs _state.SelectedConfigElement to be set already. The default is the first
			// supported level, or null if there is none; OnLeavePage then replaces it with any
			// radio that is already checked.
			_state.SelectedProductLevel = SupportedLevels().FirstOrDefault();
			OnLeavePage();
		}

		public bool NeedOpenPage()
		{
			// With one or no enabled level radio there is nothing to choose, so the page is
			// skipped and the default level stays.
			return LevelRadios().Count(x => x.Enabled) > 1;
		}

		public void BeforeOpenPage()
		{
			foreach (RadioButton radio in LevelRadios())
				radio.Checked = radio.Tag as string == _state.SelectedProductLevel?.Name;
			// The handler removes itself, so each opening adds exactly one subscription.
			_wizard.BeforeSwitchPages += Wizard_BeforeSwitchPages;
		}

		public void OnLeavePage()
		{
			RadioButton selected = LevelRadios().FirstOrDefault(x => x.Checked);
			if (selected != null)
				_state.SelectedProductLevel = GetLevel((string)selected.Tag);
		}

		private void Wizard_BeforeSwitchPages(object sender, Wizard.BeforeSwitchPagesEventArgs e)
		{
			// A switch already cancelled by an earlier handler, or one starting from another page,
			// is ignored, and the subscription stays.
			if (e.Cancel || _wizard.Pages[e.OldIndex] != _page)
				return;
			_wizard.BeforeSwitchPages -= Wizard_BeforeSwitchPages;
			OnLeavePage();
		}

		private IEnumerable<SupportedTypes> SupportedLevels()
		{
			return _state.SelectedConfigElement.SupportTypes.Where(x => LEVELS.Contains(x.Name));
		}

		private SupportedTypes GetLevel(string name)
		{
			return SupportedLevels().FirstOrDefault(x => x.Name == name);
		}

		/// <summary>
		/// Переключатели страницы для уровней, которые поддерживает выбранная конфигурация
		/// </summary>
		private IEnumerable<RadioButton> LevelRadios()
		{
			return Radios(_page).Where(x => GetLevel(x.Tag as string) != null);
		}

		/// <summary>
		/// Depth-first over the whole control tree, so radios inside group boxes or panels are
		/// found too.
		/// </summary>
		private static IEnumerable<RadioButton> Radios(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				if (control is RadioButton)
					yield return (RadioButton)control;
				foreach (RadioButton radio in Radios(control))
					yield return radio;
			}
		}
	}
}
