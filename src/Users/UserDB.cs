/*
 * Reads accounts from MySQL and keeps the users who are logged in, in memory. onLink fetches the
 * MySQL class from the parent and also hands it to Login, so it must run before either class
 * touches the database. doLogin loads the row with getFromDB, checks the password, gives the user
 * a fresh session and caches it. The lookups and doLogout work only on that cache, under a lock on
 * lUsers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;

using OubHackMS.Core;
using OubHackMS.Crypto;

namespace OubHackMS.Users
{
    class UserDB : LinkedClass
    {
        private List<User> lUsers = new List<User>();
        private MySQL.MySQL mysql;

        public override void onLink()
        {
            mysql = (MySQL.MySQL)parent.GetClass("MySQL");
            Login.mysql = mysql;
        }

        public User getFromDB(string sUsername)
        {
            User u = null;
            IDataReader reader = mysql.query("SELECT * FROM users WHERE username = @0", sUsername);

            // Only the first matching row is used, and a name with no row returns null.
            if (reader.Read())
            {
                u = new User();
                u.sUsername = (string)reader["username"];
                u.sPassword = (string)reader["password"];
                u.lSteamID = (long)reader["steam_id"];
                u.bPermKey = (byte[])reader["perm_key"];
                u.bPermIV = (byte[])reader["perm_iv"];
                u.bIsBanned = (bool)reader["banned"];
                u.sBanAdmin = (string)reader["ban_admin"];
                u.sBanReason = (string)reader["ban_reason"];
            }

            reader.Close();
            mysql.close();

            return u;
        }

        public bool doLogin(string sUsername, string sPassword)
        {
            User u = getFromDB(sUsername);
            // The stored password is compared with MD5L's hash of the given one, so the row must
            // hold it in that hashed form. bIsBanned is not checked here.
            if (u == null || u.sPassword != MD5L.sComputeHash(sPassword))
                return false;

            u.lSessionID = BitConverter.ToInt64(RandomNumberGenerator.GetBytes(8), 0);
            u.bKey = RandomNumberGenerator.GetBytes(32);
            u.bIV = RandomNumberGenerator.GetBytes(16);

            lock (lUsers)
            {
                // Dropping any cached entry with the same name keeps one session per name. A
                // second login invalidates the first session ID.
                lUsers.RemoveAll(o => o.sUsername == u.sUsername);
                lUsers.Add(u);
            }

            return true;
        }

        public void doLogout(User u)
        {
            // Removal is by reference. A User that a newer login has already replaced is no longer
            // in the list, so this removes nothing.
            lock (lUsers)
                lUsers.Remove(u);
        }

        public User getByName(string sUsername)
        {
            lock (lUsers)
                return lUsers.Find(o => o.sUsername == sUsername);
        }

        public User getBySessionID(long lSessionID)
        {
            lock (lUsers)
                return lUsers.Find(o => o.lSessionID == lSessionID);
        }
    }
}
