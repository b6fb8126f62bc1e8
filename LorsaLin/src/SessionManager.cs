/*
 * Keeps the logged-in user's session in memory and in Xamarin.Essentials Preferences, along with a
 * few device settings stored as single keys. SaveSession writes the user as JSON under
 * UserLastSession and merges it into the UsersSessions list through Users.AddOrReplace. It then
 * makes that user the in-memory UserData. GetLastSession and TryToRestoreSession read these back.
 * The token, id and printer getters all read UserData and return null when nobody is loaded.
 * SetDefaultUserPrinter goes through SaveSession, so both stored copies stay in step.
 */
using Newtonsoft.Json;
using DalraRel;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace LorsaLin
{
    public interface ISessionManager
    {
    }

    public class SessionManager : ISessionManager
    {
        /// <summary>
        /// Created once when the type is first used; every caller shares this object and its
        /// UserData.
        /// </summary>
        public static SessionManager Instance { get; } = new SessionManager();

        //Note: Questi dati non sono salvati x essere rintracciabili in seguito (saranno poi memorizzati non appena accetterà il Nulla Osta
        public static string AppCenterDeviceID;
        public bool DevInfoSent = false;
        public bool? PrintAllColli;
        private Dictionary<string, object> _Parameters;
        public string AppId;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public static string DeviceInfo
        {
            get { return LorsaLin.Helpers.AppDeviceInfo.DeviceInfoString; }
        }

        /// <summary>
        /// Stored as text, so the getter converts the saved string back through ToIntNull; a null
        /// value is written as a null string.
        /// </summary>
        public static int? IdMag
        {
            set
            {
                Preferences.Set("IdMag", (value == null) ? null : value.ToString());
            }
            get
            {
                return Preferences.Get("IdMag", null).ToIntNull();
            }
        }

        public static string DeviceID
        {
            set
            {
                Preferences.Set("DeviceID", value);
            }
            get
            {
                return Preferences.Get("DeviceID", null);
            }
        }

        public static string ServerIP
        {
            set
            {
                Preferences.Set("ServerIP", value);
            }
            get
            {
                return Preferences.Get("ServerIP", null);
            }
        }

        /// <summary>
        /// Returns 0 when no port has been saved.
        /// </summary>
        public static int ServerPort
        {
            set
            {
                Preferences.Set("ServerPort", value);
            }
            get
            {
                return Preferences.Get("ServerPort", 0);
            }
        }

        public UserModel UserData { get; private set; }

        public int? SelectedPrinterId //test
        {
            get
            {
                return UserData?.DefaultPrinterId;
            }
        }

        public string SelectedPrinterCode //test
        {
            get
            {
                return UserData?.DefaultPrinterCode;
            }
        }

        /// <summary>
        /// Ignored when no user is loaded; otherwise the change is saved at once through
        /// SaveSession.
        /// </summary>
        public void SetDefaultUserPrinter(string defaultPrinterCode, int? defaultPrinterId)
        {
            if (UserData != null)
            {
                UserData.DefaultPrinterCode = defaultPrinterCode;
                UserData.DefaultPrinterId = defaultPrinterId.ToIntN();
                SaveSession(UserData);
            }
        }

        public string UserId
        {
            get { return UserData?.IdUser; }
        }

        public string Token
        {
            get { return UserData?.Token; }
        }

        public string Username
        {
            get { return UserData?.Username; }
        }

        /// <summary>
        /// Gives placeholder text instead of null when nobody is logged in.
        /// </summary>
        public string UserDataOut
        {
            get
            {
                if (UserData == null) return " - no user logged -";
                else return UserData.Description;
            }
        }

        /// <summary>
        /// Requires both an id and a token, while GetLastSession only checks the token.
        /// </summary>
        public bool IsUserLogged
        {
            get
            {
                return UserData != null && !String.IsNullOrWhiteSpace(UserData.IdUser) && !String.IsNullOrWhiteSpace(UserData.Token);
            }
        }

        /// <summary>
        /// Forgets only the current session and keeps the saved list under UsersSessions, unlike
        /// CleanSessionData.
        /// </summary>
        public void CleanUserData()
        {
            UserData = null;
            Preferences.Remove("UserLastSession");
        }

        public void CleanSessionData()
        {
            UserData = null;
            Preferences.Remove("UserLastSession");
            Preferences.Remove("UsersSessions");
        }

        public void SaveSession(UserModel userData)
        {
            if (userData == null)
                return;
            // UserLastSession holds the most recently saved user, whatever happens to the list
            // below.
            Preferences.Set("UserLastSession", JsonConvert.SerializeObject(userData));
            //Salvo in elenco "current" (previa cancellazione di ogni occorrenza dello user (in futuro userà Id, al momento Username)
            Users users = null;
            // A missing list, or JSON that deserialises to null, starts a new Users object.
            string uss = Preferences.Get("UsersSessions", null);
            if (uss != null)
            {
                users = JsonConvert.DeserializeObject<Users>(uss);
            }
            if (users == null)
            {
                users = new Users();
            }

            // A user with a blank IdUser is not added. Even so, the list is still rewritten and
            // UserData is still set.
            users.AddOrReplace(userData);

            Preferences.Set("UsersSessions", JsonConvert.SerializeObject(users));
            UserData = userData;
        }

        public UserModel GetSavedSession(string userId)
        {
            string uss = Preferences.Get("UsersSessions", null);
            // Returns null when nothing is stored or when no entry has that id.
            if (string.IsNullOrEmpty(uss)) return null;

            var users = JsonConvert.DeserializeObject<Users>(uss);
            return users?.GetUser(userId);
        }

        /// <summary>
        /// False solo se c'è un errore (se non c'è lo memorizza e torna true)
        /// </summary>
        /// <returns></returns>
        public bool DeleteSavedSession(string userId)
        {
            string uss = Preferences.Get("UsersSessions", null);
            // Nothing stored counts as success. Otherwise the result is DeleteUser's, and the list
            // is written back either way.
            if (string.IsNullOrEmpty(uss)) return true;

            var users = JsonConvert.DeserializeObject<Users>(uss);
            if (users == null) return true;
            bool deleted = users.DeleteUser(userId);
            Preferences.Set("UsersSessions", JsonConvert.SerializeObject(users));
            return deleted;
        }

        /// <summary>
        /// Torna false solo se errore tecnico
        /// </summary>
        public bool TryToRestoreSession(string userId)
        {
            var loginSaved = GetSavedSession(userId);
            if (loginSaved == null) return false;
            //Ripristino i dati utente ed i parametri correnti in quanto potrebbero essere diversi
            SaveSession(loginSaved);
            return true;
        }

        public bool GetLastSession()
        {
            try
            {
                string uss = Preferences.Get("UserLastSession", null);
                if (string.IsNullOrEmpty(uss)) return false;

                // Any exception, including malformed JSON, returns false. If the JSON
                // deserialises, UserData is replaced even when its token is blank and the method
                // returns false.
                UserData = JsonConvert.DeserializeObject<UserModel>(uss);
                return UserData != null && !String.IsNullOrWhiteSpace(UserData.Token);
            }
            catch
            {
                return false;
            }
        }

    }
}
