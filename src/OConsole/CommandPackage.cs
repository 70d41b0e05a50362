/*
 * Holds a group of console commands keyed by their words, each ending in a slash, as in user/add/,
 * for ConsoleHandler to match.
 */
using System;
using System.Collections.Generic;

using OubHackMS.Core;

namespace OubHackMS.OConsole
{
    class CommandPackage
    {
        public Dictionary<string, Func<string, string[], bool>> dCommands = new Dictionary<string, Func<string, string[], bool>>();
        protected Core.OubHackMS parent;

        public CommandPackage(Core.OubHackMS parent)
        {
            this.parent = parent;
        }
    }
}
