using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace InstallWizard.SampleWizard
{
	/// <summary>
	/// Ресурсы установщика: встроенные в программу и поставляемые рядом с ней
	/// </summary>
	public class ExtractResource
	{
		private readonly Assembly _assembly = typeof(ExtractResource).Assembly;

		/// <summary>
		/// Полное имя встроенного ресурса, оканчивающееся именем файла
		/// </summary>
		public string GetResourceFullName(string fileName)
		{
			return _assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Сохранение встроенного ресурса в файл
		/// </summary>
		public void ExtractAndSaveToFile(string resourceName, string filePath)
		{
			using (Stream resource = _assembly.GetManifestResourceStream(GetResourceFullName(resourceName)))
			using (FileStream file = File.Create(filePath))
			{
				resource.CopyTo(file);
			}
		}

		/// <summary>
		/// Копирование файла, поставляемого рядом с программой, в destPath
		/// </summary>
		public void RelocateExternalResource(string fileName, string destPath)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(destPath));
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName), destPath, true);
		}
	}
}
