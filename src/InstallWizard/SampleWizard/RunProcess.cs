/*
 * Starts external programs for the wizard. StartProc builds one command-line string from key/value
 * pairs and can reroute a template file through AppsManager.exe. It then either starts the program
 * directly or runs msiexec on a worker task, and both paths hook the wizard's ProcessEnd to the
 * Exited event. OpenPage starts an executable or passes a path or address to explorer.exe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;
using System.IO;
using Alnotor.Infrastructure;

namespace InstallWizard.SampleWizard
{
  internal class RunProcess
  {
    private SampleWizard _wizard;
    private readonly bool _asAdmin;

    public RunProcess(SampleWizard wizard, bool asAdmin = false)
    {
      _wizard = wizard;
      _asAdmin = asAdmin;
    }

    /// <summary>
    ///   Start the process
    /// </summary>
    /// <param name="fileName">Boot file name</param>
    /// <param name="args">The parameters for boot file.</param>
    /// <param name="quoteValuesOnly">TRUE - only quote values</param>
    /// <param name="isMsi">True if it's a MSI.</param>
    public void StartProc(string fileName, List<KeyValuePair<string, string>> args, bool quoteValuesOnly = false, bool isMsi = false, bool processWaitForCompletion = false)
    {
      var sb = new StringBuilder();
      foreach(var a in args)
      {
        if (sb.Length > 0) sb.Append(" ");
        // A key of "empty" writes the value bare and an empty key writes it quoted, so
        // ("empty","/qn") gives /qn and ("","C:\My App") gives "C:\My App".
        if (a.Key.Equals("empty"))
          sb.AppendFormat("{0}", a.Value);
        else if (string.IsNullOrEmpty(a.Key))
          sb.AppendFormat("\"{0}\"", a.Value);
        else
        {
          // With quoteValuesOnly, ("DIR","C:\A B") becomes DIR="C:\A B", the msiexec property
          // form; otherwise the whole pair is quoted as "DIR=C:\A B".
          if (quoteValuesOnly)
            sb.AppendFormat("{0}=\"{1}\"", a.Key, a.Value);
          else
            sb.AppendFormat("\"{0}={1}\"", a.Key, a.Value);
        }
      }

      string paramsStr = sb.ToString();
      // A file ending in mstmpl is passed, quoted and first, to AppsManager.exe under the platform
      // install directory; if that directory or tool is missing, the file is started as given.
      if (fileName.ToLower().EndsWith("mstmpl"))
      {
        string pltDir = PlatformRegistry.GetPlatformInstallDir();
        if (!string.IsNullOrEmpty(pltDir))
        {
          string appsManager = Path.Combine(pltDir, "AppsManager\\AppsManager.exe");
          if (File.Exists(appsManager))
          {
            paramsStr = "\"" + fileName + "\" " + paramsStr;
            fileName = appsManager;
          }
        }
      }
      Task taskProc = null;
      if (isMsi)
      {
        taskProc = Task.Run(() => StartProcMsi(fileName, paramsStr));
      }
      else
      {
        StartProc(fileName, paramsStr);
      }

      // The caller blocks only when processWaitForCompletion is set, and only the MSI task is
      // waited on; direct starts return at once.
      if ((taskProc != null) && (processWaitForCompletion))
        taskProc.Wait();
    }

    private void StartProcMsi(string fileName, string paramsStr)
    {
      using (Process p = new Process())
      {
        p.StartInfo = new ProcessStartInfo();
        p.StartInfo.FileName = "msiexec.exe";
        p.StartInfo.Arguments = string.Format("/i \"{0}\" {1}", fileName, paramsStr);
        p.EnableRaisingEvents = true;
        p.StartInfo.UseShellExecute = true;
        if (_asAdmin)
        {
          // The runas verb requests elevation, and it applies here because UseShellExecute is
          // true.
          p.StartInfo.Verb = "runas";
        }
        p.Exited += _wizard.ProcessEnd;
        p.Start();
        // Waiting inside the task makes a Wait in StartProc cover the whole install.
        p.WaitForExit();
      }
    }

    public void StartProc(string filename, string arguments = "")
    {
      Process p = new Process();
      p.StartInfo = new ProcessStartInfo(filename, arguments);
      p.EnableRaisingEvents = true;
      p.Exited += _wizard.ProcessEnd;
      p.Start();
    }

    /// <summary>
    /// Открыть сайт
    /// </summary>
    /// <param name="url">Адрес сайта.</param>
    public static void OpenPage(string url, string args = "")
    {
      try
      {
        ProcessStartInfo processStartInfo = null;
        if (url.EndsWith("exe"))
        {
          processStartInfo = new ProcessStartInfo(url, args);
        }
        else
        {
          // Quoting a path keeps its spaces inside one explorer.exe argument; any exception from
          // Start is swallowed.
          if (!url.StartsWith("http"))
            url = "\"" + url + "\"";
          processStartInfo = new ProcessStartInfo("explorer.exe", url);
        }
        System.Diagnostics.Process.Start(processStartInfo);
      }
      catch
      { }
    }
  }
}
