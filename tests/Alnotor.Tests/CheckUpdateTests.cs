/*
 * Builds a temporary tree of versions.xml and update files for the products Prod and Dist, serves
 * it through a FileServer, and checks CheckUpdate against it over HTTP and as a local folder. Each
 * test gets a fresh tree and server; Dispose restores the UI culture and disposes the server. The
 * UI culture is set to "en", so Prod 1.2's description is expected from update.en.xml. Tests
 * assign CheckUpdate's static members such as UpdatesBasePath and PATH_SERVER, so those values are
 * shared between tests.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using Alnotor.Infrastructure;
using Xunit;

namespace Alnotor.Tests
{
	public class CheckUpdateTests : IDisposable
	{
		readonly string _root = TestMachine.NewTempDir();
		readonly FileServer _server;
		readonly CultureInfo _culture = Thread.CurrentThread.CurrentUICulture;

		public CheckUpdateTests()
		{
			// Prod 1.2's path entry points to folder v12 rather than to a folder named after the
			// version.
			Versions("Prod", "<version><name>1.0.0.0</name></version><version><name>1.1.0.0</name></version><version><name>1.2.0.0</name><path>v12</path></version>");
			// Prod 1.1 has an absolute file location, fromdownloads false and tags beta;stable.
			// Prod 1.2 has a bare file name, fromdownloads true, forced and the beta tag only. So
			// the tag "stable" should pick 1.1 and "beta" should pick 1.2.
			Update("Prod/1.1.0.0", "<version>1.1.0.0</version><file>http://127.0.0.1/prod-1.1.msi</file><fromdownloads>false</fromdownloads>" +
				"<date>05.03.2026 10:00:00</date><description>Fixes</description><updateTags>beta;stable</updateTags>");
			Update("Prod/v12", "<version>1.2.0.0</version><file>prod-1.2.msi</file><fromdownloads>true</fromdownloads><forced>true</forced>" +
				"<date>06.03.2026 11:30:00</date><description>Neutral</description><updateTags>beta</updateTags>");
			// The English copy differs only in its description, which lets the asserts show which
			// file was read.
			File.WriteAllText(Path.Combine(_root, "Prod/v12/update.en.xml"), File.ReadAllText(Path.Combine(_root, "Prod/v12/update.xml")).Replace("Neutral", "English"));
			Versions("Dist", "<version><name>2.0.0.0</name></version><version><name>3.0.0.0</name></version>");
			// Dist 2.0 has distribution 100 and 3.0 has distribution 0; the asserts expect 3.0
			// only when the final flag is true.
			Update("Dist/2.0.0.0", "<version>2.0.0.0</version><file>d2.msi</file><fromdownloads>false</fromdownloads><distribution>100</distribution>");
			Update("Dist/3.0.0.0", "<version>3.0.0.0</version><file>d3.msi</file><fromdownloads>false</fromdownloads><distribution>0</distribution>");
			_server = new FileServer(_root);
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
		}

		void Versions(string product, string versions)
		{
			Directory.CreateDirectory(Path.Combine(_root, product));
			File.WriteAllText(Path.Combine(_root, product, "versions.xml"), "<update><versions>" + versions + "</versions></update>");
		}

		void Update(string folder, string content)
		{
			Directory.CreateDirectory(Path.Combine(_root, folder));
			// The same content is written under both names.
			foreach (string name in new[] { "update.xml", "update" })
				File.WriteAllText(Path.Combine(_root, folder, name), "<update>" + content + "</update>");
		}

		public void Dispose()
		{
			Thread.CurrentThread.CurrentUICulture = _culture;
			_server.Dispose();
		}

		/// <summary>
		/// Each of the four overloads, with or without an explicit base and a timeout, is expected
		/// to give the same newest version.
		/// </summary>
		[Fact]
		public void NewestVersionIsFoundThroughEveryOverload()
		{
			CheckUpdate.UpdatesBasePath = _server.Url;
			var found = new[]
			{
				CheckUpdate.IsUpdateAvailableFullInfo("Prod", new Version(1, 0), "Prod"),
				CheckUpdate.IsUpdateAvailableFullInfo("Prod", new Version(1, 0), 5000, "Prod"),
				CheckUpdate.IsUpdateAvailableFullInfo(_server.Url, "Prod", new Version(1, 0), "Prod"),
				CheckUpdate.IsUpdateAvailableFullInfo(_server.Url, "Prod", new Version(1, 0), 5000, "Prod")
			};

			foreach (var update in found)
			{
				Assert.Equal(new Version(1, 2, 0, 0), update.Version);
				Assert.True(update.Forced);
				// With fromdownloads true, the bare file name is expected under the downloads
				// folder of PATH_SERVER_ROOT.
				Assert.Equal(CheckUpdate.PATH_SERVER_ROOT + "/downloads/prod-1.2.msi", update.FilePath);
				// The expected description is the version, a CRLF, then the English text.
				Assert.Equal("1.2.0.0\r\nEnglish", update.Description);
				Assert.Equal(new DateTime(2026, 3, 6, 11, 30, 0), update.ReleaseDate);
				Assert.Equal(_server.Url, update.DirectUpdateBasePath);
			}
			// Asking from the newest version, or for a product with no folder, is expected to give
			// null.
			Assert.Null(CheckUpdate.IsUpdateAvailableFullInfo(_server.Url, "Prod", new Version(1, 2, 0, 0), "Prod"));
			Assert.Null(CheckUpdate.IsUpdateAvailableFullInfo(_server.Url, "Missing", new Version(1, 0), "Missing"));
		}

		[Fact]
		public void TagsSelectTheVersion()
		{
			var stable = CheckUpdate.IsUpdateAvailableFullInfoPath(_server.Url, new Version(1, 0), "Prod", "stable");

			Assert.Equal(new Version(1, 1, 0, 0), stable.Version);
			Assert.Equal("Prod", stable.ProductName);
			Assert.Equal("beta;stable", stable.UpdateTags);
			Assert.Equal("http://127.0.0.1/prod-1.1.msi", stable.FilePath);
			Assert.Equal(new Version(1, 2, 0, 0), CheckUpdate.IsUpdateAvailableFullInfo(_server.Url, "Prod", new Version(1, 0), "Prod", "beta").Version);
		}

		[Fact]
		public void ReserveServerAnswersWhenTheFirstFails()
		{
			string server = CheckUpdate.PATH_SERVER, reserve = CheckUpdate.PATH_SERVER_RESERVE;
			// Disposed before use, so requests to its Url are expected to fail and the reserve
			// address should answer.
			var closed = new FileServer(_root);
			closed.Dispose();
			CheckUpdate.PATH_SERVER = closed.Url.TrimEnd('/');
			CheckUpdate.PATH_SERVER_RESERVE = _server.Url.TrimEnd('/');
			try
			{
				var update = CheckUpdate.IsUpdateAvailableFullInfo(CheckUpdate.PATH_SERVER, "Prod", new Version(1, 0), "Prod");
				Assert.Equal(new Version(1, 2, 0, 0), update.Version);
				// DirectUpdateBasePath is expected to name the server that actually answered.
				Assert.Equal(CheckUpdate.PATH_SERVER_RESERVE, update.DirectUpdateBasePath);
			}
			finally
			{
				// The statics are restored even when an assert fails, so later tests see the usual
				// addresses.
				CheckUpdate.PATH_SERVER = server;
				CheckUpdate.PATH_SERVER_RESERVE = reserve;
			}
		}

		[Fact]
		public void DistributionPercentageHoldsBackVersionsUnlessForced()
		{
			Assert.Equal(new Version(2, 0, 0, 0), CheckUpdate.IsUpdateAvailableFullInfo(_server.Url, "Dist", new Version(1, 0), "Dist", "", false).Version);
			Assert.Equal(new Version(3, 0, 0, 0), CheckUpdate.IsUpdateAvailableFullInfo(_server.Url, "Dist", new Version(1, 0), "Dist", "", true).Version);
		}

		[Fact]
		public void VersionsDescriptionAndFilesOverHttp()
		{
			var versions = new XmlDocument();
			versions.Load(Path.Combine(_root, "Prod", "versions.xml"));
			// Called with the parsed versions document directly, skipping the download.
			var update = CheckUpdate.ParseVersionsDescription(versions, _server.Url, new Version(1, 0), "Prod", "stable");
			Assert.Equal(new Version(1, 1, 0, 0), update.Version);
			Assert.Equal(new DateTime(2026, 3, 5, 10, 0, 0), update.ReleaseDate);

			Assert.True(CheckUpdate.IsHttpFileExist(_server.Url + "Prod/versions.xml"));
			Assert.False(CheckUpdate.IsHttpFileExist(_server.Url + "Prod/none.xml"));
			Assert.StartsWith("<update>", Encoding.UTF8.GetString(CheckUpdate.TryGetFile(_server.Url + "Dist/versions.xml")));
			Assert.Null(CheckUpdate.TryGetFile(_server.Url + "Dist/none.xml"));

			Assert.Equal("http://host/base/Prod/versions.xml", CheckUpdate.CombineUriToString("http://host/base", "Prod/versions.xml"));
			Assert.Equal("http://host/Prod", CheckUpdate.CombineUriToString("http://host/", "Prod"));
			// A base that is not a URI is expected to give an empty string, not an exception.
			Assert.Equal("", CheckUpdate.CombineUriToString("not a uri", "Prod"));
		}

		[Fact]
		public void LocalFolderIsChecked()
		{
			var update = CheckUpdate.IsUpdateAvailableFullInfoPathLocal(_root, new Version(1, 0), "Prod", "stable");

			Assert.Equal(new Version(1, 1, 0, 0), update.Version);
			// The local check is expected to return the absolute file value with every '/' turned
			// into '\'.
			Assert.Equal("http:\\\\127.0.0.1\\prod-1.1.msi", update.FilePath);
			Assert.Equal("1.1.0.0\r\nFixes", update.Description);
			// A product with no folder is expected to give null.
			Assert.Null(CheckUpdate.IsUpdateAvailableFullInfoPathLocal(_root, new Version(1, 0), "Missing"));
		}
	}
}
