/*
 * Plain holder for debug settings; Log builds one for temporary debug mode.
 */
namespace Alnotor
{
    public class LoggerSettings : ILoggerSettings
    {
        public ILoggerDebugSettings DebugSettings
        {
            get;
            set;
        }
    }
}
