using System.Windows.Forms;
using Alnotor;
using System.Security.Permissions;

namespace InstallWizard.SampleWizard
{
	/// <summary>
	/// Тип загружаемого файла по Http,
	/// будет соотвествовать некоторому типу файла на сервере
	/// </summary>
	public enum DownloadFileType
	{
		/// <summary>
		/// файл с обновлениями для ZalvaVik Platform
		/// </summary>
		ZalvaVikPlatform
	}
}
