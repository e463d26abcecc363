/*
 * Finds newer software versions on an update server or in a local folder. A product's versions.xml
 * lists version entries, and each entry newer than the running version names a folder. The method
 * fetches that folder's update file and reads its version, download file, date and tags; the
 * remote path also reads a forced flag and a rollout percentage. The highest acceptable entry is
 * returned as a SoftwareVersionDescription, or null when none beats the current version. The base
 * address comes from common.config at type initialization and can be replaced through
 * UpdatesBasePath. A failed index download on the main server is retried once on the reserve
 * server.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using Alnotor.Compact.Common;
using Alnotor.Security;
using Alnotor.Web.Configuration;

namespace Alnotor.Infrastructure
{
	public class CheckUpdate
	{
		/// <summary>
		/// Name of the per-product index file listing the version entries; it sits under
		/// base/product/.
		/// </summary>
		public const string FILE_VERSIONS = "versions.xml";
		public const string PLUGINS_PATH = "/downloads/plugins/";
		public const string FILE_PLUGINS_VERSIONS = PLUGINS_PATH + "versionsPlugins.xml";
		/// <summary>
		/// Name of the per-version file read by the ParseVersionsDescription methods; the remote
		/// path in GetSoftwareVersionDescription reads update.xml or update.xx.xml instead.
		/// </summary>
		public const string FILE_UPDATE = "update";

		public const string DI_PATH_WEBSITE = "/downloads/di/v4/";
		public const string DI_PATH_LOCAL = "/Update/di/";
		public const string DI_FILE_XML = "DeviceIntegrations.xml";
		public const string DI_PATH_FILE_XML_WEBSITE = DI_PATH_WEBSITE + DI_FILE_XML;
		public const string DI_PATH_FILE_XML_LOCAL = DI_PATH_LOCAL + DI_FILE_XML;

		public const string DI_CUSTOM_UPDATE_SHARED_PREF_NAME = "CustomIntegrationsUpdatePath";

		/// <summary>
		/// Default update base: LoadCustomUpdateBase falls back to it, and
		/// IsUpdateAvailableFullInfo swaps this prefix for PATH_SERVER_RESERVE when the index
		/// download fails.
		/// </summary>
		public static string PATH_SERVER = "https://files.updates-host.example/updates";
		public static string PATH_SERVER_RESERVE = "https://files.updates-host.example/updates";
		/// <summary>
		/// Prefix for download links when an update file sets fromdownloads to true; the link
		/// becomes this root plus /downloads/ plus the file text.
		/// </summary>
		public static string PATH_SERVER_ROOT = "https://files.updates-host.example";
		public static string PATH_SERVER_ROOT_RESERVE = "https://files.updates-host.example";

		/// <summary>
		/// Base prefix that gets one retry with the same prefix when the index download fails.
		/// </summary>
		public static string PATH_SERVER_4_PLATFORM = "https://platform.updates-host.example/updates";

		/// <summary>
		/// Backing field of UpdatesBasePath, filled by the static constructor.
		/// </summary>
		private static string updPath;

		/// <summary>
		/// Runs once before the type's first use, so UpdatesBasePath already holds the configured
		/// or default base when an overload without an explicit server reads it.
		/// </summary>
		static CheckUpdate()
		{
			UpdatesBasePath = LoadCustomUpdateBase();
		}

		/// <summary>
		/// Reads common.config from the platform infrastructure folder. A CustomUpdatePath app
		/// setting wins; without that key PATH_SERVER is returned. Nothing here catches exceptions
		/// raised while reading the file.
		/// </summary>
		public static string LoadCustomUpdateBase()
		{
			string file = System.IO.Path.Combine(FolderInfo.GetPlatformInfrastructureDir(), "common.config");

			ConfigurationFile cf = new ConfigurationFile(file);

			if (cf.AppSettings.ContainsKey("CustomUpdatePath"))
			{
				return cf.AppSettings["CustomUpdatePath"];
			}

			return PATH_SERVER;
		}

		public class SoftwareVersionDescription
		{
			/// <summary>
			/// Set from the update file's forced element, and only by
			/// GetSoftwareVersionDescription.
			/// </summary>
			public bool Forced { get; set; }

			public SoftwareVersionDescription()
			{
				this.Forced = false;
				this.ProductName = string.Empty;
				this.UpdateTags = string.Empty;
				this.Version = new Version(0, 0, 0, 0);
				this.Description = string.Empty;
				this.ReleaseDate = DateTime.MinValue;
				this.FilePath = string.Empty;
				this.ShowForAll = false;
				this.DirectUpdateBasePath = string.Empty;
			}

			public string ProductName { get; set; }

			public string UpdateTags { get; set; }

			public Version Version { get; set; }

			public string Description { get; set; }

			public DateTime ReleaseDate { get; set; }

			private string _filePath;
			public string FilePath { get { return _filePath; } set { _filePath = value; } }

			/// <summary>
			/// Read from showforall only for products whose folder name starts with Platform;
			/// otherwise it stays false.
			/// </summary>
			public bool ShowForAll { get; set; }

			/// <summary>
			/// Base the index was actually fetched from, which is the reserve server's base when
			/// the fallback was used; only GetSoftwareVersionDescription sets it.
			/// </summary>
			public string DirectUpdateBasePath { get; set; }
		}

		/// <summary>
		/// Default base for the overloads that take no explicit server URL.
		/// </summary>
		public static string UpdatesBasePath
		{
			get
			{
				if (!CheckUpdateAppBase)
				{
					CheckCustomUpdatePath();
				}

				return updPath;
			}
			set
			{
				updPath = value;
			}
		}

		/// <summary>
		/// Builds the localized update file name: null or the invariant culture give update.xml,
		/// and a Russian culture gives update.ru.xml.
		/// </summary>
		static private string GetFileUpdateName(CultureInfo ci)
		{
			if (ci == null || ci == CultureInfo.InvariantCulture)
			{
				return "update.xml";
			}
			return string.Format("update.{0}.xml", ci.TwoLetterISOLanguageName.ToLower());
		}

		public static bool CheckUpdateAppBase { get; set; }

		private static void CheckCustomUpdatePath()
		{
		}


		/// <summary>
		/// Loads a version's update file. A remote file is downloaded whole into memory and parsed;
		/// a local one is loaded by XmlDocument from disk. Download and parse errors propagate to
		/// the caller.
		/// </summary>
		private static XmlDocument GetUpdateFileXml(string path, bool isLocal = false)
		{
			if (!isLocal)
			{

				WebClientTimeout webClient = new WebClientTimeout();
				webClient.Credentials = CredentialCache.DefaultCredentials;
				webClient.UseDefaultCredentials = true;

				byte[] res = webClient.DownloadData(path);
				using (MemoryStream stream = new MemoryStream(res))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(stream);
					return doc;
				}

			}
			else
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(path);
				return doc;
			}
		}

		/// <summary>
		/// Probes a URL with a HEAD request and 3-second timeouts. It returns true only for status
		/// 200 with a positive Content-Length, so a response with no length header (-1) counts as
		/// missing; a WebException yields false.
		/// </summary>
		public static bool IsHttpFileExist(string path)
		{
			bool result = false;
			HttpWebResponse response = null;
			HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(path);
			request.Method = "HEAD";
			request.ReadWriteTimeout = 3000;
			request.Timeout = 3000;
			request.Credentials = CredentialCache.DefaultCredentials;

			// Installs the certificate callback before the request is sent.
			DefaultCertificatePolicy.SetServicePointManagerCertificateValidation();

			try
			{
				response = (HttpWebResponse)request.GetResponse();

				if (response.StatusCode == HttpStatusCode.OK
				    && response.ContentLength > 0)
				{
					result = true;
				}
			}
			catch (WebException)
			{
			}
			finally
			{
				// The response is closed even when the status check fails, which releases the
				// connection.
				if (response != null)
				{
					response.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Downloads a file and returns null instead of throwing; failures are logged at Debug
		/// level.
		/// </summary>
		public static byte[] TryGetFile(string path)
		{
			try
			{
				WebClientTimeout webClient = new WebClientTimeout();
				webClient.Credentials = CredentialCache.DefaultCredentials;
				webClient.UseDefaultCredentials = true;

				return webClient.DownloadData(path);
			}
			catch (Exception ex)
			{
				Log.Write(ex, Log.LogType.Debug);
			}
			return null;
		}

		/// <summary>
		/// Parses TryGetFile's bytes as XML for remote paths; the local flag yields null.
		/// </summary>
		private static XmlDocument GetVersionsFileXml(string path, bool isLocal = false)
		{
			if (!isLocal)
			{
				{
					using (MemoryStream stream = new MemoryStream(TryGetFile(path)))
					{
						XmlDocument doc = new XmlDocument();
						doc.Load(stream);
						return doc;
					}
				}
			}
			else
				return null;
		}

		/// <summary>
		/// Walks the index entries newer than versionCurrent and loads each entry's update file
		/// from path + productName + folder. It keeps the highest version whose tags match, and
		/// puts each accepted entry's description before the text gathered so far. An error in one
		/// entry is swallowed and the next entry is tried. Returns null unless the kept version
		/// beats versionCurrent.
		/// </summary>
		public static SoftwareVersionDescription ParseVersionsDescription(XmlDocument xmlDoc, string path, Version versionCurrent, string productName = "ZalvaVik", string updateTags = "", bool isLocal = false)
		{
			SoftwareVersionDescription versionDescriptionLocal = new SoftwareVersionDescription();
			versionDescriptionLocal.ProductName = productName;
			versionDescriptionLocal.Version = new Version(0, 0, 0, 0);

			// SelectNodes runs once on the index document, so reassigning xmlDoc inside the loop
			// does not change which entries are enumerated.
			foreach (XmlNode versionNode in xmlDoc.SelectNodes("update/versions/version"))
			{
				string versionString = versionNode.SelectSingleNode("name").InnerText;

				// The name is parsed outside the try, so a malformed version name ends the whole
				// method with an exception.
				if (new Version(versionString) <= versionCurrent)
				{
					continue;
				}

				try
				{
					string versionFolder = versionString;
					XmlNode subUpdateNode = versionNode.SelectSingleNode("path");
					if (subUpdateNode != null)
					{
						// A path element overrides the folder; otherwise the folder is named after
						// the version.
						versionFolder = subUpdateNode.InnerText;
					}

					string productPath = path + (string.IsNullOrEmpty(productName) ? "" : productName);
					// A slash is added only when needed: path u/, product P and folder 1.2 give
					// u/P/1.2/update.
					xmlDoc = GetUpdateFileXml((productPath.EndsWith("/") ? productPath + versionFolder : productPath + "/" + versionFolder) + "/" + FILE_UPDATE, isLocal);

					subUpdateNode = xmlDoc.SelectSingleNode("update/version");
					Version versionFromVersionFile = new Version(subUpdateNode.InnerText);

					XmlNode updateTagsDistributed = xmlDoc.SelectSingleNode("update/updateTags");
					string updateTagsRemote = string.Empty;

					if (updateTagsDistributed != null && !string.IsNullOrEmpty(updateTagsDistributed.InnerText))
					{
						updateTagsRemote = updateTagsDistributed.InnerText;
					}

					// The candidate is kept only if it beats the best so far and checkTags accepts
					// it, so the order of entries in the index does not decide the result.
					if (versionFromVersionFile > versionDescriptionLocal.Version && checkTags(updateTagsRemote, updateTags))
					{
						if (updateTagsDistributed != null)
						{
							versionDescriptionLocal.UpdateTags = updateTagsDistributed.InnerText;
						}

						XmlNode downloadNode = xmlDoc.SelectSingleNode("update/file");
						if (downloadNode == null)
						{
							// An entry without a file element is skipped, and the version kept
							// earlier stays in place.
							continue;
						}

						string downloadPath = downloadNode.InnerText;

						versionDescriptionLocal.Version = versionFromVersionFile;
						XmlNode dateNode = xmlDoc.SelectSingleNode("update/date");
						if (dateNode != null)
						{
							// The date must match dd.MM.yyyy HH:mm:ss exactly.
							versionDescriptionLocal.ReleaseDate = DateTime.ParseExact(dateNode.InnerText, "dd.MM.yyyy HH:mm:ss",
								CultureInfo.CurrentCulture);
						}

						XmlNode downloadsNode = xmlDoc.SelectSingleNode("update/fromdownloads");
						if (downloadsNode != null)
						{
							// fromdownloads=true turns the file text into a link under the server
							// root, and false keeps it as given. Without the element, FilePath
							// keeps its earlier value.
							if (bool.Parse(downloadsNode.InnerText))
							{
								versionDescriptionLocal.FilePath = PATH_SERVER_ROOT + @"/downloads/" + downloadPath;
							}
							else
							{
								versionDescriptionLocal.FilePath = downloadPath;
							}
						}

						XmlNode descriptionNode = xmlDoc.SelectSingleNode("update/description");
						if (descriptionNode != null && !string.IsNullOrEmpty((descriptionNode.InnerXml.Trim())))
						{
							// Puts the new version number and text first, separated by a blank
							// line from the descriptions gathered earlier.
							versionDescriptionLocal.Description = string.Format("{0}\r\n{1}\r\n\r\n{2}", versionFromVersionFile.ToString(),
								descriptionNode.InnerXml.Trim(), versionDescriptionLocal.Description);
						}
					}
				}
				catch
				{
				}

			}

			// Removes the blank-line separators left after the last prepended description.
			versionDescriptionLocal.Description = versionDescriptionLocal.Description.Trim();
			if (versionDescriptionLocal.Version > versionCurrent)
			{
				return versionDescriptionLocal;
			}

			return null;
		}

		/// <summary>
		/// File-system twin of ParseVersionsDescription. Paths are joined with Path.Combine and
		/// loaded from disk, and a file path not marked fromdownloads gets its forward slashes
		/// turned into backslashes.
		/// </summary>
		private static SoftwareVersionDescription ParseVersionsDescriptionLocal(XmlDocument xmlDoc, string path, Version versionCurrent, string productName = "ZalvaVik", string updateTags = "")
		{
			SoftwareVersionDescription versionDescriptionLocal = new SoftwareVersionDescription();

			versionDescriptionLocal.ProductName = productName;
			versionDescriptionLocal.Version = new Version(0, 0, 0, 0);

			foreach (XmlNode versionNode in xmlDoc.SelectNodes("update/versions/version"))
			{
				string versionString = versionNode.SelectSingleNode("name").InnerText;

				if (new Version(versionString) <= versionCurrent)
				{
					continue;
				}

				try
				{
					string versionFolder = versionString;
					XmlNode subUpdateNode = versionNode.SelectSingleNode("path");
					if (subUpdateNode != null)
					{
						versionFolder = subUpdateNode.InnerText;
					}

					string productPath = System.IO.Path.Combine(path, productName);
					productPath = System.IO.Path.Combine(productPath, versionFolder);
					productPath = System.IO.Path.Combine(productPath, FILE_UPDATE);

					xmlDoc = new XmlDocument();
					xmlDoc.Load(productPath);

					subUpdateNode = xmlDoc.SelectSingleNode("update/version");
					Version versionFromVersionFile = new Version(subUpdateNode.InnerText);

					XmlNode updateTagsDistributed = xmlDoc.SelectSingleNode("update/updateTags");
					string updateTagsRemote = string.Empty;

					if (updateTagsDistributed != null && !string.IsNullOrEmpty(updateTagsDistributed.InnerText))
					{
						updateTagsRemote = updateTagsDistributed.InnerText;
					}

					if (versionFromVersionFile > versionDescriptionLocal.Version && checkTags(updateTagsRemote, updateTags))
					{
						if (updateTagsDistributed != null)
						{
							versionDescriptionLocal.UpdateTags = updateTagsDistributed.InnerText;
						}

						XmlNode downloadNode = xmlDoc.SelectSingleNode("update/file");
						if (downloadNode == null)
						{
							continue;
						}

						string downloadPath = downloadNode.InnerText;

						versionDescriptionLocal.Version = versionFromVersionFile;
						XmlNode dateNode = xmlDoc.SelectSingleNode("update/date");
						if (dateNode != null)
						{
							versionDescriptionLocal.ReleaseDate = DateTime.ParseExact(dateNode.InnerText, "dd.MM.yyyy HH:mm:ss",
								CultureInfo.CurrentCulture);
						}

						XmlNode downloadsNode = xmlDoc.SelectSingleNode("update/fromdownloads");
						if (downloadsNode != null)
						{
							if (bool.Parse(downloadsNode.InnerText))
							{
								versionDescriptionLocal.FilePath = PATH_SERVER_ROOT + @"/downloads/" + downloadPath;
							}
							else
							{
								versionDescriptionLocal.FilePath = downloadPath.Replace("/", "\\");
							}
						}

						XmlNode descriptionNode = xmlDoc.SelectSingleNode("update/description");
						if (descriptionNode != null && !string.IsNullOrEmpty((descriptionNode.InnerXml.Trim())))
						{
							versionDescriptionLocal.Description = string.Format("{0}\r\n{1}\r\n\r\n{2}", versionFromVersionFile.ToString(),
								descriptionNode.InnerXml.Trim(), versionDescriptionLocal.Description);
						}
					}
				}
				catch
				{
				}

			}

			versionDescriptionLocal.Description = versionDescriptionLocal.Description.Trim();
			if (versionDescriptionLocal.Version > versionCurrent)
			{
				return versionDescriptionLocal;
			}

			return null;
		}

		/// <summary>
		/// Loads path/name/versions.xml from disk and passes it to the local parser; any failure,
		/// such as a missing file, yields null.
		/// </summary>
		public static SoftwareVersionDescription IsUpdateAvailableFullInfoPathLocal(string path, Version versionCurrent, string name = "ZalvaVik", string updateTags = "")
		{
			try
			{
				string productPath = System.IO.Path.Combine(path, name);
				productPath = System.IO.Path.Combine(productPath, FILE_VERSIONS);

				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(productPath);

				if (xmlDoc != null)
				{
					return ParseVersionsDescriptionLocal(xmlDoc, path, versionCurrent, name, updateTags);
				}
			}
			catch (Exception)
			{
			}

			return null;
		}

		/// <summary>
		/// An empty path falls back to PATH_SERVER. name serves as both the folder under the base
		/// and the product name, and forceLastVersion keeps its default of true.
		/// </summary>
		public static SoftwareVersionDescription IsUpdateAvailableFullInfoPath(string path, Version versionCurrent, string name = "ZalvaVik", string updateTags = "", bool isLocal = false)
		{
			try
			{
				if (string.IsNullOrEmpty(path))
					path = PATH_SERVER;

				return IsUpdateAvailableFullInfo(path, name, versionCurrent, name, updateTags);
			}
			catch (Exception)
			{
			}

			return null;
		}

		/// <summary>
		/// Resolves a relative path against a base that keeps its own path: base path /a with b.xml
		/// gives /a/b.xml, where plain Uri resolution would give /b.xml. A parse failure yields an
		/// empty string.
		/// </summary>
		public static string CombineUriToString(string baseUri, string relativeOrAbsoluteUri)
		{
			Uri result = null;
			try
			{
				Uri baseUriObj = new Uri(baseUri);
				if (!string.IsNullOrEmpty(baseUriObj.AbsolutePath) && baseUriObj.AbsolutePath != "/")
				{
					var pathWithBase = Path.Combine(baseUriObj.AbsolutePath + "/", relativeOrAbsoluteUri);
					result = new Uri(baseUriObj, pathWithBase);
				}
				else
					result = new Uri(baseUriObj, relativeOrAbsoluteUri);
				return result.ToString();
			}
			catch (Exception)
			{
				// NOP

			}

			return string.Empty;

		}


		/// <summary>
		/// Uses UpdatesBasePath as the server base.
		/// </summary>
		public static SoftwareVersionDescription IsUpdateAvailableFullInfo(string strName, Version versionCurrent, string name = "ZalvaVik", string updateTags = "", bool forceLastVersion = true)
		{
			return IsUpdateAvailableFullInfo(UpdatesBasePath, strName, versionCurrent, name, updateTags, forceLastVersion);
		}

		public static SoftwareVersionDescription IsUpdateAvailableFullInfo(string strName, Version versionCurrent, int timeout, string name = "ZalvaVik", string updateTags = "", bool forceLastVersion = true)
		{
			return IsUpdateAvailableFullInfo(UpdatesBasePath, strName, versionCurrent, timeout, name, updateTags, forceLastVersion);
		}

		/// <summary>
		/// Downloads base/strName/versions.xml and passes it to GetSoftwareVersionDescription,
		/// together with the base that answered. An empty base returns null at once. Any other
		/// failure, including a failed retry, is logged and yields null.
		/// </summary>
		public static SoftwareVersionDescription IsUpdateAvailableFullInfo(string baseServerUrl, string strName, Version versionCurrent, string name = "ZalvaVik", string updateTags = "", bool forceLastVersion = true)
		{
			try
			{
				if (string.IsNullOrEmpty(baseServerUrl))
				{
					return null;
				}

				var basePath = baseServerUrl;
				string productPath = System.IO.Path.Combine(basePath, strName);
				productPath = System.IO.Path.Combine(productPath, FILE_VERSIONS);

				WebClientTimeout webClient = new WebClientTimeout();
				webClient.Credentials = CredentialCache.DefaultCredentials;
				webClient.UseDefaultCredentials = true;

				byte[] res = null;
				try
				{
					res = webClient.DownloadData(productPath);
				}
				catch (WebException)
				{
					// A main-server base is retried once on the reserve server with the same
					// remainder: PATH_SERVER + /x becomes PATH_SERVER_RESERVE + /x.
					if (basePath.StartsWith(PATH_SERVER))
					{
						basePath = PATH_SERVER_RESERVE + basePath.Substring(PATH_SERVER.Length);

						productPath = System.IO.Path.Combine(basePath, strName);
						productPath = System.IO.Path.Combine(productPath, FILE_VERSIONS);

						res = webClient.DownloadData(productPath);
					}
					else if (basePath.StartsWith(PATH_SERVER_4_PLATFORM))
					{
						// A platform base is retried once with the same prefix, so the same
						// address is requested again.
						basePath = PATH_SERVER_4_PLATFORM + basePath.Substring(PATH_SERVER_4_PLATFORM.Length);

						productPath = System.IO.Path.Combine(basePath, strName);
						productPath = System.IO.Path.Combine(productPath, FILE_VERSIONS);

						res = webClient.DownloadData(productPath);
					}
					else // failed on custom address
					{
						// A custom base gets no retry; the rethrow reaches the outer catch, which
						// logs it and returns null.
						throw;
					}
				}

				using (MemoryStream stream = new MemoryStream(res))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(stream);

					// basePath is the base that succeeded, so the per-version files come from the
					// same server.
					return GetSoftwareVersionDescription(doc, name, versionCurrent, strName, basePath, updateTags, forceLastVersion);
				}
			}
			catch (Exception ex)
			{
				Log.Write("CheckUpdate::IsUpdateAvailable failed", ex);
			}

			return null;
		}

		/// <summary>
		/// Same flow as the overload above. timeout is in milliseconds; when the token source
		/// expires, it calls CancelAsync on the client.
		/// </summary>
		public static SoftwareVersionDescription IsUpdateAvailableFullInfo(string baseServerUrl, string strName, Version versionCurrent, int timeout, string name = "ZalvaVik", string updateTags = "", bool forceLastVersion = true)
		{
			try
			{
				if (string.IsNullOrEmpty(baseServerUrl))
				{
					return null;
				}

				var basePath = baseServerUrl;
				string productPath = System.IO.Path.Combine(basePath, strName);
				productPath = System.IO.Path.Combine(productPath, FILE_VERSIONS);


				WebClientTimeout webClient = new WebClientTimeout();
				webClient.Credentials = CredentialCache.DefaultCredentials;
				webClient.UseDefaultCredentials = true;

				byte[] res = null;
				try
				{
					using (var cancellationSource = new CancellationTokenSource(timeout))
					{
						cancellationSource.Token.Register(() => webClient.CancelAsync());
						res = webClient.DownloadData(productPath);
					}
				}
				catch (WebException)
				{
					// A fresh token source gives the retry its own timeout window.
					using (var cancellationSource = new CancellationTokenSource(timeout))
					{
						cancellationSource.Token.Register(() => webClient.CancelAsync());
						if (basePath.StartsWith(PATH_SERVER))
						{
							basePath = PATH_SERVER_RESERVE + basePath.Substring(PATH_SERVER.Length);

							productPath = System.IO.Path.Combine(basePath, strName);
							productPath = System.IO.Path.Combine(productPath, FILE_VERSIONS);

							res = webClient.DownloadData(productPath);
						}
						else if (basePath.StartsWith(PATH_SERVER_4_PLATFORM))
						{
							basePath = PATH_SERVER_4_PLATFORM + basePath.Substring(PATH_SERVER_4_PLATFORM.Length);

							productPath = System.IO.Path.Combine(basePath, strName);
							productPath = System.IO.Path.Combine(productPath, FILE_VERSIONS);

							res = webClient.DownloadData(productPath);
						}
						else // failed on custom address
						{
							throw;
						}
					}
				}

				using (MemoryStream stream = new MemoryStream(res))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(stream);

					return GetSoftwareVersionDescription(doc, name, versionCurrent, strName, basePath, updateTags, forceLastVersion);
				}
			}
			catch (Exception ex)
			{
				Log.Write("CheckUpdate::IsUpdateAvailable failed", ex);
			}

			return null;
		}

		/// <summary>
		/// For each entry newer than versionCurrent, downloads the per-version file in the UI
		/// language, applies the rollout gate and the tag filter, and builds a fresh description
		/// for the highest version. Unlike the Parse methods, Description holds only the winning
		/// version's text.
		/// </summary>
		static private SoftwareVersionDescription GetSoftwareVersionDescription(XmlDocument xmlDoc, string name,
			Version versionCurrent, string strName, string actualBasePath, string updateTags, bool forceLastVersion)
		{
			var result = new SoftwareVersionDescription();
			result.ProductName = name;

			var versionNodes = xmlDoc.SelectNodes("update/versions/version");
			Exception exception = null;
			foreach (XmlNode versionNode in versionNodes)
			{
				// Reset on every entry, so only a failure in the final entry can block the result.
				// Entry 1.1 failing and then 1.2 succeeding returns 1.2, while 1.2 succeeding and
				// then 1.3 failing returns null.
				exception = null;
				string versionString = versionNode.SelectSingleNode("name").InnerText;
				Version version = new Version(versionString);

				if (version <= versionCurrent)
				{
					continue;
				}

				try
				{
					string versionFolder = versionString;
					XmlNode subUpdateNode = versionNode.SelectSingleNode("path");
					if (subUpdateNode != null)
					{
						versionFolder = subUpdateNode.InnerText;
					}

					string productPath = System.IO.Path.Combine(actualBasePath, strName);
					productPath = System.IO.Path.Combine(productPath, versionFolder);
					var currentCultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;
					// Only Russian and English update files are requested; any other UI language,
					// German for example, asks for update.en.xml.
					if (currentCultureInfo.TwoLetterISOLanguageName.ToLower() != "ru"
					    && currentCultureInfo.TwoLetterISOLanguageName.ToLower() != "en")
					{
						currentCultureInfo = new CultureInfo("en");
					}
					productPath = System.IO.Path.Combine(productPath, GetFileUpdateName(currentCultureInfo));
					WebClientTimeout webClient = new WebClientTimeout();
					webClient.Credentials = CredentialCache.DefaultCredentials;
					webClient.UseDefaultCredentials = true;
					byte[] resXml = null;
					try
					{
						resXml = webClient.DownloadData(productPath);
					}
					catch (WebException)
					{
						// If the localized file cannot be downloaded, update.xml in the same
						// folder is tried; a second failure goes to this entry's catch.
						productPath = System.IO.Path.Combine(actualBasePath, strName);
						productPath = System.IO.Path.Combine(productPath, versionFolder);
						productPath = System.IO.Path.Combine(productPath, GetFileUpdateName(null));

						resXml = webClient.DownloadData(productPath);
					}
					using (MemoryStream stream = new MemoryStream(resXml))
					{
						xmlDoc = new XmlDocument();
						xmlDoc.Load(stream);
					}
					subUpdateNode = xmlDoc.SelectSingleNode("update/version");
					Version versionFromFile = new Version(subUpdateNode.InnerText);

					subUpdateNode = xmlDoc.SelectSingleNode("update/forced");
					// A missing forced element means false; a non-boolean value throws and drops
					// the entry.
					bool forced = subUpdateNode != null ? Convert.ToBoolean(subUpdateNode.InnerText) : false;

					subUpdateNode = xmlDoc.SelectSingleNode("update/distribution");
					var distributionPercentage = 0;
					try
					{
						// A missing element means full rollout (100). An unparsable value leaves
						// 0, which blocks the entry whenever the rollout gate is applied.
						distributionPercentage = subUpdateNode == null ? 100 : Convert.ToInt32(subUpdateNode.InnerText);
					}
					catch { }

					var downloadNode = xmlDoc.SelectSingleNode("update/file");
					if (downloadNode == null)
					{
						continue;
					}

					string downloadPath = downloadNode.InnerText;
					// The rollout gate runs only when forceLastVersion is false. The seed joins
					// the version and the file, so each release gets its own per-machine decision.
					if (!forceLastVersion &&
					    !CheckUpdateAvailableByPercent(distributionPercentage,
						    version.ToString() + downloadPath))
					{
						continue;
					}

					var updateTagsDistributedNode = xmlDoc.SelectSingleNode("update/updateTags");
					var updateTagsRemote = string.Empty;
					if (updateTagsDistributedNode != null &&
					    !string.IsNullOrEmpty(updateTagsDistributedNode.InnerText))
					{
						updateTagsRemote = updateTagsDistributedNode.InnerText;
					}

					if (versionFromFile > result.Version && checkTags(updateTagsRemote, updateTags))
					{
						SoftwareVersionDescription versionDescriptionLocal = new SoftwareVersionDescription();
						versionDescriptionLocal.ProductName = name;
						if (updateTagsDistributedNode != null)
						{
							versionDescriptionLocal.UpdateTags = updateTagsDistributedNode.InnerText;
						}

						versionDescriptionLocal.DirectUpdateBasePath = actualBasePath;
						versionDescriptionLocal.Version = versionFromFile;
						versionDescriptionLocal.Forced = forced;

						XmlNode dateNode = xmlDoc.SelectSingleNode("update/date");
						if (dateNode != null)
						{
							// This path accepts a single-digit day and month (d.M.yyyy), unlike
							// the dd.MM.yyyy of the Parse methods.
							versionDescriptionLocal.ReleaseDate = DateTime.ParseExact(dateNode.InnerText, "d.M.yyyy HH:mm:ss", CultureInfo.CurrentCulture);
						}

						XmlNode downloadsNode = xmlDoc.SelectSingleNode("update/fromdownloads");
						if (downloadsNode != null)
						{
							if (bool.Parse(downloadsNode.InnerText))
							{
								versionDescriptionLocal.FilePath = PATH_SERVER_ROOT + @"/downloads/" + downloadPath;
							}
							else
							{
								versionDescriptionLocal.FilePath = downloadPath;
							}
						}

						XmlNode descriptionNode = xmlDoc.SelectSingleNode("update/description");
						if (descriptionNode != null && !string.IsNullOrEmpty((descriptionNode.InnerXml.Trim())))
						{
							versionDescriptionLocal.Description = string.Format("{0}\r\n{1}\r\n\r\n{2}", versionFromFile.ToString(), descriptionNode.InnerXml.Trim(),
								versionDescriptionLocal.Description);
						}

						// ShowForAll becomes true only when the showforall text is true in any
						// letter case.
						if (strName.StartsWith("Platform"))
						{
							versionDescriptionLocal.ShowForAll = false;
							XmlNode showForAll = xmlDoc.SelectSingleNode("update/showforall");
							if (showForAll != null)
							{
								versionDescriptionLocal.ShowForAll = string.Equals(showForAll.InnerText, "true",
									StringComparison.InvariantCultureIgnoreCase);
							}
						}

						result = versionDescriptionLocal;
					}
				}
				catch (Exception ex)
				{
					Log.Write(ex);
					exception = ex;
				}
			}

			// The result is returned only if a version beat versionCurrent and the final entry did
			// not fail.
			result.Description = result.Description.Trim();
			if (result.Version > versionCurrent && exception == null)
			{
				return result;
			}

			return null;
		}

		/// <summary>
		/// Per-machine rollout gate: 0 never passes and 100 or more always passes. Otherwise the
		/// XOR of the machine-prefix checksum and the seed checksum is compared with percents ×
		/// 2.56, which maps 100 onto 256; 25 gives a threshold of 64.
		/// </summary>
		private static bool CheckUpdateAvailableByPercent(float percents, string seed)
		{
			if (percents == 0)
			{
				return false;
			}

			if (percents >= 100)
			{
				return true;
			}

			var winPrefixCRC = CRC8.GetCRC(WinMachineHardwareId.WinPrefixValue());
			var fileVersionAndUrlCrc = CRC8.GetCRC(seed);

			//значение shiftedCrc будет выглядеть случайным, но
			//локальный компьютер всегда будет иметь одинаковое значение
			var shiftedCRC = winPrefixCRC ^ fileVersionAndUrlCrc;
			if (shiftedCRC < (percents * 2.56f))
				return true;

			return false;
		}

		/// <summary>
		/// Empty tags on either side accept the entry. Otherwise every requested tag must appear
		/// exactly, case-sensitive, among the remote tags: remote a;b accepts a and a;b but rejects
		/// a;c.
		/// </summary>
		private static bool checkTags(string updateTagsRemote, string updateTags)
		{
			if (string.IsNullOrEmpty(updateTagsRemote) || string.IsNullOrEmpty(updateTags))
			{
				return true;
			}

			string[] remoteTags = updateTagsRemote.Split(';');

			return updateTags.Split(';').Aggregate(true,
				(current, tag) =>
					//возвращаем только тот updateDescription, теги которого совпадают с тегами переданными в запрос 
					current && remoteTags.Any(x => x == tag));
		}
	}

	/// <summary>
	/// WebClient whose requests use Timeout (milliseconds, default 30000) as both Timeout and
	/// ReadWriteTimeout. Each request is forced to GET and installs the certificate callback before
	/// it is sent.
	/// </summary>
	public class WebClientTimeout : WebClient
	{
		public int Timeout = 30000;

		protected override WebRequest GetWebRequest(Uri address)
		{
			HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
			request.Method = "GET";
			request.ReadWriteTimeout = Timeout;
			request.Timeout = Timeout;

			DefaultCertificatePolicy.SetServicePointManagerCertificateValidation();

			return request;
		}
	}
}
