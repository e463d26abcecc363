/*
 * Finds the registry keys of the desktop installation under HKEY_LOCAL_MACHINE and reads its
 * install directory from them. GetPlatformInstallDir gets its key from GetPlatformRegistryKey,
 * which tries the plain SOFTWARE path first and falls back to the Wow6432Node path.
 */
using System;
using Microsoft.Win32;

namespace Alnotor.Infrastructure
{
	/// <summary>
	/// Низкоуровневая работа с настройками настольной платформы Мобильные SMARTS
	/// </summary>
	public class PlatformRegistry
	{
		public const string DEFAULT_PLATFORM_PATH_X86 = @"SOFTWARE\Alnotor Soft\ZalvaVik";
		public const string DEFAULT_PLATFORM_PATH_X64 = @"SOFTWARE\Wow6432Node\Alnotor Soft\ZalvaVik";
		public const string DEFAULT_DBSECURITY_PATH_X86 = @"SOFTWARE\Alnotor Soft\SEC";
		public const string DEFAULT_DBSECURITY_PATH_X64 = @"SOFTWARE\Wow6432Node\Alnotor Soft\SEC";

		/// <summary>
		/// The plain-path key is returned only when it has an InstallDir value. Otherwise it is
		/// closed and the Wow6432Node key is opened instead, which may be null. The caller owns the
		/// returned key and must dispose it.
		/// </summary>
		public static RegistryKey GetPlatformRegistryKey(bool writeable = false)
		{
			var key = Registry.LocalMachine.OpenSubKey(DEFAULT_PLATFORM_PATH_X86, writeable);
			if (key != null && key.GetValue("InstallDir") != null)
				return key;
			key?.Close();

			return Registry.LocalMachine.OpenSubKey(DEFAULT_PLATFORM_PATH_X64, writeable);
		}

		/// <summary>
		/// The existence of Wow6432Node is taken to mean a 64-bit system. CreateSubKey opens the
		/// key, or creates it if it is missing, and returns it writable, so this call needs write
		/// access to HKEY_LOCAL_MACHINE.
		/// </summary>
		public static RegistryKey GetDBSecurityRegistryKey()
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node");
			if(key != null)
			{
				key.Close();
				return Registry.LocalMachine.CreateSubKey(DEFAULT_DBSECURITY_PATH_X64);
			}
			return Registry.LocalMachine.CreateSubKey(DEFAULT_DBSECURITY_PATH_X86);
		}

		/// <summary>
		/// Возвращает путь к каталогу, где установлены Мобильные SMARTS
		/// </summary>
		/// <returns></returns>
		public static string GetPlatformInstallDir()
		{
			// Each failure gives an empty string: no key, a missing or empty InstallDir, or an
			// exception, which is logged.
			try
			{
				using (var registryKey = GetPlatformRegistryKey())
				{
					if (registryKey == null)
					{
						return "";
					}

					string result = registryKey.GetValue("InstallDir") as string;
					if(string.IsNullOrEmpty(result))
					{
						return "";
					}

					return result;
				}
			}
			catch(Exception exc)
			{
				Log.Write("Не удалось получить путь установки ZalvaVik по реестру 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Alnotor Soft\\ZalvaVik'", exc);
				return "";
			}
		}
	}
}
