using Alnotor.ZalvaVik.Desktop;
using System;
using System.Linq;
using System.Management;
using System.Windows.Forms;

namespace InstallWizard.SampleWizard
{
  /// <summary>
  /// Класс поиска в системе установленных приложений и версий 1С.
  /// </summary>
  public class FindInstallApps
  {
    /// <summary>
    /// Данные найденного приложения.
    /// </summary>
    public class InstalledAppInfo
    {
      /// <summary>
      /// Наименование приложения.
      /// </summary>
      private string _appName;
      public string AppName
      {
        get { return _appName; }
        set { _appName = value; }
      }
      /// <summary>
      /// Версия приложения.
      /// </summary>
      public Version AppVersion
      {
        get { return _appVersion; }
        set { _appVersion = value; }
      }
      private Version _appVersion = new Version();
    }

    /// <summary>
    /// Получить информацию об установленном приложении.
    /// Поиск идет по идентификатору MSI-пакета <paramref name="msiProductId"/>.
    /// </summary>
    /// <param name="msiProductId">Идентификатор MSI-пакета.</param>
    /// <returns></returns>
    public InstalledAppInfo FindApp(string msiProductId)
    {
      Microsoft.Win32.RegistryKey fndKey = null;
      try
      {
        //Мы параноики, поэтому пытаемся пользоваться хотя бы двумя вариантами выполнения поиска.
        fndKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
          string.Format(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{0}", msiProductId));
        if (fndKey == null)
        {
          fndKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
            string.Format(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{0}", msiProductId));
        }
        if (fndKey == null)
        {
          return null;
        }

        return new InstalledAppInfo()
        {
          AppName = fndKey.GetValue("DisplayName", "") as string,
          AppVersion = new Version(fndKey.GetValue("DisplayVersion", "0.0.0.0") as string)
        };
      }
      catch
      {
        //из-за отсутствия прав или еще каких ошибок - нет возможности работать с реестром
      }
      finally
      {
        if (fndKey != null)
        {
          fndKey.Close();
        }
      }

      return null;
    }

    /// <summary>
    /// Найти в системе установленный OneC версии не младше <paramref name="v"/>.
    /// </summary>
    /// <param name="v">Версия 1С, которую необходимо найти.</param>
    /// <returns>Найдено подходящее приложение или нет.</returns>
    public bool FindOneC(Version v)
    {
      var fndOneC = OneCInstance.LoadV8PlatformsList().Where(i => i.Version >= v).FirstOrDefault();
      return fndOneC != null;
    }

    /// <summary>
    /// Расположение на диске приложения 1С.
    /// </summary>
    /// <param name="v">Версия приложения для которой хотим найти расположение.</param>
    public string PathOneC(Version v)
    {
      foreach (var fndOneC in OneCInstance.LoadV8PlatformsList().Where(i => i.Version >= v).OrderByDescending(i => i.Version))
      {
        if (fndOneC == null) continue;
        if (!System.IO.File.Exists(fndOneC.Path)) continue;
        return fndOneC.Path;
      }
      return null;
    }

    /// <summary>
    /// Получить информацию об установленном приложении.
    /// Поиск идет с помощью WMI соответствующего имени приложения.
    /// </summary>
    /// <param name="appName">Отображаемое имя приложения для поиска.</param>
    /// <returns></returns>
    public InstalledAppInfo FindAppWMI(string appName)
    {
      string escapedName = (appName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
      using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(String.Format("SELECT * FROM Win32_Product WHERE Name='{0}'", escapedName)))
      using (ManagementObjectCollection found = searcher.Get())
      foreach (ManagementObject proc in found)
      {
        string fndName = (string)proc["Name"];
        if (!string.IsNullOrEmpty(fndName) && 0 == string.Compare(fndName, appName, true))
        {
          return new InstalledAppInfo()
          {
            AppName = appName,
            AppVersion = new Version((string)proc["Version"])
          };
        }
      }
      return null;
    }
  }
}
