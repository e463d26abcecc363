/*
 * Exercises the static Log class and its helpers: level filtering into a dated file, rollover,
 * providers, temporary debug, exception text for the UI, and persistence of the common config and
 * the debug settings. Log keeps its file path, level, provider and handlers in static state shared
 * by every test, so each test calls Log.Initialize first. Tests that change SecondFilePath,
 * Provider, MessagesPath or WriteLogEvent put them back in a finally block, so later tests start
 * from the defaults. Today rebuilds the dated file name the tests expect Log to use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using Alnotor.Infrastructure;
using Xunit;

namespace Alnotor.Tests
{
	public class LogTests
	{
		/// <summary>
		/// Records each call as one string, so a test can compare the exact order of writes and
		/// shutdowns; the exception passed to Write is not kept.
		/// </summary>
		class RecordingProvider : ILogProvider
		{
			public readonly List<string> Lines = new List<string>();

			public void Write(string additionText, Exception ex, Log.LogType logType) => Lines.Add(logType + ":" + additionText);

			public void Shutdown() => Lines.Add("shutdown");

			public void ProcessMessage(string message, bool stackTrace) => Lines.Add("message:" + message);
		}

		/// <summary>
		/// Builds the expected path in the same folder: the base name, today's date as dd_MM_yyyy,
		/// the counter and .log, so setup.log with counter 2 becomes setup_&lt;date&gt;_2.log
		/// beside it.
		/// </summary>
		static string Today(string file, int counter = 1) =>
			Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "_" + DateTime.Now.ToString("dd_MM_yyyy") + "_" + counter + ".log");

		[Fact]
		public void WritesToDailyFileFilteredByLevel()
		{
			string dir = TestMachine.NewTempDir();
			string file = Path.Combine(dir, "setup.log");
			var events = new List<string>();
			Action<string> onWrite = events.Add;
			// The third argument is the level text; with ErrorWarning the information line below
			// is expected to be dropped while the warning and the error are written.
			Log.Initialize(file, true, "ErrorWarning");
			// Set after Initialize; the last assertion expects this file, under its own dated
			// name, to hold exactly the same text as the main one.
			Log.SecondFilePath = Path.Combine(dir, "second.log");
			Log.WriteLogEvent += onWrite;
			try
			{
				Log.Write("information is filtered");
				Log.Write("warning is written", Log.LogType.Warning);
				Log.Write("error is written", new InvalidOperationException("outer", new ArgumentException("inner")));
			}
			finally
			{
				// Detached and reset here so the static handler and the second path do not leak
				// into other tests, even when a write throws.
				Log.WriteLogEvent -= onWrite;
				Log.SecondFilePath = "";
			}

			Assert.Equal(Today(file), Log.FilePath);
			string text = File.ReadAllText(Today(file));
			Assert.DoesNotContain("information is filtered", text);
			Assert.Contains("WARNING\r\nwarning is written", text);
			// The expected text lists the inner exception's message before the outer one's, the
			// same order GetUIExceptionMessage is checked for below.
			Assert.Contains("ADDITION TEXT:\terror is written\r\ninner outer", text);
			Assert.Contains("TYPE:\t\tSystem.InvalidOperationException", text);
			Assert.Contains("--INNER EXCEPTION--", text);
			Assert.Equal(text, File.ReadAllText(Today(Path.Combine(dir, "second.log"))));
			// One event is expected for the warning and one for the error; the filtered
			// information line must raise none.
			Assert.Equal(2, events.Count);
		}

		[Fact]
		public void BareNameGoesUnderCommonLogsAndFullFileRollsOver()
		{
			// A bare name with no folder is expected to be placed under the common application
			// data Logs folder.
			Log.Initialize("setup", true);
			string logs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Alnotor\Logs");
			Assert.Equal(Today(Path.Combine(logs, "setup.log")), Log.FilePath);

			string file = Path.Combine(TestMachine.NewTempDir(), "big.log");
			Log.Initialize(file, true);
			// Once today's first file has reached FILE_SIZE_BYTE_MAX bytes, FilePath is expected
			// to move on to counter 2.
			File.WriteAllBytes(Today(file), new byte[Log.FILE_SIZE_BYTE_MAX]);
			Assert.Equal(Today(file, 2), Log.FilePath);
		}

		/// <summary>
		/// Each row gives a level, an entry type and whether Ignore should drop that type: Fatal
		/// drops warnings, and even All drops Debug entries, while the Debug level keeps them.
		/// </summary>
		[Theory]
		[InlineData(LevelLog.Fatal, Log.LogType.Warning, true)]
		[InlineData(LevelLog.ErrorWarning, Log.LogType.Information, true)]
		[InlineData(LevelLog.All, Log.LogType.Debug, true)]
		[InlineData(LevelLog.Debug, Log.LogType.Debug, false)]
		public void LevelIgnoresLessImportantTypes(LevelLog level, Log.LogType type, bool ignored)
		{
			Assert.Equal(ignored, LevelLogHelper.Ignore(level, type));
		}

		[Fact]
		public void ProviderMessagesAndTemporaryDebug()
		{
			var provider = new RecordingProvider();
			string messages = Path.Combine(TestMachine.NewTempDir(), "messages.log");
			// Level Error hides the first #Debug line; SetTempDebug lifts that filter until
			// ResetTempDebug is called.
			Log.Initialize(Path.Combine(TestMachine.NewTempDir(), "provider.log"), true, "Error");
			Log.Provider = provider;
			try
			{
				Log.Write("#Debug hidden");
				Log.SetTempDebug();
				Log.Write("#Debug shown");
				Assert.NotNull(Log.LoggerSettings.DebugSettings);
				Log.ResetTempDebug();
				Log.Shutdown();

				// The provider is cleared before this part, so ProcessMessage is expected to write
				// to MessagesPath, and only while temporary debug is on.
				Log.Provider = null;
				Log.MessagesPath = messages;
				Log.SetTempDebug();
				Log.ProcessMessage("exchange started");
				Log.ResetTempDebug();
				Log.ProcessMessage("not written");
			}
			finally
			{
				Log.Provider = null;
				Log.MessagesPath = "";
			}

			// The provider must see the shown debug line and then the shutdown, and nothing for
			// the hidden line.
			Assert.Equal(new[] { "Debug:#Debug shown", "shutdown" }, provider.Lines);
			string text = File.ReadAllText(Today(messages));
			Assert.Contains("exchange started", text);
			Assert.DoesNotContain("not written", text);
		}

		[Fact]
		public void UIExceptionMessageListsInnerFirst()
		{
			// Three levels deep; the innermost message carries a type prefix and a stack line, and
			// both are expected to be stripped.
			var ex = new Exception("outer", new Exception("middle", new Exception("System.Exception: real cause\n at somewhere")));
			Assert.Equal("real cause middle outer", Log.GetUIExceptionMessage(ex));
			// With the second argument true, only the innermost message is expected.
			Assert.Equal("real cause", Log.GetUIExceptionMessage(ex, true));
		}

		[Fact]
		public void CommonConfigHoldsLogLevelAndUpdatePath()
		{
			string file = Path.Combine(FolderInfo.GetPlatformInfrastructureDir(), "common.config");
			// The shared common.config is saved here and written back in finally, because the test
			// overwrites it and then deletes it.
			string saved = File.Exists(file) ? File.ReadAllText(file) : null;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			try
			{
				File.WriteAllText(file, "<configuration><appSettings><add key=\"LogLevel\" value=\"Debug\" />" +
					"<add key=\"CustomUpdatePath\" value=\"http://127.0.0.1:1/updates\" /></appSettings></configuration>");
				Assert.Equal("Debug", LevelLogHelper.GetCommonLogLevel());
				Assert.Equal("http://127.0.0.1:1/updates", CheckUpdate.LoadCustomUpdateBase());

				// With no file present, the log level is expected to be empty and the update base
				// to fall back to PATH_SERVER.
				File.Delete(file);
				Assert.Equal("", LevelLogHelper.GetCommonLogLevel());
				Assert.Equal(CheckUpdate.PATH_SERVER, CheckUpdate.LoadCustomUpdateBase());
			}
			finally
			{
				if (saved != null)
					File.WriteAllText(file, saved);
			}
		}

		[Fact]
		public void DebugSettingsRoundTripThroughAppSettings()
		{
			var settings = new LoggerDebugSettings
			{
				LoggerDebugType = LoggerDebugSettings.DebugType.CUSTOM,
				LogRequestBody = false,
				LogResponseBodyStream = true,
				FilterInclude = { new LoggerFilterSettings { FilterType = LoggerFilterType.IP, RegEx = "^10\\." } },
				FilterExclude = { new LoggerFilterSettings { FilterType = LoggerFilterType.FUNCTION, RegEx = "Get<Items>" } }
			};
			// The settings are saved into a Hashtable and then copied into a NameValueCollection,
			// so the same data is loaded through both argument types and must give the same
			// result.
			var table = new Hashtable();
			LoggerDebugSettings.SaveToAppSettings(settings, table);
			var collection = new NameValueCollection();
			// The casts assume SaveToAppSettings stored only string keys and values; any other
			// type would throw here.
			foreach (DictionaryEntry entry in table)
				collection.Add((string)entry.Key, (string)entry.Value);

			foreach (LoggerDebugSettings loaded in new[] { LoggerDebugSettings.LoadFromAppSettings(table), LoggerDebugSettings.LoadFromAppSettings(collection) })
			{
				Assert.Equal(LoggerDebugSettings.DebugType.CUSTOM, loaded.LoggerDebugType);
				Assert.False(loaded.LogRequestBody);
				// LogRequestHeader was never set and is expected back as true; the backslash and
				// angle brackets in the RegEx values check that such text survives saving.
				Assert.True(loaded.LogRequestHeader);
				Assert.True(loaded.LogResponseBodyStream);
				Assert.Equal(new[] { "IP ^10\\." }, loaded.FilterInclude.ConvertAll(x => x.FilterType + " " + x.RegEx));
				Assert.Equal(new[] { "FUNCTION Get<Items>" }, loaded.FilterExclude.ConvertAll(x => x.FilterType + " " + x.RegEx));
			}
		}
	}
}
