/*
 * Carries extra text alongside an exception; Log.Write appends that text and logs the wrapped
 * exception in its place. originalException must not be null.
 */
using System;

namespace Alnotor
{
    public class AdvancedLogInfoException : Exception
    {
        private string _additionalInfo;

        public string AdditionalInfo
        {
            get { return _additionalInfo; }
        }
        public AdvancedLogInfoException(string additionalInfo, Exception originalException)
            : base(originalException.Message, originalException)
        {
            _additionalInfo = additionalInfo;
        }
    }
}
