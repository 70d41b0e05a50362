/*
 * Builds the server's modules at startup, registers each under a name, and passes log calls on to
 * the registered Logger. Each module is linked to this core before it is stored. Its onLink can
 * therefore already call Log, and can use GetClass to reach modules registered before it.
 */
using System.Collections.Generic;

using OubHackMS.Logging;
using OubHackMS.MySQL;
using OubHackMS.OConsole;
using OubHackMS.Users;
using OubHackMS.Servers;

namespace OubHackMS.Core
{
    class OubHackMS
    {
        public Dictionary<string, LinkedClass> LinkedClasses = new Dictionary<string, LinkedClass>();

        /// <summary>
        /// Link runs before Add. A module whose onLink throws, or whose name is already taken, is
        /// logged and left out of LinkedClasses, even though it has already been linked.
        /// </summary>
        private void AddClass(string sName, LinkedClass _class)
        {
            try
            {
                _class.Link(this);

                LinkedClasses.Add(sName, _class);

                Log(Level.PRINT, sName + " loaded!");
            }
            catch (System.Exception e)
            {
                Log(Level.LOG_CONSOLE_ERROR, "Exception occured whilst adding " + sName + "! - " + e.Message);
                Log(Level.LOG_FILE, "Exception occured whilst adding " + sName + "!  -  " + e);
            }
        }

        public LinkedClass GetClass(string sClass)
        {
            if (!LinkedClasses.ContainsKey(sClass))
                return null;

            return LinkedClasses[sClass];
        }

        /// <summary>
        /// Messages are dropped silently until a module named Logger is registered.
        /// </summary>
        public void Log(Level level, params object[] oArgs)
        {
            if (GetClass("Logger") == null)
                return;

            ((Logger)GetClass("Logger")).Log(level, oArgs);
        }

        /// <summary>
        /// Order matters: Logger comes first so that the load and error messages of the later
        /// modules get printed.
        /// </summary>
        public OubHackMS()
        {
            AddClass("Logger", new Logger());
            AddClass("MySQL", new MySQL.MySQL());
            AddClass("UserDB", new UserDB());
            AddClass("ServerHandler", new Server());
            AddClass("Console", new ConsoleHandler());
        }
    }
}
