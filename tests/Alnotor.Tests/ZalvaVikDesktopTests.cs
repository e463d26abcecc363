/*
 * Checks the desktop helpers that read the configuration catalogue, the infobase lists, the
 * installed platform executables and the platform install folder. The data comes from the embedded
 * catalogue or temporary files, the XDG_CONFIG_HOME variable, and registry keys the tests write
 * themselves. Tests that change the variable or the platform keys restore them in finally. The
 * platform test clears a private static list first, so earlier calls do not affect what it reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Alnotor.Infrastructure;
using Alnotor.ZalvaVik.Desktop;
using Microsoft.Win32;
using Xunit;

namespace Alnotor.Tests
{
	public class ZalvaVikDesktopTests
	{
		[Fact]
		public void CatalogueComesFromFolderElseFromResource()
		{
			// An empty folder falls back to the embedded catalogue of four configurations.
			var embedded = OneCConfigurationElement.GetAvaliableList("");
			Assert.Equal(new[] { "TRADE_2", "SHOP_1", "CASH_1", "STORE_4" }, embedded.Select(x => x.ID));
			OneCConfigurationElement trade = embedded[0];
			Assert.Equal(new[] { "Ass15Standardi", "Ass15Advanced" }, trade.SupportTypes.Select(x => x.Name));
			// SupportTypes[1] is the Ass15Advanced entry, and its template is Asset15.mstmpl.
			Assert.Equal("Asset15.mstmpl", trade.SupportTypes[1].TemplateName);
			Assert.True(trade.OnlineSupport);
			Assert.False(embedded[1].OnlineSupport);

			string folder = TestMachine.NewTempDir();
			// The local file has one full Config and one without an id, plus a comment node; only
			// the first Config is expected to load.
			File.WriteAllText(Path.Combine(folder, "1CConfigs.xml"), "<Configs><!-- local --><Config id=\"LOCAL\" name=\"Local\" groupname=\"G\" BatchSupport=\"false\">" +
				"<Support TemplateName=\"L.mstmpl\" OnlineCallsSupported=\"true\">Ass15Advanced</Support></Config><Config name=\"no id\" /></Configs>");
			OneCConfigurationElement local;
			// The file is held open with FileShare.Read while it loads, so the reader is expected
			// to open it read-only and shared.
			using (File.Open(Path.Combine(folder, "1CConfigs.xml"), FileMode.Open, FileAccess.Read, FileShare.Read))
				local = OneCConfigurationElement.GetAvaliableList(folder).Single();
			Assert.Equal("LOCAL", local.ID);
			Assert.False(local.BatchSupport);
			Assert.True(local.SupportTypes.Single().OnlineCallsSupported);
		}

		[Fact]
		public void InfobasesAreReadFromIbasesFiles()
		{
			string config = TestMachine.NewTempDir();
			string saved = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			Directory.CreateDirectory(Path.Combine(config, "1C", "1CEStart"));
			Directory.CreateDirectory(Path.Combine(config, "1C", "1Cv81"));
			// The first file lists a server base with Version 8.3, a file base and a web base; the
			// second, in the older folder, holds one file base.
			File.WriteAllLines(Path.Combine(config, "1C", "1CEStart", "ibases.v8i"), new[] {
				"[Trade]", "Connect=Srvr=\"srv01\";Ref=\"trade\";", "Version=8.3",
				"[Archive]", "Connect=File=\"C:\\Bases\\Archive\";",
				"[Cloud]", "Connect=ws=\"http://host/cloud\";" });
			File.WriteAllLines(Path.Combine(config, "1C", "1Cv81", "ibases.v8i"), new[] { "[Old]", "Connect=File=\"C:\\Old\";" });
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
			try
			{
				var bases = OneCBase.GetInstalledBases();
				// Expected order: the old base first as 8.1, then the rest in name order; bases
				// without a Version line show 8.2/8.3/8.5.
				Assert.Equal(new[] { "Old 8.1", "Archive 8.2/8.3/8.5", "Cloud 8.2/8.3/8.5", "Trade 8.3" }, bases.Select(x => x.Name + " " + x.OneCVersion));
				// The prefix follows the connection kind: /f for File, /ws for ws, and /s with
				// server\ref for Srvr.
				Assert.Equal(new[] { "/f C:\\Old", "/f C:\\Bases\\Archive", "/ws http://host/cloud", "/s srv01\\trade" }, bases.Select(x => x.DbPrefix + " " + x.ConnectionString));
				Assert.True(bases[3].IsServer);
				Assert.True(bases[2].IsWeb);
				// Passing false is expected to leave three of the four bases.
				Assert.Equal(3, OneCBase.GetInstalledBases(false).Count);
			}
			finally
			{
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
			}

			string server, database;
			// Without a Ref part, server and database are both expected to be empty.
			OneCBase.GetServerAndDataBase("Srvr=\"srv01\";", out server, out database);
			Assert.Equal("", server + database);
		}

		[Fact]
		public void InstalledPlatformsComeFromTheRegistry()
		{
			string bin = TestMachine.NewTempDir();
			string exe = Path.Combine(bin, "1cv8.exe");
			File.WriteAllText(exe, "");
			using (RegistryKey folders = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders"))
			{
				// All existing values are removed first, so only the three folders below are seen.
				foreach (string name in folders.GetValueNames())
					folders.DeleteValue(name);
				// Of these three folders, only the first is expected to yield a platform, with
				// version 8.3.22.1709.
				folders.SetValue(@"C:\Program Files\1cv8\8.3.22.1709\bin\", "");
				folders.SetValue(@"C:\Program Files\1cv8\common\", "");
				folders.SetValue(@"C:\Program Files\Other\8.1\bin\", "");
				folders.Flush();
			}
			// The CLSID chain leads to LocalServer32, whose default value is the empty exe file;
			// LoadCurrentPlatform(8, 3) is expected to follow it.
			using (RegistryKey clsid = Registry.ClassesRoot.CreateSubKey(@"V83.Application\CLSID"))
				clsid.SetValue("", "{0E8A1C7B-5D2F-4A63-9B11-7C4D2E6F8A90}");
			using (RegistryKey server = Registry.ClassesRoot.CreateSubKey(@"CLSID\{0E8A1C7B-5D2F-4A63-9B11-7C4D2E6F8A90}\LocalServer32"))
				server.SetValue("", exe);
			using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"Applications\1cestart.exe\shell\open\command"))
				command.SetValue("", "\"" + exe + "\" \"%1\"");
			// Clearing the private static v8PlatformsList makes LoadV8PlatformsList read the
			// registry again instead of any list kept from an earlier call.
			typeof(OneCInstance).GetField("v8PlatformsList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

			OneCInstance platform = OneCInstance.LoadV8PlatformsList().Single();
			Assert.Equal(new Version(8, 3, 22, 1709), platform.Version);
			Assert.Equal(Path.Combine(@"C:\Program Files\1cv8\8.3.22.1709\bin\", "1cv8.exe"), platform.Path);

			OneCInstance current = OneCInstance.LoadCurrentPlatform(8, 3);
			Assert.Equal(new Version(8, 3), current.Version);
			Assert.Equal(exe, current.Path);
			// No V82 registration is written here, so null is expected.
			Assert.Null(OneCInstance.LoadCurrentPlatform(8, 2));
			// The first quoted part of the open command is expected to be returned as the path.
			Assert.Equal(exe, OneCInstance.Find1CEStartPath());
		}

		[Fact]
		public void PlatformInstallDirFromX86ElseX64Key()
		{
			TestMachine.RemovePlatform();
			// The Wow6432Node tree is deleted too, so with nothing present the install dir is
			// empty and the security key falls back to the x86 path.
			Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Wow6432Node", false);
			Assert.Equal("", PlatformRegistry.GetPlatformInstallDir());
			// The key names are compared ignoring case, the last argument being true.
			Assert.Equal(@"HKEY_LOCAL_MACHINE\" + PlatformRegistry.DEFAULT_DBSECURITY_PATH_X86, PlatformRegistry.GetDBSecurityRegistryKey().Name, true);
			try
			{
				using (RegistryKey x64 = Registry.LocalMachine.CreateSubKey(PlatformRegistry.DEFAULT_PLATFORM_PATH_X64))
					x64.SetValue("InstallDir", "/opt/x64");
				Assert.Equal("/opt/x64", PlatformRegistry.GetPlatformInstallDir());
				Assert.Equal(@"HKEY_LOCAL_MACHINE\" + PlatformRegistry.DEFAULT_DBSECURITY_PATH_X64, PlatformRegistry.GetDBSecurityRegistryKey().Name, true);

				// When both keys exist, the x86 value is expected to win.
				using (RegistryKey x86 = Registry.LocalMachine.CreateSubKey(PlatformRegistry.DEFAULT_PLATFORM_PATH_X86))
					x86.SetValue("InstallDir", "/opt/x86");
				Assert.Equal("/opt/x86", PlatformRegistry.GetPlatformInstallDir());
			}
			finally
			{
				TestMachine.RemovePlatform();
				Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Wow6432Node", false);
			}
		}
	}
}
