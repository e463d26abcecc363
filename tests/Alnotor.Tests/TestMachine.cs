/*
 * Shared helpers for the tests: fixed registry paths, locating the stubs folder, fresh temporary
 * folders, clearing and installing the platform, waiting for URLs in the explorer log, and a small
 * HTTP file server. TestMachine holds only constants and read-only paths, computed once when the
 * class is first used. FileServer answers requests on a background thread from construction until
 * Dispose closes its listener.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;

namespace Alnotor.Tests
{
	/// <summary>
	/// This machine's side of the tests: Mono's registry, the stand-ins in stubs/ and files served on 127.0.0.1
	/// </summary>
	static class TestMachine
	{
		public const string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
		public const string PLATFORM_KEY = @"SOFTWARE\Alnotor Soft\ZalvaVik";
		public const string SERVICE_KEY = @"SYSTEM\CurrentControlSet\Services\Zalvavikserver";

		public static readonly string Stubs = FindStubs(AppDomain.CurrentDomain.BaseDirectory);

		public static readonly string Package = Path.Combine(Stubs, "update-server", "files", "ZalvaVik.msi");

		public static readonly string ExplorerLog = Path.Combine(Path.GetTempPath(), "explorer.log");

		/// <summary>
		/// Walks up one parent at a time until a folder holding stubs is found; TrimEnd('/') drops
		/// a trailing slash so GetDirectoryName moves up instead of returning the same folder, and
		/// finding no stubs folder anywhere up the tree ends in an exception.
		/// </summary>
		private static string FindStubs(string dir)
		{
			string stubs = Path.Combine(dir, "stubs");
			return Directory.Exists(stubs) ? stubs : FindStubs(Path.GetDirectoryName(dir.TrimEnd('/')));
		}

		public static string NewTempDir()
		{
			// A GUID in N form, 32 hex digits with no dashes, gives each call its own folder, so
			// tests do not share files.
			string dir = Path.Combine(Path.GetTempPath(), "alnotor-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static void RemovePlatform()
		{
			// DeleteSubKeyTree with false does not throw for absent keys, so calling this when
			// nothing is installed is not an error.
			foreach (string key in new[] { UNINSTALL_KEY + InstallWizard.SampleWizard.Common.ZalvaVikMsiProductId,
				UNINSTALL_KEY + InstallWizard.SampleWizard.Common.AlnotorPlatformMsiProductId, PLATFORM_KEY, SERVICE_KEY })
				Registry.LocalMachine.DeleteSubKeyTree(key, false);
		}

		/// <summary>
		/// Installs the stand-in platform package with the msiexec stand-in, as the wizard does
		/// </summary>
		public static string InstallPlatform()
		{
			string installDir = NewTempDir();
			// A passive install that logs into the new folder, with the complete install type and
			// INSTALLDIR set to that folder; a non-zero exit code throws.
			using (Process msiexec = Process.Start("msiexec.exe", $"/i \"{Package}\" /passive /l \"{installDir}/log.txt\" MYINSTALLTYPE=\"InstallTypeComplete\" INSTALLDIR=\"{installDir}\""))
			{
				msiexec.WaitForExit();
				if (msiexec.ExitCode != 0)
					throw new InvalidOperationException("msiexec stand-in failed");
			}
			return installDir;
		}

		public static void WaitForExplorer(string url)
		{
			// Re-reads the whole log on each pump step until the URL appears as a full line,
			// failing the test after the default 20-second timeout.
			WizardDriver.Pump(() => File.Exists(ExplorerLog) && File.ReadAllLines(ExplorerLog).Contains(url));
		}
	}

	/// <summary>
	/// Serves the files of a folder on 127.0.0.1
	/// </summary>
	sealed class FileServer : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();
		private readonly string _root;

		public readonly string Url;
		public int Requests;

		public FileServer(string root, int port = 0)
		{
			_root = root;
			// Port 0 means pick a free loopback port, found by briefly binding a TcpListener and
			// releasing it.
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = $"http://127.0.0.1:{port}/";
			_listener.Prefixes.Add(Url);
			_listener.Start();
			// As a background thread it does not keep the test process alive; it returns once
			// GetContext throws after Dispose closes the listener.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch
				{
					return;
				}
				// Incremented atomically because this thread writes the count while a test may
				// read it.
				Interlocked.Increment(ref Requests);
				// The unescaped URL path without its leading slash is taken relative to the root,
				// so /PlatformRTL/versions.xml maps to root/PlatformRTL/versions.xml.
				string file = Path.Combine(_root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
				if (File.Exists(file))
				{
					byte[] data = File.ReadAllBytes(file);
					context.Response.ContentLength64 = data.Length;
					// HEAD requests get the length header but no body.
					if (context.Request.HttpMethod != "HEAD")
						context.Response.OutputStream.Write(data, 0, data.Length);
				}
				else
				{
					context.Response.StatusCode = 404;
				}
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}
}
