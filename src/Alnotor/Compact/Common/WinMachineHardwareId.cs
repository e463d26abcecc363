using System;

namespace Alnotor.Compact.Common
{
	public static class WinMachineHardwareId
	{
		/// <summary>
		/// Значение, постоянное для компьютера и различное у разных компьютеров
		/// </summary>
		public static string WinPrefixValue()
		{
			return Environment.MachineName;
		}
	}
}
