/*
 * Login counterpart of DataException, built the same way, with an extra invalidEndPoint category.
 * Constructors without a message format "Error type {type}", and the message-plus-inner-exception
 * constructor sets inherited.
 */
using System;

namespace LorsaLin
{
	public class LoginException : Exception
	{
		public enum Types { invalidUser, authFailed, invalidData, nointernet, generic, inherited, canceled, timedOut, invalidEndPoint }


        /// <summary>
        /// Gets the type of the login exception.
        /// </summary>
        /// <value>The type.</value>
        public Types Type { get; private set; }

		/// <summary>
		/// This class cannot be instantiated without settings parameters.
		/// </summary>
		protected LoginException() { }


		public LoginException(Types type): base(string.Format("Error type {0}",type))
		{
			this.Type = type;
		}

		public LoginException(Types type, string message): base(message)
		{
			this.Type = type;
		}

		public LoginException(string message, Exception innerException): base(message, innerException)
		{
			this.Type = Types.inherited;
		}

		public LoginException(Types type, string message, Exception innerException): base(message, innerException)
		{
			this.Type = type;
		}

        /// <summary>
        /// A Malformed login status maps to invalidData and any other status to generic. Unlike
        /// DataException, this keeps the remote exception's own message, so the text shown comes
        /// from the remote side.
        /// </summary>
        public static LoginException FromRemoteException(RemoteException exception)
        {
            if (exception.StatusCode == ClientConstants.Login.Resource.StatusCode.Malformed)
            {
                return new LoginException(Types.invalidData,exception.Message);
            }
            else
            {
                return new LoginException(Types.generic, exception.Message);
            }
        }
    }
}
