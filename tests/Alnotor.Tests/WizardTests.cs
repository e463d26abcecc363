/*
 * Walks the installer wizard page by page and checks titles, when Next is enabled, the group and
 * configuration lists, the level and work-scheme choice, command-line options and the connection
 * page. It also checks the base Wizard control's page-switch events on a plain form. The
 * constructor reinstalls the platform and clears the update base before each test. Each test
 * builds and disposes its own WizardDriver, so no wizard form outlives a test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Alnotor.Infrastructure;
using Alnotor.ZalvaVik.Desktop;
using Assets15.InstallWizard;
using InstallWizard.Controls;
using InstallWizard.SampleWizard;
using Xunit;

namespace Alnotor.Tests
{
	public class WizardTests
	{
		const string TRADE = "Торговые системы";
		const string PRODUCTION = "Производственные системы";

		/// <summary>
		/// xUnit makes a new instance for every test, so this setup runs before each one.
		/// </summary>
		public WizardTests()
		{
			// the installed platform without an update server: the wizard goes from its options to the finish page
			TestMachine.RemovePlatform();
			TestMachine.InstallPlatform();
			CheckUpdate.UpdatesBasePath = "";
		}

		[Fact]
		public void StartsOnWelcomePageAndCancelAsks()
		{
			using (var driver = new WizardDriver())
			{
				Assert.Equal("Установка \"ZalvaVik: Учёт 15\"", driver.Form.Text);
				Assert.Same(driver.Get<WizardPage>("pageWelcome"), driver.Page);
				Assert.Equal("ZalvaVik: Учёт 15", driver.Page.Title);
				Assert.Equal(WizardPageStyle.Welcome, driver.Page.Style);
				Assert.NotNull(driver.Wizard.WelcomeImage);

				// The buttons are found by caption and clicked as a user would, rather than
				// through Wizard.Next.
				driver.WizardButton("Далее >").PerformClick();
				Assert.Same(driver.Get<WizardPage>("pageLicense"), driver.Page);
				driver.WizardButton("< Назад").PerformClick();
				Assert.Same(driver.Get<WizardPage>("pageWelcome"), driver.Page);

				// Answering No is expected to leave the form open and visible.
				Func<string> question = driver.Answer("No");
				driver.WizardButton("Отмена").PerformClick();
				WizardDriver.Pump(() => question() != null);

				Assert.Contains("Вы действительно хотите выйти из установки?", question());
				Assert.False(driver.Form.IsDisposed);
				Assert.True(driver.Form.Visible);
			}
		}

		[Fact]
		public void LicenceNextFollowsTheTick()
		{
			using (var driver = new WizardDriver())
			{
				driver.Next();
				var agree = driver.Get<CheckBox>("checkIAgree");
				Assert.Contains("ЛИЦЕНЗИОННОЕ СОГЛАШЕНИЕ", driver.Get<RichTextBox>("textLicense").Text);
				// Next is expected to follow the agree box both ways, checked and unchecked.
				Assert.False(driver.Wizard.NextEnabled);
				agree.Checked = true;
				Assert.True(driver.Wizard.NextEnabled);
				agree.Checked = false;
				Assert.False(driver.Wizard.NextEnabled);

				File.Delete(TestMachine.ExplorerLog);
				typeof(RichTextBox).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(driver.Get<RichTextBox>("textLicense"), new object[] { new LinkClickedEventArgs("software-vendor.example/eula") });
				TestMachine.WaitForExplorer("http://software-vendor.example/eula");
			}
		}

		[Fact]
		public void GroupPageHasRadioPerGroup()
		{
			using (var driver = new WizardDriver())
			{
				driver.Next();
				driver.Get<CheckBox>("checkIAgree").Checked = true;
				driver.Next();

				var panel = driver.Get<Panel>("grpGroupConfType");
				// Exactly two groups are expected, in this order, and the first label holds a grey
				// description.
				Assert.Equal(new[] { TRADE, PRODUCTION }, panel.Controls.OfType<RadioButton>().Select(x => x.Text));
				Label description = panel.Controls.OfType<Label>().First();
				Assert.Equal("Учетные системы оптовой и розничной торговли", description.Text);
				Assert.Equal(System.Drawing.Color.Gray, description.ForeColor);
				Assert.False(driver.Wizard.NextEnabled);

				panel.Controls.OfType<RadioButton>().First().Checked = true;
				Assert.True(driver.Wizard.NextEnabled);
				driver.Next();
				Assert.Same(driver.Get<WizardPage>("pageSelectProductConfType"), driver.Page);
			}
		}

		[Fact]
		public void ConfigurationPageListsTheGroupsAssets15Configurations()
		{
			using (var driver = new WizardDriver())
			{
				// A null configId selects nothing, which leaves the driver on the configuration
				// list.
				driver.WalkToConfiguration(TRADE, null);
				var items = driver.Get<ListView>("lwProductConfType").Items.Cast<ListViewConfigurationItem>().ToList();

				Assert.Equal(new[] { "TRADE_2", "SHOP_1" }, items.Select(x => x.Element.ID));
				// SubItems[2] holds a ListViewSubItemBool: true for the first item and false for
				// the second.
				Assert.Equal(new[] { true, false }, items.Select(x => ((ListViewSubItemBool)x.SubItems[2]).IsTrue));
				Assert.NotNull(driver.Get<System.Drawing.Image>("trueImage"));
				Assert.False(driver.Wizard.NextEnabled);

				// With nothing selected, Next is expected to stay on the same page.
				driver.Next();
				Assert.Same(driver.Get<WizardPage>("pageSelectProductConfType"), driver.Page);

				items[0].Selected = true;
				Assert.True(driver.Wizard.NextEnabled);
				driver.Next();
				Assert.Same(driver.Get<WizardPage>("pageSelectWorkType"), driver.Page);
			}
		}

		[Fact]
		public void SingleConfigurationIsChosenAndPassed()
		{
			using (var driver = new WizardDriver())
			{
				// The production group's only configuration, STORE_4, is expected to be chosen
				// without the list and the wizard to continue on to pageFinish.
				driver.WalkToConfiguration(PRODUCTION, null);

				Assert.Equal("STORE_4", driver.Get<ListViewConfigurationItem>("selectedConfig").Element.ID);
				Assert.Equal("Ass15Advanced", driver.Get<WizardState>("_wizardState").SelectedProductLevel.Name);
				Assert.Same(driver.Get<WizardPage>("pageFinish"), driver.Page);
			}
		}

		[Fact]
		public void LevelOfTheConfigurationIsLeftForWorkSchemes()
		{
			using (var driver = new WizardDriver())
			{
				// Choosing SHOP_1 is expected to set the Ass15Standardi level.
				driver.WalkToConfiguration(TRADE, "SHOP_1");
				Assert.Equal("Ass15Standardi", driver.Get<WizardState>("_wizardState").SelectedProductLevel.Name);
			}
			// The -onecconfigid and -app arguments preselect STORE_4, so its Ass15Advanced level
			// applies and skipApp is set whatever group is picked.
			using (var driver = new WizardDriver("-onecconfigid", "STORE_4", "-app", "1"))
			{
				driver.WalkToConfiguration(TRADE, null);
				Assert.Equal("Ass15Advanced", driver.Get<WizardState>("_wizardState").SelectedProductLevel.Name);
				Assert.True(driver.Get<bool>("skipApp"));
			}
		}

		[Fact]
		public void WorkSchemesMatchConfigurationAndLevel()
		{
			using (var driver = new WizardDriver())
			{
				driver.WalkToConfiguration(TRADE, "TRADE_2");
				Assert.Same(driver.Get<WizardPage>("pageSelectWorkType"), driver.Page);
				ListView schemes = driver.Get<ListView>("workTypelistView");
				// SubItems[1] holds the scheme name; TRADE_2 is expected to offer two schemes.
				Assert.Equal(new[] { "Basic", "Marking" }, schemes.Items.Cast<ListViewItem>().Select(x => x.SubItems[1].Text));
				Assert.False(driver.Wizard.NextEnabled);

				schemes.Items[1].Selected = true;
				// label9 is expected to show the chosen scheme's description once an item is
				// selected.
				Label description = driver.Get<Label>("label9");
				Assert.True(description.Visible);
				Assert.StartsWith("Учет имущества с маркированной продукцией", description.Text);
				Assert.True(driver.Wizard.NextEnabled);
			}
			using (var driver = new WizardDriver())
			{
				// For SHOP_1, Basic is expected to be selected on its own, with template
				// Asset15.mstmpl, and the wizard to go straight on to pageFinish.
				driver.WalkToConfiguration(TRADE, "SHOP_1");
				Assert.Equal("Basic", driver.Get<ListView>("workTypelistView").SelectedItems[0].SubItems[1].Text);
				Assert.Equal("Asset15.mstmpl", driver.Get<string>("selectedTemplate"));
				Assert.Same(driver.Get<WizardPage>("pageFinish"), driver.Page);
			}
		}

		[Fact]
		public void ConnectionPagesArePassedWithWirelessOnline()
		{
			using (var driver = new WizardDriver())
			{
				driver.WalkToConfiguration(TRADE, "TRADE_2");
				driver.Get<ListView>("workTypelistView").Items[0].Selected = true;
				driver.Next();

				// The connection pages are expected to be passed over: NoWireOnline is checked,
				// the finish description names the base to be created, and Back is off.
				Assert.Same(driver.Get<WizardPage>("pageFinish"), driver.Page);
				Assert.True(driver.Get<RadioButton>("radioNoWireOnline").Checked);
				Assert.StartsWith("Далее будет создана база Учёт 15", driver.Page.Description);
				Assert.False(driver.Wizard.BackEnabled);
			}
		}

		[Fact]
		public void CommandLineChoosesConfigurationAndLevel()
		{
			// With TRADE_2 given on the command line, the PRODUCTION group choice does not matter;
			// the scheme page with TRADE_2's two schemes is expected.
			using (var driver = new WizardDriver("-onecconfigid", "TRADE_2", "-app", "1"))
			{
				driver.WalkToConfiguration(PRODUCTION, null);
				Assert.Same(driver.Get<WizardPage>("pageSelectWorkType"), driver.Page);
				Assert.Equal(2, driver.Get<ListView>("workTypelistView").Items.Count);
			}
			// An unknown id is expected to be ignored, and the trade group's usual two
			// configurations are listed.
			using (var driver = new WizardDriver("-onecconfigid", "UNKNOWN", "-app", "1"))
			{
				driver.WalkToConfiguration(TRADE, null);
				Assert.Same(driver.Get<WizardPage>("pageSelectProductConfType"), driver.Page);
				Assert.Equal(2, driver.Get<ListView>("lwProductConfType").Items.Count);
			}
			// -tsdconnectiontype Wire is expected to check radioWire in place of the default
			// NoWireOnline.
			using (var driver = new WizardDriver("-tsdconnectiontype", "Wire"))
			{
				driver.WalkToConfiguration(TRADE, "TRADE_2");
				driver.Get<ListView>("workTypelistView").Items[0].Selected = true;
				driver.Next();
				Assert.True(driver.Get<RadioButton>("radioWire").Checked);
				Assert.False(driver.Get<RadioButton>("radioNoWireOnline").Checked);
			}
		}

		[Fact]
		public void BeforeSwitchPagesCancelsOrRedirects()
		{
			using (var form = new Form())
			{
				// A bare Wizard with three empty pages, added both as child controls and to Pages.
				var wizard = new Wizard { Size = new System.Drawing.Size(400, 300) };
				WizardPage[] pages = Enumerable.Range(0, 3).Select(x => new WizardPage()).ToArray();
				wizard.Controls.AddRange(pages);
				wizard.Pages.AddRange(pages);
				form.Controls.Add(wizard);
				form.Show();
				bool cancel = true;
				int? redirect = null;
				var switches = new List<string>();
				// Cancels while cancel is true, and replaces the target index with redirect when
				// redirect is set.
				wizard.BeforeSwitchPages += (s, e) =>
				{
					e.Cancel = cancel;
					e.NewIndex = redirect ?? e.NewIndex;
				};
				wizard.AfterSwitchPages += (s, e) => switches.Add($"{e.OldIndex}>{e.NewIndex} {wizard.backfeed}");

				// Cancelled, so the first page stays selected.
				wizard.Next();
				Assert.Same(pages[0], wizard.SelectedPage);
				cancel = false;
				redirect = 2;
				// Redirected from 1 to 2; the Back that follows goes to 1 with backfeed true, as
				// the recorded switches show.
				wizard.Next();
				redirect = null;
				wizard.Back();

				Assert.Same(pages[1], wizard.SelectedPage);
				// Only the selected page is expected to be visible.
				Assert.Equal(new[] { false, true, false }, pages.Select(x => x.Visible));
				Assert.Equal(new[] { "0>2 False", "2>1 True" }, switches);
			}
		}
	}
}
