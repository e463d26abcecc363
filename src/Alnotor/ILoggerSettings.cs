/*
 * Exposes the logger's debug settings through one read-only property.
 */
namespace Alnotor
{
    public interface ILoggerSettings
    {
        ILoggerDebugSettings DebugSettings { get; }
    }
}
