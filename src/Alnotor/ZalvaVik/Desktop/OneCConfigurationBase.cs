/*
 * Reads the database entries listed in ibases.v8i files under the user's roaming application data
 * folder, and also defines Base, a plain holder of settings. GetInstalledBases reads up to two
 * such files through GetBasesList, which walks the INI-like text line by line and creates one
 * OneCBase for each Connect= line. Each OneCBase keeps the raw connection text in Path. IsServer,
 * IsWeb, DbPrefix, ConnectionString, Equals and GetHashCode are all derived from Path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Alnotor.ZalvaVik.Desktop
{
	class Base
	{
		public string Alias { get; set; }
		public string NameTemplate { get; set; }
		public Version ConfMinVersion { get; set; }
		public Version ConfMaxVersion { get; set; }

		public string FolderName { get; set; }

		public string Server { get; set; }
		public string Database { get; set; }

		public string HandlingName { get; set; }
		public string Version { get; set; }
		public string Description { get; set; }
		public Version MinVersion { get; set; }
		public Version MaxVersion { get; set; }
		public List<Base> Alternatives { get { return alternatives; } }

		/// <summary>
		/// Created once for each instance and exposed without a setter, so callers add alternatives
		/// to this list directly.
		/// </summary>
		List<Base> alternatives = new List<Base>();

		/// <summary>
		/// Автоматически окрывать базу, если нет альтернативы
		/// </summary>
		public bool AutoBase { get; set; }
		/// <summary>
		/// Отображать версию конфигурации относительно варианта использования
		/// </summary>
		public bool ShowVersionAsString { get; set; }

		/// <summary>
		/// Создает копию элемента
		/// </summary>
		/// <returns></returns>
		public Base Copy()
		{
			// The copy is shallow. Version objects are shared with the original, and Alternatives
			// is not carried over, so the copy starts with an empty list.
			return new Base()
			{
				Alias = Alias,
				Description = Description,
				NameTemplate = NameTemplate,
				ConfMinVersion = ConfMinVersion,
				ConfMaxVersion = ConfMaxVersion,
				FolderName = FolderName,
				Server = Server,
				Database = Database,
				HandlingName = HandlingName,
				MaxVersion = MaxVersion,
				MinVersion = MinVersion,
				Version = Version,
				ShowVersionAsString = ShowVersionAsString,
				AutoBase = AutoBase
			};
		}
	}

	public class OneCBase
	{
		public string Name { get; private set; }
		public string Path { get; private set; }

		/// <summary>
		/// Replacing Path changes IsServer, DbPrefix, ConnectionString and the hash code, so an
		/// instance that is already stored in a hashed collection should not be changed this way.
		/// </summary>
		internal void SetPath(string thePath)
		{
			Path = thePath;
		}

		public bool IsServer
		{
			get
			{
				if (Path == null) return false;
				if (!Path.StartsWith("srvr=", StringComparison.OrdinalIgnoreCase)) return false;
				return true;
			}
		}
		public bool IsWeb
		{
			get
			{
				if (Path == null) return false;
				if (!Path.StartsWith("ws=", StringComparison.OrdinalIgnoreCase)) return false;
				return true;
			}
		}

		/// <summary>
		/// The prefix comes from the form of Path: "/s" for srvr=, "/ws" for ws=, and "/f" for
		/// anything else, including a null Path.
		/// </summary>
		public string DbPrefix { get { return IsServer ? "/s" : (IsWeb ? "/ws": "/f"); } }
		/// <summary>
		/// Takes the first two double-quoted values. For Srvr="host";Ref="db"; the result is server
		/// "host" and dataBase "db". A path that does not start with srvr=, such as
		/// File="C:\base";, uses only its first quoted value, giving server "" and dataBase
		/// "C:\base". If any expected quote is missing, both outputs are empty.
		/// </summary>
		public static void GetServerAndDataBase(string path, out string server, out string dataBase)
		{
			if (string.IsNullOrEmpty(path))
			{
				server = "";
				dataBase = "";
				return;
			}
				
			int start = path.IndexOf('"');
			int end = -1;
			if (start >= 0)
			{
				start++;
				end = path.IndexOf('"', start);
				if (end >= 0)
				{
					//если файловая, то извлекаем путь и вываливаемся
					if (!path.StartsWith("srvr=", StringComparison.OrdinalIgnoreCase))
					{
						server = "";
						dataBase = path.Substring(start, end - start);
						return;
					}
					
					//да, это сервер
					string serv = path.Substring(start, end - start);
					// Moves past the closing quote of the server value, so the next search finds
					// the opening quote of the database value.
					end++;
					start = path.IndexOf('"', end);
					if (start >= 0)
					{
						start++;
						end = path.IndexOf('"', start);
						if (end >= 0)
						{
							string db = path.Substring(start, end - start);

							server = serv;
							dataBase = db;
							return;
						}
					}
				}
			}
			server = "";
			dataBase = "";
		}
		/// <summary>
		/// A non-server base returns only the first quoted value. A server base returns
		/// "server\database", for example "host\db", or "" when either part is missing.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string server = "";
				string db = "";
				GetServerAndDataBase(Path, out server, out db);
				if (!IsServer) return db;

				if (!string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(db))
				{
					return server + "\\" + db;
				}

				return "";
			}
		}

		public string OneCVersion { get; set; }

		public OneCBase(string strName, string strPath)
		{
		  Name = strName;
		  Path = strPath;
		}

		public override string ToString()
		{
		  return Name;
		}

		/// <summary>
		/// Only Path is compared, with an ordinal, case-sensitive ==. Two entries with different
		/// names but the same Path are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
		  if (!(obj is OneCBase)) return false;
		  if (this.Path == (obj as OneCBase).Path) return true;
		  return false;
		}

		public override int GetHashCode()
		{
		  return this.Path.GetHashCode();
		}

		/// <summary>
		/// Entries from the first file come first; the first file is skipped when with81 is false.
		/// Entries from the second file are appended after them. Each part is sorted on its own,
		/// and duplicates across the two files are kept. A read error in either file is swallowed,
		/// so that file contributes nothing.
		/// </summary>
		public static List<OneCBase> GetInstalledBases(bool with81 = true)
		{
			string appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string fileName = System.IO.Path.Combine(appdata, @"1C\1Cv81\ibases.v8i");

			List<OneCBase> bases = null;
			if (with81 && File.Exists(fileName))
			{
				try
				{
					bases = GetBasesList(fileName, "8.1");
				}
				catch { }
			}

			//check others
			if (bases == null)
				bases = new List<OneCBase>();

			fileName = System.IO.Path.Combine(appdata, @"1C\1CEStart\ibases.v8i");
			if (File.Exists(fileName))
			{
				try
				{
					var exBases = GetBasesList(fileName, "8.2/8.3/8.5");
					bases.AddRange(exBases);
				}
				catch { }
			}
			
			return bases;
		}

		private static List<OneCBase> GetBasesList(string strBasesFile, string defOneC)
		{
			List<OneCBase> list = new List<OneCBase>();
			using (TextReader reader = File.OpenText(strBasesFile))
			{
				string strLine = null;
				string dirName = null;
				OneCBase curInfo=null;
				string oneCVersion = defOneC;

				// State carried from line to line: dirName is the last [section] name, oneCVersion
				// is the version in effect for that section, and curInfo is the entry created by
				// that section's Connect= line.
				while ((strLine = reader.ReadLine()) != null)
				{
					if (strLine.StartsWith("["))
					{
						int nStart = 1;
						int nEnd = strLine.IndexOf(']', nStart);
						if (nEnd > 0)
						{
							dirName = strLine.Substring(nStart, nEnd - nStart);
						}
						// A new section resets the version to defOneC, so a version line from the
						// previous section does not carry over into this one.
						curInfo = null;
						oneCVersion = defOneC;
					}
					else if (strLine.Contains("Version="))
					{
						string ver;
						// DefaultVersion= is handled the same way as Version=. A version line
						// after Connect= updates that entry, while one before it is stored and
						// applied when Connect= is reached. Empty values are ignored.
						if (strLine.StartsWith("DefaultVersion="))
							ver = strLine.Substring("DefaultVersion=".Length).Trim();
						else
							ver = strLine.Substring("Version=".Length).Trim();

						if (!String.IsNullOrEmpty(ver))
						{
							oneCVersion = ver;
							if (curInfo != null)
								curInfo.OneCVersion = oneCVersion;
						}
					}
					else if (strLine.StartsWith("Connect="))
					{
						// Name is the section header text and Path is everything after "Connect=".
						// If no header came before this line, Name is null.
						curInfo = new OneCBase(dirName, strLine.Substring("Connect=".Length))
						{
							OneCVersion = oneCVersion
						};
						list.Add(curInfo);
					}
				}
			}

			// The list is ordered by Name through ToString, using culture-sensitive comparison.
			list.Sort((x, y) => string.Compare(x.ToString(), y.ToString()));
			return list;
		}
	}
}
