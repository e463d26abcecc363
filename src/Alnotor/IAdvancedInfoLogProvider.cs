/*
 * Declares two logging contracts: one supplies extra context text, one takes log writes, messages
 * and shutdown.
 */
using System;

namespace Alnotor
{
    public interface IAdvancedInfoLogProvider
    {
        string CurrentAdditionalInfo { get; }
    }
    public interface ILogProvider
    {
        void Write(string additionText, Exception ex, Log.LogType logType);
        void Shutdown();

        void ProcessMessage(string message, bool stackTrace);
    }
}
