/*
 * Holds which request and response data to log in debug mode, and converts it to and from flat app
 * settings keyed "LoggerDebugSettings.<Property>". Loading starts from the constructor defaults
 * and overrides only the values that parse. Both filter lists are always replaced, and they end up
 * empty when their key is missing. Each filter list is stored as one HTML-encoded string of
 * "Type:regex" items, each ending in "|=|".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;

namespace Alnotor
{
    public class LoggerDebugSettings : ILoggerDebugSettings
    {
        public enum DebugType { DEBUG, MIN, WITHOUT_EXCHANGE, CUSTOM }

        /// <summary>
        /// The defaults match the temporary debug settings Log builds: DEBUG type with every header
        /// and body logged except the response body stream.
        /// </summary>
        public LoggerDebugSettings()
        {
            FilterInclude = new List<LoggerFilterSettings>();
            FilterExclude = new List<LoggerFilterSettings>();

            LoggerDebugType = DebugType.DEBUG;

            LogRequestHeader = true;
            LogRequestBody = true;
            LogResponseHeader = true;
            LogResponseBody = true;
            LogResponseBodyStream = false;
        }

        public DebugType LoggerDebugType { get; set; }

        public bool LogRequestHeader { get; set; }

        public bool LogRequestBody { get; set; }

        public bool LogResponseHeader { get; set; }

        public bool LogResponseBody { get; set; }

        public bool LogResponseBodyStream { get; set; }

        public List<LoggerFilterSettings> FilterInclude { get; set; }

        public List<LoggerFilterSettings> FilterExclude { get; set; }

        public static void SaveToAppSettings(LoggerDebugSettings settings, Hashtable appSettings)
        {
            SaveProperties(settings, (key, value) =>
            {
                appSettings[key] = value;
            });
        }

        /// <summary>
        /// A missing key yields null from NameValueCollection, which the parsers treat as not set.
        /// </summary>
        public static LoggerDebugSettings LoadFromAppSettings(NameValueCollection appSettings)
        {
            LoggerDebugSettings settings = new LoggerDebugSettings();
            FillProperties(settings, key => appSettings[key]);
            return settings;
        }

        public static LoggerDebugSettings LoadFromAppSettings(Hashtable appSettings)
        {
            LoggerDebugSettings settings = new LoggerDebugSettings();
            // A missing key becomes an empty string, which the parsers also treat as not set.
            FillProperties(settings, key => appSettings[key]?.ToString() ?? "");
            return settings;
        }

        private static void FillProperties(LoggerDebugSettings settings, Func<string, string> getValue)
        {

            string debugType = getValue("LoggerDebugSettings.LoggerDebugType");
            bool bval;
            DebugType type;
            if (!string.IsNullOrEmpty(debugType) && TryParseEnum(debugType, out type))
                settings.LoggerDebugType = type;

            if (TryGetBool(getValue("LoggerDebugSettings.LogRequestHeader"), out bval))
                settings.LogRequestHeader = bval;
            if (TryGetBool(getValue("LoggerDebugSettings.LogRequestBody"), out bval))
                settings.LogRequestBody = bval;
            if (TryGetBool(getValue("LoggerDebugSettings.LogResponseHeader"), out bval))
                settings.LogResponseHeader = bval;
            if (TryGetBool(getValue("LoggerDebugSettings.LogResponseBody"), out bval))
                settings.LogResponseBody = bval;
            if (TryGetBool(getValue("LoggerDebugSettings.LogResponseBodyStream"), out bval))
                settings.LogResponseBodyStream = bval;

            // Unlike the flags, the lists are always reassigned, so a missing key clears any
            // filters.
            settings.FilterInclude = StringToList(getValue("LoggerDebugSettings.FilterInclude"));
            settings.FilterExclude = StringToList(getValue("LoggerDebugSettings.FilterExclude"));

        }

        /// <summary>
        /// Parsing ignores case, so "min" gives MIN; on failure result stays DEBUG and false is
        /// returned. Enum.Parse also accepts numeric strings.
        /// </summary>
        public static bool TryParseEnum(string value, out DebugType result)
        {
            result = DebugType.DEBUG;
            try
            {
                result = (DebugType)Enum.Parse(typeof(DebugType), value, true);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts only "true" or "false" in any case; anything else, including null, leaves the
        /// property unchanged.
        /// </summary>
        private static bool TryGetBool(string value, out bool val)
        {
            val = false;
            return !string.IsNullOrEmpty(value) && bool.TryParse(value, out val);
        }

        private static void SaveProperties(LoggerDebugSettings settings, Action<string, string> saveValue)
        {
            saveValue("LoggerDebugSettings.LoggerDebugType", settings.LoggerDebugType.ToString());

            saveValue("LoggerDebugSettings.LogRequestHeader", settings.LogRequestHeader.ToString());
            saveValue("LoggerDebugSettings.LogRequestBody", settings.LogRequestBody.ToString());
            saveValue("LoggerDebugSettings.LogResponseHeader", settings.LogResponseHeader.ToString());
            saveValue("LoggerDebugSettings.LogResponseBody", settings.LogResponseBody.ToString());
            saveValue("LoggerDebugSettings.LogResponseBodyStream", settings.LogResponseBodyStream.ToString());

            saveValue("LoggerDebugSettings.FilterInclude", ListToString(settings.FilterInclude));
            saveValue("LoggerDebugSettings.FilterExclude", ListToString(settings.FilterExclude));
        }

        /// <summary>
        /// For example an IP filter "^10\." and a FUNCTION filter "Get.*" give
        /// "IP:^10\.|=|FUNCTION:Get.*|=|" before HTML encoding; a null list gives an empty string.
        /// </summary>
        private static string ListToString(List<LoggerFilterSettings> list)
        {
            string strList = "";
            if (list != null)
            {
                foreach (var filter in list)
                {
                    strList += filter.FilterType.ToString() + ":" + filter.RegEx + "|=|";
                }
            }
            return HttpUtility.HtmlEncode(strList);
        }

        private static List<LoggerFilterSettings> StringToList(String value)
        {
            List<LoggerFilterSettings> list = new List<LoggerFilterSettings>();
            if (!string.IsNullOrEmpty(value))
            {
                // Decoding comes first so that the separator matches. The empty piece after the
                // final "|=|" has no colon and is skipped.
                string[] strLines = HttpUtility.HtmlDecode(value).Split(new string[] { "|=|" }, StringSplitOptions.None);

                if (strLines != null)
                {
                    foreach (string item in strLines)
                    {
                        string strType = string.Empty;
                        string strRegEx = string.Empty;
                        // Splits at the first colon, so patterns may themselves contain colons.
                        // Items whose colon is missing or comes first are dropped, and any type
                        // other than "IP" becomes FUNCTION.
                        int index = item.IndexOf(':');
                        if (index > 0)
                        {
                            strType = item.Substring(0, index);
                            strRegEx = item.Length > index + 1 ?
                                item.Substring(index + 1)
                                : string.Empty;
                            list.Add(new LoggerFilterSettings()
                            {
                                
                                FilterType = strType == "IP" ? LoggerFilterType.IP : LoggerFilterType.FUNCTION,
                                RegEx = strRegEx
                            });
                        }
                    }
                }
            }

            return list;
        }
    }
}
