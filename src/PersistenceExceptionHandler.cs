/*
 * Records the message and stack trace of the latest exception passed to Handle, so callers can
 * check for it and report it later; Reset clears both.
 */
using System;
using Common;

namespace Game
{
    public class PersistenceExceptionHandler : IExceptionHandler
    {
        private string message;
        private string stackTrace;

        public void Handle(Exception e)
        {
            message = e.Message;
            stackTrace = e.StackTrace;
        }

        public void Reset()
        {
            message = null;
            stackTrace = null;
        }

        /// <summary>
        /// An exception with an empty message counts as none.
        /// </summary>
        public bool HasException => !string.IsNullOrEmpty(message);

        public string Message => message;

        public string StackTrace => stackTrace;
    }
}
