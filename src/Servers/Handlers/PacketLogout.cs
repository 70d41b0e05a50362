/*
 * Handles packet 2, a logout request: it reads an 8-byte session ID, logs out the matching user
 * and replies true, or replies false when no user has that session ID.
 */
using System.IO;
using System.Net.Sockets;

using OubHackMS.Core;
using OubHackMS.Users;

namespace OubHackMS.Servers.Handlers
{
    class PacketLogout : PacketHandler
    {
        UserDB userdb;

        public PacketLogout(Core.OubHackMS parent) : base(parent)
        {
            sIndex = 2;

            userdb = (UserDB)this.parent.GetClass("UserDB");
        }

        public override void doWork(NetworkStream str)
        {
            BinaryReader reader = new BinaryReader(str);
            BinaryWriter writer = new BinaryWriter(str);

            long lSessionID = reader.ReadInt64();

            User u = userdb.getBySessionID(lSessionID);
            if(u != null)
            {
                userdb.doLogout(u);
                parent.Log(Logging.Level.USER_LOG_CONSOLE, u.sUsername , "Logged out.");
                writer.Write(true);
                return;
            }

            writer.Write(false);
        }
    }
}
