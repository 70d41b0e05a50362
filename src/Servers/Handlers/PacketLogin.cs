/*
 * Handles packet 1, a login request: it reads a name, a password and a branch byte from the stream
 * and answers on the same stream. A failed login gets false and a reason string. A banned user is
 * logged in, then logged out again, and gets false with the ban reason. Otherwise the reply is
 * true, then the length-prefixed key and IV, the session ID and the Steam ID.
 */
using System.IO;
using System.Net.Sockets;

using OubHackMS.Core;
using OubHackMS.Users;

namespace OubHackMS.Servers.Handlers
{
    class PacketLogin : PacketHandler
    {
        private UserDB userdb;

        public PacketLogin(Core.OubHackMS parent) : base(parent)
        {
            sIndex = 1;

            userdb = (UserDB)this.parent.GetClass("UserDB");
        }

        public override void doWork(NetworkStream str)
        {
            // BinaryReader strings carry a 7-bit encoded length prefix, so the client must write
            // them the same way. The reader and writer are left undisposed, since disposing either
            // would close the shared stream.
            BinaryReader reader = new BinaryReader(str);
            BinaryWriter writer = new BinaryWriter(str);

            string sName = reader.ReadString();
            string sPw = reader.ReadString();
            byte bBranch = reader.ReadByte();

            if (userdb.doLogin(sName, sPw))
            {
                User user = userdb.getByName(sName);

                if (user.bIsBanned)
                {
                    writer.Write(false);
                    writer.Write("Banned by " + user.sBanAdmin + " for : '" + user.sBanReason + "'.");
                    userdb.doLogout(user);
                }
                else
                {
                    writer.Write(true);
                    user.sIP = "lol";
                    user.bBranch = bBranch;
                    // Key and IV are each sent as a 4-byte length followed by their bytes.
                    writer.Write(user.bKey.Length);
                    writer.Write(user.bKey, 0, user.bKey.Length);
                    writer.Write(user.bIV.Length);
                    writer.Write(user.bIV, 0, user.bIV.Length);
                    writer.Write(user.lSessionID);
                    writer.Write(user.lSteamID);

                    parent.Log(Logging.Level.USER_LOG_CONSOLE, user.sUsername, "Logged in.");
                }
            }
            else
            {
                writer.Write(false);
                writer.Write("Bad username or password.");
            }
        }
    }
}
