/*
 * Finds the desktop platform executables installed on this machine. LoadV8PlatformsList scans the
 * Windows Installer folder list in the 64-bit registry view through raw advapi32 calls and caches
 * the result in a static list. LoadCurrentPlatform resolves one major.minor version through its
 * COM registration and then looks for a match in that cached list. Find1CEStartPath looks for the
 * launcher through its shell command registration, then under Program Files. Errors are logged and
 * turn into empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Alnotor.ZalvaVik.Desktop
{
    public class OneCInstance
    {
		/// <summary>
		/// Each of these native functions returns a Win32 status code, which is zero on success.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int RegOpenKeyEx(
								  UIntPtr hKey,
								  string subKey,
								  int ulOptions,
								  int samDesired,
								  out UIntPtr hkResult);

		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int RegQueryInfoKey(
								 UIntPtr hkey,
								 IntPtr pNull1,
								 IntPtr pNull2,
								 IntPtr pNull3,
								 IntPtr pNull4,
								 IntPtr pNull5,
								 IntPtr pNull6,
								 out UInt32 lpcValues,
								 IntPtr pNull8,
								 IntPtr pNull9,
								 IntPtr pNull10,
								 IntPtr pNull11);

		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern UInt32 RegEnumValue(
						   UIntPtr hKey,
						   UInt32 dwIndex,
						   StringBuilder lpValueName,
						   ref UInt32 lpcValueName,
						   IntPtr lpReserved,
						   IntPtr lpType,
						   IntPtr lpData,
						   IntPtr lpcbData);

		[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern UInt32 RegCloseKey(UIntPtr hKey);

        /// <summary>
        /// KEY_READ combined with KEY_WOW64_64KEY makes a 32-bit process read the 64-bit registry
        /// view, where Registry.LocalMachine would be redirected to Wow6432Node.
        /// </summary>
        const Int32 KEY_READ = 0x20019;
        const Int32 KEY_WOW64_64KEY = 0x0100;

        /// <summary>
        /// The predefined HKEY_LOCAL_MACHINE handle used by the native registry API.
        /// </summary>
        static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002);

        /// <summary>
        /// A process-wide cache filled by the first LoadV8PlatformsList call and never refreshed,
        /// so platforms installed later are not seen by this process.
        /// </summary>
        static List<OneCInstance> v8PlatformsList = null;


        public Version Version { get; set; }
        public string Path { get; set; }

        public override string ToString()
        {
            if (Version != null)
                return Version.ToString();
            else
                return "";
        }

        /// <summary>
        /// Возвращает список установленных версий 1cv8.exe
        /// </summary>
        /// <returns></returns>
        public static List<OneCInstance> LoadV8PlatformsList()
        {
            // Every call after the first returns this same List instance, so a change a caller
            // makes to it is visible to all other callers.
            if (v8PlatformsList != null)
                return v8PlatformsList;

            // The cache is assigned before the scan starts, so if the scan throws, later calls
            // return whatever was added before the failure, possibly nothing.
            v8PlatformsList = new List<OneCInstance>();
            try
            {
                UIntPtr hkey;

				// The value names of this key are installed folder paths. Only the names are read,
				// not the data.
				RegOpenKeyEx(HKEY_LOCAL_MACHINE, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders", 0, KEY_READ | KEY_WOW64_64KEY, out hkey);

                UInt32 numValues;
                RegQueryInfoKey(hkey, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, out numValues, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

                StringBuilder sb = new StringBuilder(1024);
                string[] paths = new string[numValues];
                for (UInt32 i = 0; i < numValues; i++)
                {
					// The capacity is reset on every pass because RegEnumValue overwrites it with
					// the length of the name it returned.
					UInt32 capacity = (uint)sb.Capacity;
                    RegEnumValue(hkey, i, sb, ref capacity, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                    paths[i] = sb.ToString();
                }

                RegCloseKey(hkey);

                foreach (string path in paths)
                {
                    // Keeps folders that end in bin\ and contain "1cv8". The version is the text
                    // from the first "8." up to the next backslash, normally the version folder
                    // just above bin\.
                    if (path.EndsWith(@"bin\") && path.Contains("1cv8"))
                    {
                        int pos = path.IndexOf("8.");
                        if (pos >= 0)
                        {
                            int pos2 = path.IndexOf("\\", pos);
                            if (pos2 >= 0)
                            {
                                string ver = path.Substring(pos, pos2 - pos);

                                Version ver_obj=null;
                                try
                                {
                                    // If System.Version cannot parse the text, that folder is
                                    // skipped.
                                    ver_obj = new Version(ver);
                                }
                                catch
                                {
                                    continue;
                                }

                                OneCInstance instance = new OneCInstance();
                                instance.Version = ver_obj;
                                instance.Path = System.IO.Path.Combine(path,"1cv8.exe");
                                v8PlatformsList.Add(instance);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Write("Получение установленных версий 1С 8.х", exc);
            }
            return v8PlatformsList;
        }

        public static OneCInstance LoadCurrentPlatform(int major, int minor)
        {
            string onecpath = "";
            // The key is built from the digits, so major 8 and minor 3 give "83" and the ProgID
            // "V83.Application". That ProgID's CLSID leads to the default value of LocalServer32,
            // read from the CLSID branch first and from Wow6432Node second.
            string key = string.Format("{0}{1}", major, minor);
            OneCInstance instance;
            try
            {
				var root = Registry.ClassesRoot;

				RegistryKey clsid = root.OpenSubKey("V" + key + ".Application\\CLSID");
                if (clsid != null)
                {
                    string appclsid = clsid.GetValue("").ToString();
                    clsid.Close();
                    RegistryKey exePath = null;
                    try
                    {
						exePath = root.OpenSubKey($"CLSID\\{appclsid}\\LocalServer32");
                    }
                    catch { }
                    if (exePath == null)
                    {
						exePath = root.OpenSubKey($@"Wow6432Node\CLSID\{appclsid}\LocalServer32");
                    }
                    if (exePath != null)
                    {
                        onecpath = exePath.GetValue("").ToString();
                        exePath.Close();
                    }
                    if (string.IsNullOrEmpty(onecpath) || !System.IO.File.Exists(onecpath))
                        onecpath = "";
                }
            }
            catch (Exception exc)
            {
                Log.Write(string.Format("Ошибка поиска пути 1С:{0}", key), exc);
                onecpath = "";
            }

            // null is returned unless the registry yielded the path of an existing file.
            if (string.IsNullOrEmpty(onecpath) || !System.IO.File.Exists(onecpath))
                return null;

            LoadV8PlatformsList();
            // Both paths are lowered before comparing, so case differences do not block a match. A
            // cached entry carries the full version from its folder name; otherwise a new instance
            // with only major.minor is returned.
            instance = v8PlatformsList.Where(o => o.Path.ToLower() == onecpath.ToLower()).FirstOrDefault();
            
            if (instance != null)
                return instance;

            instance = new OneCInstance();
            instance.Version = new Version(major, minor);
            instance.Path = onecpath;
            return instance;
        }

        /// <summary>
        /// Находит файл 1cestart.exe в стандартных местах, кроме Microsoft Store
        /// </summary>
        /// <returns></returns>
		public static string Find1CEStartPath()
		{
			string path = "";
			string executePath = "";
			try
			{
				// If the key is missing, the null dereference is caught below and the search
				// continues in Program Files.
				using (RegistryKey command = Registry.ClassesRoot.OpenSubKey("Applications\\1cestart.exe\\shell\\open\\command"))
					path = command.GetValue("").ToString();

				// Splitting on double quotes makes the second piece the executable when the value
				// looks like "C:\dir\1cestart.exe" "%1". A value without quotes is used whole.
				string[] paths = path.Split(new char[] { '\"' });
				if (paths.Length >= 2)
				{
					executePath = paths[1];
				}
				else
				{
					executePath = path;
				}

				if (!System.IO.File.Exists(executePath))
					executePath = "";
			}
			catch (Exception)
			{
				executePath = "";
			}
			if (String.IsNullOrEmpty(executePath))
				executePath = TryFindCEStartPath();

			// The log message ends with the raw registry value, which is empty when the key was
			// not read.
			if (String.IsNullOrEmpty(executePath))
				Log.Write("Путь к 1cestart.exe не найден в реестре 'HKEY_CLASSES_ROOT\\Applications\\1cestart.exe\\shell\\open\\command' и по стандартным путям в Program Files." + path);

			return executePath;
		}

		/// <summary>
		/// Tries the x86 Program Files folder first, then SpecialFolder.ProgramFiles. For a 32-bit
		/// process on 64-bit Windows, SpecialFolder.ProgramFiles is also the x86 folder.
		/// </summary>
		private static string TryFindCEStartPath()
		{
			string pFiles = ProgramFilesx86();
			string path = "";
			if (!String.IsNullOrEmpty(pFiles))
			{
				path = System.IO.Path.Combine(pFiles, @"1cv8\common\1cestart.exe");
				if (System.IO.File.Exists(path))
					return path;
			}

			path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"1cv8\common\1cestart.exe");
			if (System.IO.File.Exists(path))
				return path;

			return "";
		}

		/// <summary>
		/// Получает путь к ProgramFiles (x86) или ProgramFiles
		/// </summary>
		/// <returns></returns>
		private static string ProgramFilesx86()
		{
			//решение из  https://stackoverflow.com/questions/194157/c-sharp-how-to-get-program-files-x86-on-windows-vista-64-bit
			if (8 == IntPtr.Size
				|| (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
			{
				// A 64-bit process, or a 32-bit process on 64-bit Windows where
				// PROCESSOR_ARCHITEW6432 is set, uses ProgramFiles(x86). A 32-bit system has only
				// ProgramFiles.
				return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
			}

			return Environment.GetEnvironmentVariable("ProgramFiles");
		}
    }
}
