using System;
using System.IO;
using Alnotor.Infrastructure;

namespace InstallWizard.SampleWizard
{
	/// <summary>
	/// Общие параметры установщика
	/// </summary>
	public static class Common
	{
		public class CommonDll
		{
			public string _name;
			public bool _register;
		}

		/// <summary>
		/// Шаблон базы по умолчанию
		/// </summary>
		public const string asset15ConfigurationName = "Asset15.mstmpl";

		/// <summary>
		/// Компоненты лицензирования, которые регистрирует установщик
		/// </summary>
		public static readonly CommonDll[] commonDll = new CommonDll[0];

		/// <summary>
		/// Коды MSI-пакета платформы
		/// </summary>
		public const string AlnotorPlatformMsiProductId = "{5C0D63A2-7F4B-4E8A-9C21-3B6E0A4F8D17}";
		public const string ZalvaVikMsiProductId = "{A41E9B07-2D3C-4F65-8E1A-6C7B90D25F43}";

		/// <summary>
		/// Дистрибутив платформы рядом с установщиком
		/// </summary>
		public static readonly string appZalvaVikFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZalvaVik.msi");

		/// <summary>
		/// Каталог шаблонов установленной платформы
		/// </summary>
		public static string GetPlatformTemplatesDir()
		{
			return Path.Combine(PlatformRegistry.GetPlatformInstallDir(), "Templates");
		}
	}
}
