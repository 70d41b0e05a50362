/*
 * Adds and removes rows in the users table through a static MySQL handle. UserDB.onLink sets that
 * handle, so a call made before it finds the handle null.
 */
using System.Security.Cryptography;

namespace OubHackMS.Users
{
    class Login
    {
        public static MySQL.MySQL mysql;

        public static void addUser(string sUsername, string sPassword, string sSteamID)
        {
            // long.Parse throws on a non-numeric Steam ID. Each new user gets a random 32-byte
            // perm key and a 16-byte perm IV.
            mysql.execute("INSERT INTO users (username, password, steam_id, perm_key, perm_iv) VALUES (@0, @1, @2, @3, @4)",
                sUsername, sPassword, long.Parse(sSteamID), RandomNumberGenerator.GetBytes(32), RandomNumberGenerator.GetBytes(16));
        }

        public static void removeUser(string sUsername)
        {
            mysql.execute("DELETE FROM users WHERE username = @0", sUsername);
        }
    }
}
