/*
 * Exception carrying a Types category that callers check; the presenter, for example, shows no
 * popup for canceled. Constructors without a message use "Error type {type}", and the one that
 * takes only a message and inner exception marks the type as inherited.
 */
using System;

namespace LorsaLin
{
	public class DataException : Exception
	{
		public enum Types { invalidUser, authFailed, invalidData, nointernet, generic, inherited, canceled, timedOut }

		/// <summary>
		/// Gets the type of the data exception.
		/// </summary>
		/// <value>The type.</value>
		public Types Type { get; private set; }

		/// <summary>
		/// This class cannot be instantiated without settings parameters.
		/// </summary>
		protected DataException() { }

		public DataException(Types type): base(string.Format("Error type {0}",type))
		{
			this.Type = type;
		}

		public DataException(Types type, string message): base(message)
		{
			this.Type = type;
		}

		public DataException(string message, Exception innerException): base(message, innerException)
		{
			this.Type = Types.inherited;
		}

		public DataException(Types type, string message, Exception innerException): base(message, innerException)
		{
			this.Type = type;
		}
        /// <summary>
        /// A Malformed status maps to invalidData and any other status to generic. Both use fixed
        /// messages in place of the remote exception's message.
        /// </summary>
        public static DataException FromRemoteException(RemoteException exception)
        {
            if (exception.StatusCode == ClientConstants.Doc.Resource.StatusCode.Malformed)
            {
                return new DataException(Types.invalidData,"Errore dati non validi");
            }
            else
            {
                return new DataException(Types.generic, "Errore generale");
            }
        }
    }
}
