/*
 * Base for packet handlers: sIndex is the packet number a subclass serves, and doWork reads the
 * request from the stream and writes the reply.
 */
using System.Net.Sockets;

using OubHackMS.Core;

namespace OubHackMS.Servers
{
    class PacketHandler
    {
        public short sIndex;
        protected Core.OubHackMS parent;

        public PacketHandler(Core.OubHackMS parent)
        {
            this.parent = parent;
        }

        public virtual void doWork(NetworkStream str) { }
    }
}
