/*
 * Read-only switches for logging request and response headers and bodies, plus include and exclude
 * filter lists.
 */
using System.Collections.Generic;

namespace Alnotor
{
    public interface ILoggerDebugSettings
    {
        bool LogRequestHeader { get; }

        bool LogRequestBody { get; }

        bool LogResponseHeader { get; }

        bool LogResponseBody { get; }

        bool LogResponseBodyStream { get; }

        List<LoggerFilterSettings> FilterInclude { get; }

        List<LoggerFilterSettings> FilterExclude { get; }
    }
}
