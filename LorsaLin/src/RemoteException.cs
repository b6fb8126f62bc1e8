/*
 * An exception that carries a numeric status code next to its message. Each public constructor
 * stores the code, which StatusCode returns.
 */
using System;
namespace LorsaLin
{
    public class RemoteException : Exception
    {
        public int StatusCodeException;

        protected RemoteException()
        {
        }

        /// <summary>
        /// Builds the message from the code, e.g. 400 gives "Error code 400".
        /// </summary>
        public RemoteException(int code) : base(String.Format("Error code {0}", code))
        {
            StatusCodeException = code;
        }

        public RemoteException(int code, string message) : base(message)
        {
            StatusCodeException = code;
        }

        public RemoteException(int code, String message, Exception innerException) : base(message, innerException)
        {
            StatusCodeException = code;
        }

        public int StatusCode
        {
            get { return StatusCodeException; }
        }
    }
}
