// Stand-in for Windows Installer (msiexec.exe), run by the script bin/msiexec.exe:
//   msiexec /i "package" /passive /l log PROP="value" ...
// The package is a text file of Key=Value lines (ProductCode, ProductName, ProductVersion).
// It records the product under the Uninstall key and the platform's InstallDir in Mono's registry,
// puts the AppsManager stand-in at InstallDir/AppsManager/AppsManager.exe and registers the
// platform's service for the complete and custom install types (its name in the value ServiceName,
// since Mono's registry keeps key names in lower case).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;

static class MsiExec
{
	static int Main(string[] args)
	{
		string package = null, log = null;
		var properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i < args.Length; i++)
		{
			string arg = args[i];
			if (arg.Equals("/i", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
				package = args[++i];
			else if (arg.StartsWith("/l", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
				log = args[++i];
			else if (arg.Contains("="))
				properties[arg.Substring(0, arg.IndexOf('='))] = arg.Substring(arg.IndexOf('=') + 1).Trim('"');
		}

		var lines = new List<string> { "msiexec " + string.Join(" ", args) };
		int code = Install(package, properties, lines);
		lines.Add("exit code " + code);
		if (log != null)
			File.WriteAllLines(log, lines);
		Console.WriteLine(string.Join(Environment.NewLine, lines));
		return code;
	}

	static int Install(string package, Dictionary<string, string> properties, List<string> log)
	{
		if (package == null || !File.Exists(package))
		{
			log.Add("package not found: " + package);
			return 1619;
		}

		var product = File.ReadAllLines(package).Where(x => x.Contains("="))
			.ToDictionary(x => x.Substring(0, x.IndexOf('=')).Trim(), x => x.Substring(x.IndexOf('=') + 1).Trim());

		string installDir;
		if (!properties.TryGetValue("INSTALLDIR", out installDir))
			installDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Alnotor Soft", "ZalvaVik");

		using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + product["ProductCode"]))
		{
			key.SetValue("DisplayName", product["ProductName"]);
			key.SetValue("DisplayVersion", product["ProductVersion"]);
		}
		using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Alnotor Soft\ZalvaVik"))
			key.SetValue("InstallDir", installDir);

		string appsManager = Path.Combine(installDir, "AppsManager", "AppsManager.exe");
		Directory.CreateDirectory(Path.GetDirectoryName(appsManager));
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppsManager.exe"), appsManager, true);
		log.Add(string.Format("installed {0} {1} ({2}) to {3}", product["ProductName"], product["ProductVersion"], product["ProductCode"], installDir));

		string installType;
		properties.TryGetValue("MYINSTALLTYPE", out installType);
		if (installType == "InstallTypeComplete" || installType == "InstallTypeCustom")
		{
			using (var key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\Zalvavikserver"))
			{
				key.SetValue("ServiceName", "Zalvavikserver");
				key.SetValue("DisplayName", product["ProductName"] + " server");
			}
			log.Add("service Zalvavikserver registered");
		}
		return 0;
	}
}
