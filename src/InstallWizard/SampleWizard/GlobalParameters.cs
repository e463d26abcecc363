/*
 * Holds the fixed file name, window titles, web addresses and uninstall unique names that the
 * wizard uses; because they are const, each value is copied into calling code when it is compiled,
 * so changing one needs those callers rebuilt.
 */
namespace InstallWizard.SampleWizard
{
  public class GlobalParameters
  {
    public const string EULA_FILE_NAME = "EULA Retail.rtf";
    public const string MAIN_WINDOW_TITLE = "Установка \"ZalvaVik: Учёт 15\"";
    public const string MAIN_WINDOW_WELCOME_TITLE = "ZalvaVik: Учёт 15";

    public const string NAVIGATE_PRODUCT_URL = "http://software-vendor.example/software/zalvavik/assets15/";

    public const string ZALVAVIK_PLATFORM_URL = "https://software-vendor.example/downloads/ZalvaVik.msi";

    /// <summary>
    /// Uninstall application RegUniqueNames.
    /// </summary>
    public const string PLATFORM4_UNIQUENAME = "Platform4RTL";
    /// <summary>
    /// Uninstall application RegUniqueNames.
    /// </summary>
    public const string PLATFORM_UNIQUENAME = "PlatformRTL";

    public const string SUPPORT_URL = "http://www.software-vendor.example/support/category:2029/";
    public const string ONLINEHELP_URL = "https://software-vendor.example/sd";
  }
}
