/*
 * Routes client packets to handlers found by reflection. On link, each type in the
 * OubHackMS.Servers.Handlers namespace is created with the parent as its constructor argument and
 * stored under its sIndex, and a QueryListener is then built on a new thread with this server. For
 * each connection, onClient reads a 16-bit index, hands the stream to the matching handler, and
 * repeats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

using OubHackMS.Core;
using OubHackMS.Logging;

namespace OubHackMS.Servers
{
    class Server : LinkedClass
    {
        Dictionary<short, PacketHandler> dHandlers = new Dictionary<short, PacketHandler>();

        public override void onLink()
        {
            Type[] types = Assembly.GetExecutingAssembly().GetTypes();

            for (int i = 0; i < types.Length; i++)
            {
                if (types[i].Namespace == "OubHackMS.Servers.Handlers")
                {
                    PacketHandler handlerInstance = (PacketHandler)Activator.CreateInstance(types[i], parent);

                    // Dictionary.Add throws if two handlers share an sIndex, so each index must be
                    // unique.
                    dHandlers.Add(handlerInstance.sIndex, handlerInstance);
                }
            }

            new Thread(() => new QueryListener(this)).Start();
        }

        public void onClient(NetworkStream str)
        {
            BinaryReader reader = new BinaryReader(str);

            // An IOException, including the end-of-stream error when a client hangs up mid-read,
            // is dropped silently. Any other exception is logged briefly to the console and in
            // full to the file.
            try
            {
                short sIndex = reader.ReadInt16();

                // An index with no handler ends the loop, and the connection is closed without an
                // answer.
                while (dHandlers.ContainsKey(sIndex))
                {
                    dHandlers[sIndex].doWork(str);
                    sIndex = reader.ReadInt16();
                }
            }
            catch (IOException) { }
            catch (Exception e)
            {
                parent.Log(Level.LOG_CONSOLE_ERROR, "Exception occured whilst handling a packet! - " + e.Message);
                parent.Log(Level.LOG_FILE, "Exception occured whilst handling a packet!  -  " + e);
            }

            str.Close();
        }
    }
}
