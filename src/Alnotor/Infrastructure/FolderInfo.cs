/*
 * Gives the folder Alnotor\Common inside the machine-wide application data folder, where
 * platform-wide settings live.
 */
using System;
using System.IO;

namespace Alnotor.Infrastructure
{
	public static class FolderInfo
	{
		/// <summary>
		/// Каталог общих настроек платформы (common.config)
		/// </summary>
		public static string GetPlatformInfrastructureDir()
		{
			return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Alnotor"), "Common");
		}
	}
}
