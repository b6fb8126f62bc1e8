/*
 * Serialisable list of saved user sessions, stored as JSON under the key userList and matched by
 * IdUser. GetUser finds the first entry with an id, AddOrReplace removes an existing entry with
 * the same id before appending, and DeleteUser removes the first match.
 */
using Newtonsoft.Json;
using DalraRel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorsaLin
{
    public class Users
    {
        /// <summary>
        /// User or 'Utente' in case of Patrone/Rappresentante
        /// </summary>
        [JsonProperty("userList")]
        public List<UserModel> UserList { get; set; }

        public UserModel GetUser(string userId)
        {
            var ulist = UserList;//Backup in case of concurrent access from other process
            if (ulist == null) return null;
            return ulist.FirstOrDefault(u => u.IdUser.Equals(userId));
        }

        public bool AddOrReplace(UserModel user)
        {
            if (user == null || String.IsNullOrWhiteSpace(user.IdUser)) return false;
            if (UserList == null)
                UserList = new List<UserModel>();

            // The old entry is removed and the new one appended, so an updated user moves to the
            // end of the list.
            var oldUser = GetUser(user.IdUser);
            if (oldUser != null)
                UserList.Remove(oldUser);

            UserList.Add(user);
            return true;
        }

        public bool DeleteUser(string userId)
        {
            // Returns true when there is nothing to delete, and Remove's result otherwise.
            if (UserList == null) return true;

            UserModel user = UserList.FirstOrDefault(u => u.IdUser == userId);

            if (user == null) return true;

            return UserList.Remove(user);
        }

    }
}
