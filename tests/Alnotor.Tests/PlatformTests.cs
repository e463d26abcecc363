/*
 * Drives the installer wizard up to the platform step and checks each way the platform is handled:
 * already installed and offered an update, downloaded from a local HTTP server, taken from a
 * package in the current folder, or taken from a package beside the installer. It also checks how
 * the wizard starts AppsManager and opens help links. WalkToPlatform is the shared route: the
 * trade group, configuration TRADE_2 and the second work scheme. Tests clear the platform registry
 * keys first and set the static CheckUpdate.UpdatesBasePath themselves. Dispose deletes MSI_LOG
 * after each test, so a test reads only its own install log.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alnotor.Infrastructure;
using InstallWizard.Controls;
using InstallWizard.SampleWizard;
using Microsoft.Win32;
using Xunit;

namespace Alnotor.Tests
{
	public class PlatformTests : IDisposable
	{
		public void Dispose()
		{
			File.Delete(MSI_LOG);
		}

		const string TRADE = "Торговые системы";

		/// <summary>
		/// Leaves the driver on whatever page follows the work-scheme page; the calling test
		/// asserts which page that is.
		/// </summary>
		static void WalkToPlatform(WizardDriver driver)
		{
			driver.WalkToConfiguration(TRADE, "TRADE_2");
			driver.Get<ListView>("workTypelistView").Items[1].Selected = true;
			driver.Next();
		}

		[Fact]
		public void InstalledPlatformIsFoundByItsProductCodeAndNewerOneOffered()
		{
			TestMachine.RemovePlatform();
			TestMachine.InstallPlatform();
			using (RegistryKey product = Registry.LocalMachine.OpenSubKey(TestMachine.UNINSTALL_KEY + Common.ZalvaVikMsiProductId, true))
				product.SetValue("DisplayVersion", "1.4.0.0");
			using (var server = new FileServer(Path.Combine(TestMachine.Stubs, "update-server")))
			using (var driver = new WizardDriver())
			{
				CheckUpdate.UpdatesBasePath = server.Url;
				// Answer is armed before the walk, so its timer is already running when the
				// question appears during Next; answering No is expected to lead to pageFinish.
				Func<string> question = driver.Answer("No");
				WalkToPlatform(driver);

				Assert.Contains("Доступна более свежая версия платформы ZalvaVik!\r\nНовая версия: 1.5.0.0\r\nТекущая версия: 1.4.0.0", question());
				Assert.Same(driver.Get<WizardPage>("pageFinish"), driver.Page);
			}
		}

		[Fact]
		public void MissingPlatformIsDownloadedAndInstalled()
		{
			TestMachine.RemovePlatform();
			using (var server = new FileServer(Path.Combine(TestMachine.Stubs, "update-server"), 18731))
			using (var driver = new WizardDriver())
			{
				CheckUpdate.UpdatesBasePath = server.Url;
				WalkToPlatform(driver);
				Assert.Same(driver.Get<WizardPage>("pageZalvaVikOnline"), driver.Page);

				// Download and install run while the pump keeps messages flowing; 60 seconds is
				// allowed instead of the default 20.
				WizardDriver.Pump(() => driver.Page == driver.Get<WizardPage>("pageFinish"), 60000);
				Assert.Equal(100, driver.Get<ProgressBar>("progressBarDownloadMS").Value);
				// The install log is expected to record the complete install type.
				Assert.Contains("InstallTypeComplete", File.ReadAllText(MSI_LOG));
				Assert.Equal("1.5.0.0", new FindInstallApps().FindApp(Common.ZalvaVikMsiProductId).AppVersion.ToString());
			}
		}

		const string MSI_LOG = "install_log.txt";

		[Fact]
		public void PackageInCurrentFolderIsInstalledWithoutDownload()
		{
			TestMachine.RemovePlatform();
			// An empty update base leaves no server, so the package copied into the current folder
			// is expected to be installed and the download bar to stay at 0.
			CheckUpdate.UpdatesBasePath = "";
			string local = Path.Combine(Directory.GetCurrentDirectory(), "ZalvaVik-local.msi");
			File.Copy(TestMachine.Package, local, true);
			try
			{
				using (var driver = new WizardDriver())
				{
					WalkToPlatform(driver);
					WizardDriver.Pump(() => driver.Page == driver.Get<WizardPage>("pageFinish"));
					Assert.Equal(0, driver.Get<ProgressBar>("progressBarDownloadMS").Value);
					Assert.Contains(local, File.ReadAllText(MSI_LOG));
				}
			}
			finally
			{
				File.Delete(local);
			}
		}

		[Fact]
		public void FailedDownloadInstallsPackageBesideTheInstaller()
		{
			TestMachine.RemovePlatform();
			string root = TestMachine.NewTempDir();
			using (var server = new FileServer(root))
			{
				Directory.CreateDirectory(Path.Combine(root, "PlatformRTL", "1.5.0.0"));
				// Only the version list and one update.xml exist; the none.msi they name is
				// absent, so FileServer answers 404 and the wizard is expected to fall back to
				// Common.appZalvaVikFile.
				File.WriteAllText(Path.Combine(root, "PlatformRTL", "versions.xml"), "<update><versions><version><name>1.5.0.0</name></version></versions></update>");
				File.WriteAllText(Path.Combine(root, "PlatformRTL", "1.5.0.0", "update.xml"), $"<update><version>1.5.0.0</version><file>{server.Url}none.msi</file><fromdownloads>false</fromdownloads></update>");
				CheckUpdate.UpdatesBasePath = server.Url;
				File.Copy(TestMachine.Package, Common.appZalvaVikFile, true);
				try
				{
					using (var driver = new WizardDriver())
					{
						WalkToPlatform(driver);
						WizardDriver.Pump(() => driver.Page == driver.Get<WizardPage>("pageFinish"));
						Assert.Contains(Common.appZalvaVikFile, File.ReadAllText(MSI_LOG));
					}
				}
				finally
				{
					// Removed whether or not the test passes, so later tests find no package
					// beside the installer.
					File.Delete(Common.appZalvaVikFile);
				}
			}
		}

		/// <summary>
		/// Counts the ends of the processes that the wizard starts
		/// </summary>
		class EndCountingWizard : SampleWizard
		{
			/// <summary>
			/// Read by the test's pump condition; the override counts first and then keeps the base
			/// behaviour.
			/// </summary>
			public int Ended;

			public EndCountingWizard() : base(new string[0])
			{
			}

			public override void ProcessEnd(object Sender, EventArgs e)
			{
				Ended++;
				base.ProcessEnd(Sender, e);
			}
		}

		[Fact]
		public void FinishStartsAppsManagerWithTemplateAndOptions()
		{
			TestMachine.RemovePlatform();
			string installDir = TestMachine.InstallPlatform();
			CheckUpdate.UpdatesBasePath = "";
			string log = Path.Combine(installDir, "AppsManager", "AppsManager.log");
			var wizard = new EndCountingWizard();
			using (var driver = new WizardDriver(wizard))
			{
				// Cancelling FormClosing keeps the form open when OK finishes the wizard, so the
				// test can keep pumping and reading it.
				driver.Form.FormClosing += (s, e) => e.Cancel = true;
				WalkToPlatform(driver);
				driver.WizardButton("ОК").PerformClick();
				// AppsManager has written its log once its end is reported
				WizardDriver.Pump(() => wizard.Ended == 1);

				string[] lines = File.ReadAllLines(log);
				// The first two log lines give the template path under the install folder and
				// whether it exists; the rest are arguments, compared with their "argument: "
				// prefix cut off.
				Assert.Equal(new[] { "template: " + Path.Combine(installDir, "Templates", "Asset15Mark.mstmpl"), "template exists: True" }, lines.Take(2));
				Assert.Equal(new[] { "SilentInstallTemplate", "oneCconfigId=TRADE_2", "oneCconfigName=TradeAndStock", "oneCconfigVersion=2.0",
					"ConfigName=Торговля и склад, ред. 2", "newappmode=Server", "tsdConnectionType=NoWireOnline", "internetGateOption=Available",
					"WorkScheme=Marking", "afterInstall=Exit", "ProductName=Учёт 15", "Marking=true", "custom_ProductOption=С маркировкой", "custom_Marking=true" },
					lines.Skip(2).Select(x => x.Substring("argument: ".Length)));
			}

			// With the AppsManager executable gone, OK is expected to raise an error box, which
			// Answer closes with OK while keeping its text.
			File.Delete(Path.Combine(installDir, "AppsManager", "AppsManager.exe"));
			using (var driver = new WizardDriver())
			{
				WalkToPlatform(driver);
				Func<string> error = driver.Answer("OK");
				driver.WizardButton("ОК").PerformClick();
				WizardDriver.Pump(() => error() != null);
				Assert.Contains("Ошибка установки базы данных ZalvaVik.", error());
			}
		}

		[Fact]
		public void LinksOpenThroughExplorer()
		{
			using (var driver = new WizardDriver())
			{
				// Deleted first so WaitForExplorer sees only URLs opened by this test.
				File.Delete(TestMachine.ExplorerLog);
				driver.WizardButton("Справка").PerformClick();
				TestMachine.WaitForExplorer("http://vendor.example/software/zalvavik/assets15/");

				// OnLinkClicked is protected, so it is invoked by reflection to raise each label's
				// link event as a click would.
				foreach (string link in new[] { "linkLabel1", "linkLabel2", "linkLabelExpertOptions1" })
					typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
						.Invoke(driver.Get<LinkLabel>(link), new object[] { new LinkLabelLinkClickedEventArgs(null) });
				TestMachine.WaitForExplorer("http://www.vendor.example/support/category:2029/");
				TestMachine.WaitForExplorer("https://vendor.example/sd");
				TestMachine.WaitForExplorer("https://www.vendor.example/support/224474/");
			}
		}
	}
}
