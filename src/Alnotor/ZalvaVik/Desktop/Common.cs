using System;
using Microsoft.Win32;

namespace Alnotor.ZalvaVik.Desktop
{
	public static class Common
	{
		/// <summary>
		/// Release .NET Framework 4.6.1
		/// </summary>
		private const int NET461_RELEASE = 394254;

		/// <summary>
		/// Установлен ли .NET Framework 4.6.1 или новее
		/// </summary>
		public static bool Is461PlusAvaliableFromRegistry()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
			{
				object release = key?.GetValue("Release");
				return release != null && Convert.ToInt32(release) >= NET461_RELEASE;
			}
		}
	}
}
