/*
 * Base for log handlers: each subclass sets handleKey to the level it serves and overrides onLog,
 * while the base onLog only prints a notice.
 */
using System;

namespace OubHackMS.Logging
{
    class LoggingHandler
    {
        public Level handleKey;
        protected Core.OubHackMS parent;

        public LoggingHandler(Core.OubHackMS parent)
        {
            this.parent = parent;
        }

        public void printTimestamp(string sFormat)
        {
            Console.Write(DateTime.Now.ToString(sFormat) + " ");
        }

        public virtual void onLog(params object[] oArgs) { Console.WriteLine("LOGGER NOT IMPLEMENTED"); }
    }
}
