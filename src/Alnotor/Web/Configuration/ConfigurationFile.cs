/*
 * Loads the key/value pairs of every configuration/appSettings/add element of an XML .config file
 * into AppSettings; a missing file leaves the dictionary empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Alnotor.Web.Configuration
{
	/// <summary>
	/// Настройки appSettings из .config файла
	/// </summary>
	public class ConfigurationFile
	{
		public Dictionary<string, string> AppSettings { get; private set; }

		public ConfigurationFile(string fileName)
		{
			AppSettings = new Dictionary<string, string>();
			if (!File.Exists(fileName))
				return;

			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			foreach (XmlElement add in doc.SelectNodes("configuration/appSettings/add"))
			{
				// A repeated key keeps its last value, and an absent attribute is read as an empty
				// string.
				AppSettings[add.GetAttribute("key")] = add.GetAttribute("value");
			}
		}
	}
}
