/*
 * Dispatches log calls by level to handler objects, which it builds once, by reflection, in its
 * constructor. Every type in the OubHackMS.Logging.Handlers namespace of the calling assembly is
 * created and stored under its handleKey. Log then looks up the level and passes the arguments
 * through.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using OubHackMS.Logging.Handlers;

namespace OubHackMS.Logging
{
    class Logger : Core.LinkedClass
    {
        Dictionary<Level, LoggingHandler> dHandlers = new Dictionary<Level, LoggingHandler>();

        public Logger()
        {
            Type[] types = Assembly.GetCallingAssembly().GetTypes();

            for (int i = 0; i < types.Length; i++)
            {
                // Every type in that namespace must derive from LoggingHandler and have a
                // constructor that takes the core; two handlers with the same handleKey make Add
                // throw.
                if (types[i].Namespace == "OubHackMS.Logging.Handlers")
                {
                    LoggingHandler handlerInstance = (LoggingHandler)Activator.CreateInstance(types[i], parent);

                    dHandlers.Add(handlerInstance.handleKey, handlerInstance);
                }
            }
        }

        public void Log(Level level, params object[] oArgs)
        {
            if (dHandlers.ContainsKey(level))
            {
                dHandlers[level].onLog(oArgs);
            }
            else
            {
                // A level with no handler is reported on the console rather than thrown.
                Console.WriteLine("!! WARNING !! Attempted to log with level " + level + " which has no logger!");
            }
        }
    }
}
