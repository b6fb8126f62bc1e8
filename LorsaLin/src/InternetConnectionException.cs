using System;

namespace LorsaLin
{

	/// <summary>
	/// Carries only a message and an optional inner exception, with no type code.
	/// </summary>
	public class InternetConnectionException : Exception
	{
		/// <summary>
		/// This class cannot be instantiated without settings parameters.
		/// </summary>
		protected InternetConnectionException() { }


		public InternetConnectionException(string message): base(message)
		{
		   
		}

		public InternetConnectionException(string message, Exception innerException): base(message, innerException)
		{
			 }
	}
}
