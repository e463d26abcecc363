/*
 * Builds a list of configuration descriptions from an XML document whose root element is Configs.
 * The document is read from disk when the file exists; otherwise it comes from a resource embedded
 * in the assembly, preferring a copy localized for the current UI culture. Each child element
 * becomes one OneCConfigurationElement, with its attributes mapped to properties and its Support
 * children turned into SupportedTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alnotor.ZalvaVik.Desktop
{
	/// <summary>
	///Описывает конфигурацию, задаваемую как элемент XML файла
	/// </summary>
    public class OneCConfigurationElement
    {
        private const string configName = "1CConfigs.xml";

        /// <summary>
        /// These values are what an element keeps when the XML leaves out the matching attribute:
        /// an empty SupportTypes list, BatchSupport true and NeedCallOneCWizard true.
        /// </summary>
        public OneCConfigurationElement()
        {
            this.SupportTypes = new List<SupportedTypes>();
            BatchSupport = true;
            NeedCallOneCWizard = true;
        }


		/// <summary>
		/// Идентификатор элемента в XML-файле
		/// </summary>
        public string ID { get; set; }
        
        public string Name { get; set; }
        
		
		//Атрибуты конфигурации 1С
        public string OneCConfigName { get; set; }
        
		/// <summary>
		/// Ограничение на версии конфигурации 1С, с которыми работает наше решение
		/// </summary>
        public string OneCConfigVersion { get; set; }
        
        public string MainFilePath { get; set; }


        public string GroupName { get; set; }
        public string GroupDescr { get; set; }
        public string SettingsFile { get; set; }
        public bool OnlineSupport { get; set; }
        public bool BatchSupport { get; set; }
        public bool NeedCallOneCWizard { get; set; }

        public List<SupportedTypes> SupportTypes { get; set; }


		/// <summary>
		/// Uses the default file name held in configName.
		/// </summary>
		public static List<OneCConfigurationElement> GetAvaliableList(string folder)
		{
			return GetAvaliableList(folder, configName);
		}

		/// <summary>
		/// Nothing here catches exceptions, so XML parse errors and I/O errors reach the caller.
		/// </summary>
		public static List<OneCConfigurationElement> GetAvaliableList(string fileFolder, string fileName)
		{
			List<OneCConfigurationElement> list = new List<OneCConfigurationElement>();

			using (var stream = GetFileStream(fileFolder,fileName))
			{
				var doc = new System.Xml.XmlDocument();
				doc.Load(stream);

				var xmlconfs = doc["Configs"];
				foreach (System.Xml.XmlNode node in xmlconfs.ChildNodes)
				{
					// Comment nodes are skipped, and every other child node is treated as a
					// configuration entry.
					if (node.NodeType != System.Xml.XmlNodeType.Comment)
					{
						OneCConfigurationElement element = new OneCConfigurationElement();
						var attr = node.Attributes["name"];

						// An element without a non-empty name and a non-empty id is dropped
						// entirely. All other attributes are optional.
						if (attr != null && !String.IsNullOrEmpty(attr.Value))
						{
							element.Name = attr.Value;
							attr = node.Attributes["id"];

							if (attr != null && !String.IsNullOrEmpty(attr.Value))
							{
								element.ID = attr.Value;
								attr = node.Attributes["MainFilePath"];
								if (attr != null && !string.IsNullOrEmpty(attr.Value))
								{
									element.MainFilePath = attr.Value;
								}
								attr = node.Attributes["groupname"];
								if (attr != null && !string.IsNullOrEmpty(attr.Value))
								{
									element.GroupName = attr.Value;
								}
								attr = node.Attributes["groupdescr"];
								if (attr != null && !string.IsNullOrEmpty(attr.Value))
								{
									element.GroupDescr = attr.Value;
								}
								attr = node.Attributes["OneCConfigName"];
								if (attr != null && !string.IsNullOrEmpty(attr.Value))
								{
									element.OneCConfigName = attr.Value;
								}

								attr = node.Attributes["OneCConfigVersion"];
								if (attr != null && !string.IsNullOrEmpty(attr.Value))
								{
									element.OneCConfigVersion = attr.Value;
								}

                                attr = node.Attributes["SettingsFile"];
                                if (attr != null && !string.IsNullOrEmpty(attr.Value))
                                {
                                    element.SettingsFile = attr.Value;
                                }

                                // Only "true", in any letter case, gives true. Any other text, or
                                // no attribute, gives false.
                                attr = node.Attributes["OnlineSupport"];
                                if (attr != null && !string.IsNullOrEmpty(attr.Value))
                                {
                                    element.OnlineSupport = (String.Compare(attr.Value, "true", StringComparison.InvariantCultureIgnoreCase) == 0);
                                }
                                else
                                {
                                    element.OnlineSupport = false;
                                }

                                // This uses the opposite rule: only "false", in any letter case,
                                // gives false. Text such as "no" or "0" still means true, and a
                                // missing attribute also gives true.
                                attr = node.Attributes["BatchSupport"];
                                if (attr != null && !string.IsNullOrEmpty(attr.Value))
                                {
                                    element.BatchSupport = (String.Compare(attr.Value, "false", StringComparison.InvariantCultureIgnoreCase) != 0);
                                }
                                else
                                {
                                    element.BatchSupport = true;
                                }

                                // Same rule as BatchSupport, except that a missing attribute
                                // leaves the constructor default, which is also true.
                                attr = node.Attributes["NeedCallOneCWizard"];
                                if (attr != null && !string.IsNullOrEmpty(attr.Value))
                                {
                                    element.NeedCallOneCWizard = (String.Compare(attr.Value, "false", StringComparison.InvariantCultureIgnoreCase) != 0);
                                }


								// Only child elements named exactly "Support" are used. The
								// element's text becomes Name, and its optional attributes fill
								// the other properties.
								foreach (System.Xml.XmlNode supports in node.ChildNodes)
								{
									if (supports != null && supports.Name == "Support")
									{
										SupportedTypes typeinf = new SupportedTypes() { Name = supports.InnerText };

										attr = supports.Attributes["TemplateName"];
										if (attr != null && !string.IsNullOrEmpty(attr.Value))
										{
											typeinf.TemplateName = attr.Value;
										}
										attr = supports.Attributes["DisplayedText"];
										if (attr != null && !string.IsNullOrEmpty(attr.Value))
										{
											typeinf.DisplayedText = attr.Value;
										}
										attr = supports.Attributes["Description"];
										if (attr != null && !string.IsNullOrEmpty(attr.Value))
										{
											typeinf.Description = attr.Value;
										}

										// Boolean.TryParse accepts "true" or "false" in any letter
										// case. Text it cannot parse gives false, and a missing
										// attribute leaves the default, false.
										attr = supports.Attributes["OnlineCallsSupported"];
										if (attr != null && !string.IsNullOrEmpty(attr.Value))
										{
											bool val;
											if(Boolean.TryParse(attr.Value, out val))
												typeinf.OnlineCallsSupported = val;
											else
												typeinf.OnlineCallsSupported = false;
										}

										element.SupportTypes.Add(typeinf);
									}
								}
								list.Add(element);
							}
						}
					}
				}
			}
        
			return list;
		}

		/// <summary>
		/// Lookup order is a file at fileFolder\fileName, opened read-only and shared for reading;
		/// then the first manifest resource whose name contains fileName, a substring match where
		/// the first hit wins; then null when neither exists. The caller disposes the stream.
		/// </summary>
		private static System.IO.Stream GetFileStream(string fileFolder,string fileName)
		{
			string path = System.IO.Path.Combine(fileFolder, fileName);
			if (System.IO.File.Exists(path))
				return System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

			var assembly = typeof(OneCConfigurationElement).Assembly;
			var resname = assembly.GetManifestResourceNames().FirstOrDefault(x => x.Contains(fileName));
			if (string.IsNullOrEmpty(resname))
				return null;
			// If the localized lookup fails, the failure is logged as a warning and the plain
			// resource from this assembly is returned.
			try
			{
				return GetManifestResourceStreamLocalized(resname);
			}
			catch (Exception exc)
			{
				Alnotor.Log.Write("Get localized resources failed", exc, Alnotor.Log.LogType.Warning);
            }
			return assembly.GetManifestResourceStream(resname);
		}

		/// <summary>
		/// Tries the satellite assembly for the exact UI culture, then the two-letter neutral
		/// culture, then the main assembly. For example, with ru-RU it tries the ru-RU satellite,
		/// then the ru satellite. Any exception in the first two steps is swallowed and the main
		/// assembly is used.
		/// </summary>
		private static System.IO.Stream GetManifestResourceStreamLocalized(string resourceFileName)
		{
			var assembly = System.Reflection.Assembly.GetExecutingAssembly();
			if (assembly == null) return null;
			try
			{
				var currentThread = System.Threading.Thread.CurrentThread;
				var res = GetManifestResourceStreamLocalized(resourceFileName, currentThread.CurrentUICulture);
				if (res != null) return res;
				// This step is reached only when the first lookup returned null. That happens when
				// no satellite could be loaded for the exact culture. If that satellite loads but
				// lacks the resource, the main assembly's stream has already been returned.
				var neutralCulture = new System.Globalization.CultureInfo(currentThread.CurrentUICulture.TwoLetterISOLanguageName);
				res = GetManifestResourceStreamLocalized(resourceFileName, neutralCulture);
				if (res != null) return res;
			}
			catch
			{
			}
			return assembly.GetManifestResourceStream(resourceFileName);
		}

		/// <summary>
		/// Falls back to the main assembly when the satellite does not contain the resource. Any
		/// exception, including a missing satellite assembly, gives null, which lets the caller try
		/// another culture.
		/// </summary>
		private static System.IO.Stream GetManifestResourceStreamLocalized(string resourceFileName, System.Globalization.CultureInfo cultureInfo)
		{
			var assembly = System.Reflection.Assembly.GetExecutingAssembly();
			if (assembly is null) return null;

			try
			{
				var satelliteAssembly = assembly.GetSatelliteAssembly(cultureInfo);
				if (satelliteAssembly != null)
				{
					var stream = satelliteAssembly.GetManifestResourceStream(resourceFileName);
					if (stream != null) return stream;
				}
				return assembly.GetManifestResourceStream(resourceFileName);
			}
			catch
			{
			}
			return null;
		}



    }

    /// <summary>
    /// Describes one Support entry of a configuration. Name comes from the element text and the
    /// other values come from its attributes.
    /// </summary>
    public class SupportedTypes
    {
        public string Name { get; set; }
        public string DisplayedText { get; set; }
        public string Description { get; set; }
        public string TemplateName { get; set; }
        public bool OnlineCallsSupported { get; set; }
    }
}
