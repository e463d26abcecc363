/*
 * Static logging front end for the process. Initialize sets the level, the base log path and the
 * message flag. Each Write call is filtered by level through LevelLogHelper.Ignore, gains core
 * info and a one-line exception chain, raises WriteLogEvent with a timestamped rendering, and is
 * then handed to Provider, which defaults to FileLogger. FileLogger renders the type header and
 * the exception tree, prefixes a timestamp, and appends under a lock to the current dated,
 * size-capped file and to the optional second file. ProcessMessage takes a separate path to a
 * messages file and runs only while message writing is on. All state is static and shared
 * process-wide, and Write discards entries until Initialize has run.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Reflection;
using System.Diagnostics;

namespace Alnotor
{
    /// <summary>
    /// Maps level names to LevelLog values and decides which entry types a level suppresses.
    /// </summary>
    public class LevelLogHelper
    {
        public const String KEY_NAME_LOGLEVEL = "logLevel";

        public const LevelLog LEVEL_LOG_DEFAULT = LevelLog.All;

        private static System.Collections.Generic.Dictionary<String, LevelLog> _levelLogNames;

        private static string GetCommonLogLevelSettingsFileName()
        {
            return System.IO.Path.Combine(Alnotor.Infrastructure.FolderInfo.GetPlatformInfrastructureDir(), "common.config");
        }

        /// <summary>
        /// Reads the LogLevel app setting from common.config in the platform infrastructure
        /// directory. Returns an empty string when the file or key is missing or when reading
        /// throws, and TryParseLevelLog rejects that empty string.
        /// </summary>
        public static string GetCommonLogLevel()
        {
            try
            {
                string fileName = GetCommonLogLevelSettingsFileName();
                if (!System.IO.File.Exists(fileName))
                    return "";
                var map = new System.Configuration.ExeConfigurationFileMap() { ExeConfigFilename = fileName };
                var config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None);
                if (config.AppSettings.Settings["LogLevel"] == null)
                    return "";
                return config.AppSettings.Settings["LogLevel"].Value;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Matching ignores case: the first call caches every LevelLog name in lowercase, so
        /// "error", "ERROR" and "Error" all give LevelLog.Error. On null, empty or unknown input it
        /// returns false and leaves levelLog at ErrorWarning.
        /// </summary>
        public static bool TryParseLevelLog(String value, out LevelLog levelLog)
        {
            levelLog = LevelLog.ErrorWarning;
            if (String.IsNullOrEmpty(value)) return false;

            if (_levelLogNames == null)
            {
                String[] values = Enum.GetNames(typeof(LevelLog));
                _levelLogNames = new System.Collections.Generic.Dictionary<String, LevelLog>();
                for (int i = 0; i < values.Length; i++)
                {
                    String levelName = values[i];
                    LevelLog levelLogEnum = (LevelLog)Enum.Parse(typeof(LevelLog), levelName);
                    _levelLogNames[levelName.ToLower()] = levelLogEnum;
                }
            }
            String lowerValue = value.ToLower();
            if (_levelLogNames.ContainsKey(lowerValue))
            {
                levelLog = _levelLogNames[lowerValue];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when an entry of the given type must be dropped. Fatal and Error keep only
        /// Error entries, ErrorWarning keeps Error and Warning, All drops only Debug, and any other
        /// level keeps everything; for example Ignore(ErrorWarning, Information) is true.
        /// </summary>
        public static Boolean Ignore(LevelLog level, Log.LogType type)
        {
            switch (level)
            {
                case LevelLog.Fatal:
                case LevelLog.Error:
                    return (type != Log.LogType.Error);

                case LevelLog.ErrorWarning:
                    return (((type != Log.LogType.Error) && (type != Log.LogType.Warning)));

                case LevelLog.All:
                    return (type == Log.LogType.Debug);

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Логирует ошибки и сообщения в файл.
    /// </summary>
    [ComVisible(false)]
    public class Log
    {
        #region Fields
        /// <summary>
        /// Set by Initialize. Until then Write discards every entry, and later Initialize calls do
        /// nothing unless reinitialize is true.
        /// </summary>
        private static bool isInitialized = false;

        /// <summary>
        /// Путь где хранится файл.
        /// </summary>
        private static String filePath;

        /// <summary>
        ///Второй файл логирования. 
        /// </summary>
        private static String secondFilePath = string.Empty;

        /// <summary>
        /// Nothing assigns it, so it stays true and Write appends core info whenever
        /// AdvancedInfoLogProvider.Instance is set.
        /// </summary>
        private static bool _outputCurrentCoreInfo = true;

        /// <summary>
        /// Последний произошедшая ошибка.
        /// </summary>
        private static String lastError = string.Empty;


        /// <summary>
        /// Base path for ProcessMessage output; GetCurrentLogFileName derives the actual file from
        /// it, and an empty value stops message writing.
        /// </summary>
        private static String messagesFilePath = string.Empty;
        /// <summary>
        /// Turned on by Initialize or SetTempDebug; Initialize never turns it back off.
        /// </summary>
        private static bool writeMessages = false;

        /// <summary>
        /// Уровень логирования
        /// </summary>
        private static LevelLog _levelLog;
        public static LevelLog LevelLog
        {
            get { return _levelLog; }
        }

        public static bool IsInitialized
        {
            get { return isInitialized; }
        }

        // Property

        public static bool OutputCurrentCoreInfo
        {
            get { return _outputCurrentCoreInfo; }
        }

        /// <summary>
        /// Recomputed on every read, so each access checks the file system for today's file that is
        /// still under FILE_SIZE_BYTE_MAX.
        /// </summary>
        public static string FilePath
        {
            get { return GetCurrentLogFileName(filePath); }
        }

        /// <summary>
        /// An empty value stops FileLogger from writing the second copy.
        /// </summary>
        public static string SecondFilePath
        {
            get { return GetCurrentLogFileName(secondFilePath); }
            set { secondFilePath = value; }
        }

        /// <summary>
        /// Size threshold in bytes. A dated file at or above it is skipped and the counter suffix
        /// moves on; the check happens before a write, so a file can end slightly larger.
        /// </summary>
        public const int FILE_SIZE_BYTE_MAX = 5000000;

        /// <summary>
        /// Флаг полного логирования действий
        /// </summary>
        public static bool Debug
        {
            // True in temporary debug or at level All. At All, Write still drops Debug-type
            // entries, which pass only while tempDebug is set.
            get { return tempDebug || _levelLog == LevelLog.All; }
            // Assigning false selects Fatal, so only Error entries are written after that.
            set
            {
                if (value)
                    _levelLog = LevelLog.All;
                else
                    _levelLog = LevelLog.Fatal;
            }
        }

        /// <summary>
        /// While true, Write skips level filtering and LoggerSettings returns the full debug
        /// settings.
        /// </summary>
        internal static bool tempDebug = false;
        /// <summary>
        /// Forces message writing on and saves the previous flag. Pair each call with
        /// ResetTempDebug, which restores the flag saved here.
        /// </summary>
        public static void SetTempDebug()
        {
            tempDebug = true;
            oldWriteMessages = writeMessages;
            writeMessages = true;
        }
        public static void ResetTempDebug()
        {
            tempDebug = false;
            writeMessages = oldWriteMessages;
        }

        private static bool oldWriteMessages = false;

        /// <summary>
        /// Err, Warn and Info share values with Error, Warning and Information, so switches and
        /// comparisons treat them identically.
        /// </summary>
        public enum LogType
        {
            Error = 0,
            Warning = 1,
            Information = 2,
            Debug = 3,
            Err = 0,
            Warn = 1,
            Info = 2
        }
        

        /// <summary>
        /// Последний произошедшая ошибка.
        /// </summary>
        [Obsolete]
        public static String LastError
        {
            get { return lastError; }
        }

        public static string MessagesPath
        {
            get { return GetCurrentLogFileName(messagesFilePath); }
            set { messagesFilePath = value; }
        }

        public static bool WriteMessages
        {
            get
            {
                return writeMessages;
            }
        }

        private static ILoggerSettings loggerSettings;
        private static ILoggerSettings tempDebugLoggerSettings;

        /// <summary>
        /// During temporary debug this returns the lazily built full debug settings instead of the
        /// ones passed to Initialize.
        /// </summary>
        public static ILoggerSettings LoggerSettings
        {
            get
            {
                if (tempDebug)
                    return GetTempDebugLoggerSettings();
                return loggerSettings;
            }
        }

        static object tempLoggerSettingsLock = new object();
        /// <summary>
        /// Double-checked locking builds the instance once, even when several threads enter
        /// temporary debug together.
        /// </summary>
        private static ILoggerSettings GetTempDebugLoggerSettings()
        {
            if (tempDebugLoggerSettings == null)
            {
                lock (tempLoggerSettingsLock)
                {
                    if (tempDebugLoggerSettings == null)
                    {
                        tempDebugLoggerSettings = new LoggerSettings()
                        {
                            DebugSettings = new LoggerDebugSettings()
                            {
                                LoggerDebugType = LoggerDebugSettings.DebugType.DEBUG,
                                LogRequestBody = true,
                                LogRequestHeader = true,
                                LogResponseBody = true,
                                LogResponseBodyStream = false,
                                LogResponseHeader = true
                            }
                        };
                    }
                }
            }
            return tempDebugLoggerSettings;
        }
        #endregion

        #region Static methods

        private static ILogProvider s_provider = null;
        private static ILogProvider _defaultProvider = new FileLogger();
        /// <summary>
        /// Assigning null restores the default FileLogger. Every Write, ProcessMessage and Shutdown
        /// goes through this provider.
        /// </summary>
        public static ILogProvider Provider
        {
            get { return s_provider == null ? _defaultProvider : s_provider; }
            set { s_provider = value; }
        }
        /// <summary>
        /// Default initializer.
        /// </summary>
        /// <param name="filePath">File name for log or full path to it.</param>
        /// <param name="reinitialize">Initialize even if already Initialized</param>
        public static void Initialize(String filePath, bool reinitialize = false, string logLevel = "All", bool writeMessages = false, ILoggerSettings loggerSett = null)
        {
            // Does nothing when already initialized unless reinitialize is true.
            if (isInitialized && !reinitialize)
                return;

            // Only the first non-null settings object is kept; later calls cannot replace it.
            if (loggerSettings == null)
                loggerSettings = loggerSett;

            // Message writing can only be switched on here, never off.
            if (!Log.writeMessages)
                Log.writeMessages = writeMessages;

            // An unknown or empty logLevel leaves the level at ErrorWarning, the fallback that
            // TryParseLevelLog assigns.
            LevelLogHelper.TryParseLevelLog(logLevel, out _levelLog);

            String commonPath = String.Empty;

            // A relative name goes under CommonApplicationData\Alnotor\Logs, with .log added when
            // it has no extension. For example "service" becomes ...\Alnotor\Logs\service.log,
            // which FilePath then turns into service_<dd_MM_yyyy>_1.log. A rooted path is used as
            // given.
            if (!Path.IsPathRooted(filePath))
            {
                if (!Path.HasExtension(filePath))
                {
                    filePath += ".log";
                }

                commonPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Alnotor\Logs");
                Log.filePath = Path.Combine(commonPath, filePath);
            }
            else
                Log.filePath = filePath;

            isInitialized = true;
        }

        /// <summary>
        /// Writes the exception as an Error entry and then the current managed thread ID as a
        /// separate Information entry, so the level can keep the first and drop the second.
        /// </summary>
        public static void LockTimeout(string strText, Exception ex)
        {
            Write(strText, ex);
            string strThreadIds = "Current thread ID: " + Thread.CurrentThread.ManagedThreadId.ToString();
            Write(strThreadIds);
        }

        /// <summary>
        /// Проверяет объект на null , если такой имеется метод обработает ошибку.
        /// </summary>
        /// <param name="obj">Объект</param>
        public static bool WriteNullReference(String additionText, Object obj, String objName)
        {
            // Logs at Information level, so under Error or ErrorWarning only the return value
            // reports the null. For example ("Load:", null, "config") writes "Load: config ==
            // null!".
            if (obj == null)
            {
                additionText = String.Format("{0} {1} == null!", additionText, objName);
                Write(additionText);
                return true;
            }
            return false;
        }
        #endregion

        #region InternalStaticMethods

        /// <summary>
        /// Builds name_&lt;dd_MM_yyyy&gt;_N.ext in the same directory and returns the first N,
        /// counting from 1, whose file is missing or smaller than FILE_SIZE_BYTE_MAX. For example,
        /// with dir\app.log, if app_&lt;date&gt;_1.log has reached 5,000,000 bytes and _2 is
        /// absent, the result is app_&lt;date&gt;_2.log. An empty path gives an empty string.
        /// </summary>
        internal static string GetCurrentLogFileName(string path)
        {
            if (String.IsNullOrEmpty(path))
                return "";

            string fileDir = Path.GetDirectoryName(path);
            string filename = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            string dateTimeString = DateTime.Now.ToString("dd_MM_yyyy");
            string find = Path.Combine(fileDir, filename + "_" + dateTimeString);
            string res;
            FileInfo fileInfo;
            int counter = 1;
            while (true)
            {
                res = find + "_" + counter + extension;
                fileInfo = new FileInfo(res);
                if (!fileInfo.Exists || (fileInfo.Length < FILE_SIZE_BYTE_MAX))
                    break;

                counter++;
            }

            return res;
        }
        #endregion

        #region Write - members
        /// <summary>
        /// Plain text goes out at Information level; the overloads below all lead into
        /// Write(String, Exception, LogType).
        /// </summary>
        public static void Write(string text)
        {
            Log.Write(text, LogType.Information);
        }

        public static void Write(string text, LogType logType)
        {
            Log.Write(text, null, logType);
        }

        public static void Write(string text, Exception exp)
        {
            Log.Write(text, exp, LogType.Error);
        }

        /// <summary>
        /// Receives each entry that passed level filtering, already formatted with a timestamp.
        /// Exceptions thrown by handlers are swallowed, so they cannot stop the provider write.
        /// </summary>
        public static event Action<string> WriteLogEvent;

        public static void Write(String additionText, Exception exp, LogType logType)
        {
            // A "#Debug" prefix overrides the requested type, so such text is dropped unless
            // temporary debug is active.
            if (additionText != null && additionText.StartsWith("#Debug"))
                logType = LogType.Debug;

            // Filtering happens before the initialization check, and temporary debug skips it
            // entirely.
            if (!tempDebug && LevelLogHelper.Ignore(_levelLog, logType))
                return;
           
            if (!isInitialized) return;

            if (OutputCurrentCoreInfo && AdvancedInfoLogProvider.Instance != null)
            {
                string coreInfo = AdvancedInfoLogProvider.Instance.CurrentAdditionalInfo;
                if (!string.IsNullOrEmpty(coreInfo))
                {
                    additionText += "\r\nCore info:" + coreInfo + "\r\n";
                }
            }
            // The wrapper's extra text is appended to the entry and the wrapped exception is
            // logged in its place, so the wrapper itself never appears in the output.
            if (exp is AdvancedLogInfoException)
            {
                additionText += "\r\n" + (exp as AdvancedLogInfoException).AdditionalInfo + "\r\n";
                if (exp.InnerException != null)
                    exp = exp.InnerException;
            }

            if (WriteLogEvent != null)
            {
                try
                {
                    WriteLogEvent.Invoke(FileLogger.GetWritedString(additionText, exp, logType, forEvent: true));
                }
                catch { }
            }

            // After the event, the text gains the one-line message chain from
            // GetUIExceptionMessage, and the provider also renders the full exception detail, so
            // file entries carry both.
            additionText = AddExceptionMessages(additionText, exp);

            Provider.Write(additionText, exp, logType);
        }

        public static void Write(Exception exp)
        {
            Log.Write(String.Empty, exp, LogType.Error);
        }

        public static void Write(Exception exp, LogType logType)
        {
            Log.Write(String.Empty, exp, logType);
        }

        #endregion

        #region Messages
        public static void ProcessMessage(String message)
        {
            ProcessMessage(message, false);
        }

        public static void ProcessMessage(String message, bool stackTrace)
        {
            // Message lines ignore the log level and depend only on WriteMessages.
            if (!WriteMessages)
                return;

            Log.Provider.ProcessMessage(message, stackTrace);
        }
        #endregion

        #region Остановка лога
        /// <summary>
        /// Выключает логирование. Если насторено логирование в текстовый файл,
        /// то закрывает поток записи в файл.
        /// </summary>
        public static void Shutdown()
        {
            // The stopping line is written before the provider shuts down so that it still reaches
            // the file.
            Log.Write("Log stopping.");
            Log.Provider.Shutdown();
        }
        #endregion


        public static string GetUIExceptionMessage(Exception ex)
        {
            return GetUIExceptionMessage(ex, false);
        }

        /// <summary>
        /// Метод формирует подробную информацию об ошибке. Включает в себя последовательно, сообщения всех внутренних exception.
        /// </summary>
        /// <param name="ex">Сообщение об ошибке</param>
        /// <param name="onlyTopLevel">Возвращать только ошибку из самого верхнего уровня (у SQL SmartException выдает сообщение об ошибке условий очистки)</param>
        /// <returns>Подробная информация об ошибке</returns>
        public static string GetUIExceptionMessage(Exception ex, bool onlyTopLevel)
        {
            // Messages are collected from outer to inner and then reversed, so the innermost comes
            // first and onlyTopLevel returns the innermost message. For example an outer "Save
            // failed" wrapping "Disk full" gives "Disk full Save failed", or just "Disk full" with
            // onlyTopLevel. A null ex gives an empty string.
            System.Collections.Generic.List<String> messageList = new System.Collections.Generic.List<string>();
            Exception curEx = ex;
            while (curEx != null)
            {
                messageList.Add(curEx.Message);
                curEx = curEx.InnerException;
            }
            messageList.Reverse();
            //Cut Exception messages
            messageList = new System.Collections.Generic.List<string>(messageList.Select(ExtractErrorMessage));

            if (onlyTopLevel && messageList.Count > 0)
                return messageList[0];

            return string.Join(" ", messageList.ToArray());
        }

        /// <summary>
        /// When the message contains "System.Exception:" followed by text and a line break, only
        /// that text is kept; for example "Remote: System.Exception: Disk full\n at X" gives "Disk
        /// full". If no line break follows there is no match, and the whole message is returned.
        /// </summary>
        private static string ExtractErrorMessage(string fullMessage)
        {
            var match = System.Text.RegularExpressions.Regex.Match(fullMessage, @"System\.Exception:\s*(.+?)\n");
            if (!match.Success)
                return fullMessage;

            return match.Groups[1].Value;
        }

        /// <summary>
        /// Добавляет сообщения об ошибке
        /// </summary>
        /// <param name="additionText">К тексту</param>
        /// <param name="exp">Об ошибке</param>
        /// <returns>Сформированное сообщение </returns>
        private static string AddExceptionMessages(string additionText, Exception exp)
        {
            if (exp == null)
                return additionText;


            // Text that ends in CRLF gets the chain and then a trailing CRLF; otherwise a CRLF
            // separates the two. For example "Save failed" becomes "Save failed\r\nDisk full Save
            // failed".
            bool addOneEmptyLine = additionText.EndsWith("\r\n");
            additionText += (addOneEmptyLine ? "" : "\r\n") +
                GetUIExceptionMessage(exp) + (addOneEmptyLine ? "\r\n" : "");

            return additionText;
        }
    }

    /// <summary>
    /// Pairs a filter type with a pattern; LoggerDebugSettings keeps lists of these as include and
    /// exclude filters.
    /// </summary>
    public class LoggerFilterSettings
    {
        public LoggerFilterType FilterType { get; set; }

        public String RegEx { get; set; }

        /// <summary>
        /// Tests the pattern by matching it against an empty string; a null, empty or malformed
        /// pattern returns false.
        /// </summary>
        public bool IsValidRegex()
        {
            if (String.IsNullOrEmpty(RegEx))
                return false;

            try
            {
                System.Text.RegularExpressions.Regex.Match("", RegEx);
            }
            catch (ArgumentException)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Default provider. Each entry opens the file, appends and closes it again, so no stream stays
    /// open and Shutdown has nothing to release.
    /// </summary>
    class FileLogger : ILogProvider
    {
        #region Перегрузка методов интерфейса Log
        public void Shutdown()
        {
        }
        #endregion

        /// <summary>
        /// Starts with the type name on its own line. With an exception it adds an ADDITION TEXT
        /// line, the outer exception's details, each inner exception one tab deeper, and, for
        /// ReflectionTypeLoadException, every loader exception at one tab. Without an exception it
        /// appends the text alone. forEvent adds the timestamp here because IntWrite, which
        /// normally adds it, is not involved.
        /// </summary>
        internal static string GetWritedString(String additionText, Exception ex, Log.LogType logType, bool forEvent = false)
        {
            String strMessage = String.Empty;
            int nIndent = 0;

            switch (logType)
            {
                case Log.LogType.Error:
                    strMessage = "ERROR";
                    break;
                case Log.LogType.Warning:
                    strMessage = "WARNING";
                    break;
                case Log.LogType.Information:
                    strMessage = "INFORMATION";
                    break;
                case Log.LogType.Debug:
                    strMessage = "DEBUG";
                    break;
                default:
                    strMessage = "UNKNOWN";
                    break;
            }

            strMessage += "\r\n";

            #region Создаем сообщение об ошибке
            if (ex != null)
            {
                if (!String.IsNullOrEmpty(additionText))
                    strMessage += "ADDITION TEXT:\t" + additionText + "\r\n";


                strMessage = FileLogger.AddIndentedInfo(strMessage, ex, nIndent);

                for (Exception curEx = ex.InnerException;
                  curEx != null;
                  curEx = curEx.InnerException)
                {
                    ++nIndent;
                    strMessage += GetIndent(nIndent) + "--INNER EXCEPTION--\r\n";
                    strMessage = FileLogger.AddIndentedInfo(strMessage, curEx, nIndent);
                }

                if (ex is ReflectionTypeLoadException)
                {
                    nIndent = 1;
                    foreach (Exception curEx in (ex as ReflectionTypeLoadException).LoaderExceptions)
                    {
                        strMessage += GetIndent(nIndent) + "--LOADER EXCEPTION--\r\n";
                        strMessage = FileLogger.AddIndentedInfo(strMessage, curEx, nIndent);
                    }
                }
            }
            else
            {
                strMessage += additionText;
            }
            #endregion
            if (forEvent)
                strMessage = AddDateTime(strMessage);

            return strMessage;
        }

        #region Реализация методов Log
        public void Write(String additionText, Exception ex, Log.LogType logType)
        {
            IntWrite(GetWritedString(additionText, ex, logType));
        }

        /// <summary>
        /// Prefixes a dd/MM/yyyy HH:mm:ss.fff timestamp and strips trailing CR and LF, so WriteLine
        /// ends each entry with exactly one line break.
        /// </summary>
        static string AddDateTime(string text)
        {
            string strMessage = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff") + " " + text + "\r\n";

            try
            {
                if (!string.IsNullOrEmpty(strMessage))
                    strMessage = strMessage.TrimEnd('\r', '\n');
            }
            catch { }

            return strMessage;
        }

        /// <summary>
        /// Serialises file appends across threads of this process so that entries do not
        /// interleave.
        /// </summary>
        static object lockObj = new object();
        static void IntWrite(String text)
        {
            text = AddDateTime(text);

            lock (lockObj)
            {
                try
                {
                    // Failures on each file are swallowed separately, so a locked primary file
                    // does not prevent the second copy.
                    using (StreamWriter sw = new StreamWriter(Log.FilePath, true))
                    {
                        sw.WriteLine(text);
                    }
                }
                catch { }

                string filePath = Log.SecondFilePath;
                if(!string.IsNullOrEmpty(filePath))
                {
                    try
                    {
                        using (StreamWriter sw = new StreamWriter(filePath, true))
                        {
                            sw.WriteLine(text);
                        }
                    }
                    catch
                    { }
                }
            }
        }
        #endregion

        static object msgLock = new object();

        /// <summary>
        /// Writes labelled lines for the summarised message, the type, the source and the target
        /// site, then the stack trace between [STACK TRACE] markers. Any other public property of
        /// the concrete exception type, such as HelpLink, is then written by reflection, skipping
        /// the names already covered. A blank line closes the block.
        /// </summary>
        internal static String AddIndentedInfo(String strMessage, Exception ex, int nIndent)
        {
            String strIndent = GetIndent(nIndent);
            var writtenProperties = new System.Collections.ArrayList(new String[] { "Message", "Type", "Source", "TargetSite", "StackTrace", "InnerException" });

            if (!String.IsNullOrEmpty(ex.Message))
                strMessage += strIndent + FileLogger.AddTabs("Message:") + FileLogger.GetSummarisedMessage(ex, nIndent);

            if (!String.IsNullOrEmpty(ex.GetType().FullName))
                strMessage += strIndent + FileLogger.AddTabs("Type:") + ex.GetType().FullName + "\r\n";

            if (!String.IsNullOrEmpty(ex.Source))
                strMessage += strIndent + FileLogger.AddTabs("Source:") + ex.Source + "\r\n";

            if ((ex.TargetSite != null) && !String.IsNullOrEmpty(ex.TargetSite.Name))
                strMessage += strIndent + FileLogger.AddTabs("TargetSite:") + ex.TargetSite.Name + "\r\n";

            if (ex.StackTrace != null && ex.StackTrace != "")
            {
                strMessage += strIndent + "[STACK TRACE]\r\n";
                string[] sa = ex.StackTrace.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var sas in sa)
                {
                    String value = sas.TrimStart(null);

                    strMessage += strIndent + "\t\t" + value + "\r\n";
                }

                strMessage += strIndent + "[STACK TRACE]\r\n";
            }

            foreach (PropertyInfo propInfo in ex.GetType().GetProperties())
            {
                if (!writtenProperties.Contains(propInfo.Name))
                {
                    String value = Convert.ToString(propInfo.GetValue(ex, null));
                    if (!String.IsNullOrEmpty(value))
                        strMessage += strIndent + FileLogger.AddTabs(propInfo.Name + ":") + value + "\r\n";
                }
            }

            strMessage += "\r\n";

            return strMessage;
        }

        private static String GetIndent(int nIndent)
        {
            String strIndent = "";

            for (int i = 0; i < nIndent; ++i)
                strIndent += "\t";

            return strIndent;
        }

        /// <summary>
        /// Skips AdvancedLogInfoException wrappers and recurses down the inner chain, giving one
        /// line per exception with its message and top stack frame, all at the same indent.
        /// </summary>
        private static String GetSummarisedMessage(Exception ex, int nIndent)
        {
            if (ex is AdvancedLogInfoException)
                return GetSummarisedMessage(ex.InnerException, nIndent);

            String strIndent = GetIndent(nIndent);
            String strMessage = "";
            if (!String.IsNullOrEmpty(ex.Message))
                strMessage += strIndent + ex.Message;

            if (ex.StackTrace != null && ex.StackTrace != "")
            {
                String[] sa = ex.StackTrace.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (sa != null && sa.Length != 0)
                    strMessage += " STACK TOP: " + sa[0].TrimStart();
            }

            strMessage += "\r\n";

            if (ex.InnerException != null)
                strMessage += GetSummarisedMessage(ex.InnerException, nIndent);

            return strMessage;
        }

        /// <summary>
        /// Uppercases the label and pads it with tabs toward 16 columns, rounding up to whole tab
        /// stops. "Message:" (8 chars) gets 1 tab, "Type:" (5) gets 2, and labels of 16 or more
        /// characters get none.
        /// </summary>
        private static String AddTabs(String strName)
        {
            String strResult = strName.ToUpper();
            int nSpace = 16 - strName.Length;
            int nTabs = nSpace / 8;
            if (nSpace % 8 > 0)
                nTabs++;

            for (int i = 0; i < nTabs; ++i)
                strResult += "\t";

            return strResult;
        }

        /// <summary>
        /// Each line reads 'timestamp; domainId; threadId(name); message', with the calling frames
        /// appended when stackTrace is true; every failure is swallowed.
        /// </summary>
        public void ProcessMessage(String message, bool stackTrace)
        {
            if (!Log.WriteMessages || String.IsNullOrEmpty(Log.MessagesPath))
                return;

            String strPrefix = null;
            try
            {
                Thread currentThread = Thread.CurrentThread;
                strPrefix = AppDomain.CurrentDomain.Id.ToString() + "; " + currentThread.ManagedThreadId.ToString();
                if (!String.IsNullOrEmpty(currentThread.Name))
                    strPrefix += "(" + currentThread.Name + ")";
                strPrefix += "; ";

                message = strPrefix + message;

                if (stackTrace)
                    message += "; Stack trace: " + GetStackTrace();

                if (msgLock == null)
                    msgLock = new object();

                lock (msgLock)
                {
                    // The path is resolved again inside the lock, because each read of
                    // MessagesPath may roll over to a new dated or numbered file.
                    if (!String.IsNullOrEmpty(Log.MessagesPath))
                    {
                        using (StreamWriter sw = new StreamWriter(Log.MessagesPath, true))
                        {
                            String dateTimeString = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff");
                            sw.WriteLine(dateTimeString + "; " + message);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Joins frames as Type::Method separated by commas. Any method named GetStackTrace or
        /// ProcessMessage is skipped so that the logger's own frames are left out.
        /// </summary>
        private static String GetStackTrace(StackTrace st = null)
        {
            String strResult = String.Empty;
            try
            {
                StackTrace trace = st ?? new StackTrace();
                foreach (StackFrame frame in trace.GetFrames())
                {
                    MethodBase method = frame.GetMethod();
                    if (!method.Name.Equals("GetStackTrace") && !method.Name.Equals("ProcessMessage"))
                    {
                        String strFrame = String.Format("{0}::{1}", method.ReflectedType != null ? method.ReflectedType.Name : String.Empty, method.Name);
                        strResult += strFrame + ", ";
                    }
                }
            }
            catch { }

            strResult = strResult.TrimEnd(' ', ',');
            return strResult;
        }
    }
}
