using System;

namespace landavex.SkyDrive
{
    /// <summary>
    /// Contains information for when an exception has occurred.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        private Exception m_exception;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="exception">The exception that occurred.</param>
        public ExceptionEventArgs( Exception exception )
        {
            // No null check is made, so a null exception is stored as given. The private setter
            // keeps the value fixed once the event is raised.
            Exception = exception;
        }

        /// <summary>
        /// The exception to be associated with the event.
        /// </summary>
        public Exception Exception
        {
            get { return m_exception; }
            private set { m_exception = value; }
        }
    }
}
