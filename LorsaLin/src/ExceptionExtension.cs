using System;
using System.Net.Http;
using Newtonsoft.Json;
using DalraRel;

namespace LorsaLin
{
    /// <summary>
    /// Maps a caught exception to an error Outcome carrying a DataException with a user-facing
    /// message, so callers get a result instead of a throw.
    /// </summary>
    public static class ExceptionExtension
    {
        public static Outcome<T, DataException> ReturnDataException<T>(this Exception e)
        {
            // Matching uses exact runtime types (JSON errors excepted), so subclasses of these
            // exceptions are not matched here and fall through to the generic result at the end.
            if (e.GetType() == typeof(HttpRequestException))
            {
                InternetConnectionException internetError = new InternetConnectionException(
                    GenericExceptionErrors.DeviceInternetConnectionErrorMessage);
                return new Outcome<T, DataException>(
                    new DataException(DataException.Types.nointernet,
                        GenericExceptionErrors.DeviceInternetConnectionErrorTitle + internetError.Message, internetError));
            }
            
            if (e.GetType() == typeof(RemoteException))
            {
                return new Outcome<T, DataException>(DataException.FromRemoteException((RemoteException)e));
            }
            
            if (e.GetType() == typeof(NullReferenceException))
            {
                return new Outcome<T, DataException>(
                    new DataException(DataException.Types.invalidData, "Errore dati errati"));
            }

            if (e is JsonException)
            {
                return new Outcome<T, DataException>(
                    new DataException(DataException.Types.invalidData, "Errore dati"));
            }
            
            if (e.GetType() == typeof(TimeoutException))
            {
                return new Outcome<T, DataException>(
                    new DataException(DataException.Types.timedOut, "Errore di connessione (timed out)"));
            }
            // TaskCanceledException derives from OperationCanceledException, but exact type
            // matching means each needs its own branch.
            if (e.GetType() == typeof(System.Threading.Tasks.TaskCanceledException))
            {
                //When the task is cancelled
                return new Outcome<T, DataException>(
                    new DataException(DataException.Types.canceled, "Operazione cancellata"));
            }
            if (e.GetType() == typeof(OperationCanceledException))
            {
                //When the task is cancelled
                return new Outcome<T, DataException>(
                    new DataException(DataException.Types.canceled, "Operazione cancellata"));
            }

            // Android socket errors are matched by full type name, so this file needs no reference
            // to the Java binding types.
            var type = e.GetType();
            if (type.FullName == "Java.Net.SocketException")
            {
                //Thrown when an I/O error occurs when accessing a Socket (this is a general exception that is thrown when no other more specific SocketException instance is available)
                return new Outcome<T, DataException>(
                    new DataException(DataException.Types.canceled, "Richiesta cancellata"));
                
            }

            if (type.FullName == "Java.Net.ProtocolException")
            {
                return new Outcome<T, DataException>(
                    new DataException(DataException.Types.generic, "Errore di connessione"));
                
            }
                
            // Any exception not matched above becomes a generic connection error.
            return new Outcome<T, DataException>(new DataException(DataException.Types.generic, "Errore di connessione"));

        }
    }
}
