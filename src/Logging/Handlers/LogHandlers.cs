/*
 * Defines one log handler per level; Logger finds these types by their namespace and keys each by
 * the handleKey its constructor sets. The general handlers take the message as the first argument
 * and print it to the console, append it to a file under logs, or both. The user handlers take a
 * username first and the message second, and write under users/<name>/logs. All paths are relative
 * to the working directory, and folders are created on first use.
 */
using System;
using System.IO;

namespace OubHackMS.Logging.Handlers
{
    class LogConsoleError : LoggingHandler
    {
        public LogConsoleError(Core.OubHackMS parent) : base(parent)
        {
            handleKey = Level.LOG_CONSOLE_ERROR;
        }

        public override void onLog(params object[] oArgs)
        {
            // A call with no arguments logs nothing.
            if (oArgs.Length < 1) return;

            if (!Directory.Exists("logs")) Directory.CreateDirectory("logs");
            
            // hh is the 12-hour clock with no AM or PM, so 15:04:05 prints as [03:04:05].
            printTimestamp("[hh:mm:ss]");
            Console.WriteLine("FATAL ERROR : " + oArgs[0]);

            // The error is also appended to errors.txt only when the second argument's text is
            // exactly "log".
            if (oArgs.Length > 1)
                if (oArgs[1].ToString() == "log")
                    File.AppendAllText("logs/errors.txt", DateTime.Now.ToString("[yyyy:MM:dd hh:mm:ss] ") + oArgs[0] + Environment.NewLine);
        }
    }

    class LogFile : LoggingHandler
    {
        public LogFile(Core.OubHackMS parent) : base(parent)
        {
            handleKey = Level.LOG_FILE;
        }

        public override void onLog(params object[] oArgs)
        {
            if (oArgs.Length < 1) return;

            if (!Directory.Exists("logs")) Directory.CreateDirectory("logs");
            
            // Each entry is stamped with year, month and day, then the 12-hour time, all
            // colon-separated, followed by the message and a newline.
            File.AppendAllText("logs/event_log.txt", DateTime.Now.ToString("[yyyy:MM:dd hh:mm:ss] ") + oArgs[0] + Environment.NewLine);
        }
    }

    class LogFileError : LoggingHandler
    {
        public LogFileError(Core.OubHackMS parent) : base(parent)
        {
            handleKey = Level.LOG_FILE_ERROR;
        }

        public override void onLog(params object[] oArgs)
        {
            if (oArgs.Length < 1) return;

            if (!Directory.Exists("logs")) Directory.CreateDirectory("logs");

            // Shares errors.txt with LogConsoleError, so both kinds of error line land in one
            // file.
            File.AppendAllText("logs/errors.txt", DateTime.Now.ToString("[yyyy:MM:dd hh:mm:ss] ") + oArgs[0] + Environment.NewLine);
        }
    }

    class Print : LoggingHandler
    {
        public Print(Core.OubHackMS parent) : base(parent)
        {
            handleKey = Level.PRINT;
        }

        public override void onLog(params object[] oArgs)
        {
            if (oArgs.Length < 1) return;

            // Prints to the console and also appends the same message to event_log.txt, the file
            // LogFile writes to.
            if (!Directory.Exists("logs")) Directory.CreateDirectory("logs");

            printTimestamp("[hh:mm:ss]");
            Console.WriteLine(oArgs[0]);
            
            File.AppendAllText("logs/event_log.txt", DateTime.Now.ToString("[yyyy:MM:dd hh:mm:ss] ") + oArgs[0] + Environment.NewLine);
        }
    }

    class UserLogConsole : LoggingHandler
    {
        public UserLogConsole(Core.OubHackMS parent) : base(parent)
        {
            handleKey = Level.USER_LOG_CONSOLE;
        }

        public override void onLog(params object[] oArgs)
        {
            // Needs both a username and a message; with fewer arguments nothing is logged.
            if (oArgs.Length < 2) return;

            // The first argument must be a string; any other type makes the cast throw
            // InvalidCastException.
            string sUsername = (string)oArgs[0];
            // The three folder levels are created in order, so the append below finds
            // users/<name>/logs.
            if (!Directory.Exists("users")) Directory.CreateDirectory("users");
            if (!Directory.Exists("users/" + sUsername)) Directory.CreateDirectory("users/" + sUsername);
            if (!Directory.Exists("users/" + sUsername + "/logs")) Directory.CreateDirectory("users/" + sUsername + "/logs");

            // The file line and the console line carry the same USER EVENT (<name>) prefix.
            string sText = "USER EVENT (" + sUsername + ") : " + oArgs[1];
            File.AppendAllText("users/" + sUsername + "/logs/event_log.txt", DateTime.Now.ToString("[yyyy:MM:dd hh:mm:ss] ") + sText + Environment.NewLine);
            
            printTimestamp("[hh:mm:ss]");
            Console.WriteLine("USER EVENT (" + sUsername + ") : " + oArgs[1]);
        }
    }

    class UserLogConsoleException : LoggingHandler
    {
        public UserLogConsoleException(Core.OubHackMS parent) : base(parent)
        {
            handleKey = Level.USER_LOG_CONSOLE_EXCEPTION;
        }

        public override void onLog(params object[] oArgs)
        {
            if (oArgs.Length < 2) return;

            string sUsername = (string)oArgs[0];
            if (!Directory.Exists("users")) Directory.CreateDirectory("users");
            if (!Directory.Exists("users/" + sUsername)) Directory.CreateDirectory("users/" + sUsername);
            if (!Directory.Exists("users/" + sUsername + "/logs")) Directory.CreateDirectory("users/" + sUsername + "/logs");
            
            // Exception entries carry no USER EVENT prefix and end with two newlines, leaving a
            // blank line between entries.
            File.AppendAllText("users/" + sUsername + "/logs/exceptions.txt", DateTime.Now.ToString("[yyyy:MM:dd hh:mm:ss] ") + oArgs[1] + Environment.NewLine + Environment.NewLine);
        }
    }

    class UserLogFile : LoggingHandler
    {
        public UserLogFile(Core.OubHackMS parent) : base(parent)
        {
            handleKey = Level.USER_LOG_FILE;
        }

        public override void onLog(params object[] oArgs)
        {
            // Writes the same file line as UserLogConsole but prints nothing to the console.
            if (oArgs.Length < 2) return;

            string sUsername = (string)oArgs[0];
            if (!Directory.Exists("users")) Directory.CreateDirectory("users");
            if (!Directory.Exists("users/" + sUsername)) Directory.CreateDirectory("users/" + sUsername);
            if (!Directory.Exists("users/" + sUsername + "/logs")) Directory.CreateDirectory("users/" + sUsername + "/logs");

            string sText = "USER EVENT (" + sUsername + ") : " + oArgs[1];
            File.AppendAllText("users/" + sUsername + "/logs/event_log.txt", DateTime.Now.ToString("[yyyy:MM:dd hh:mm:ss] ") + sText + Environment.NewLine);
        }
    }

    class UserLogFileException : LoggingHandler
    {
        public UserLogFileException(Core.OubHackMS parent) : base(parent)
        {
            handleKey = Level.USER_LOG_FILE_EXCEPTION;
        }

        public override void onLog(params object[] oArgs)
        {
            if (oArgs.Length < 2) return;

            string sUsername = (string)oArgs[0];
            if (!Directory.Exists("users")) Directory.CreateDirectory("users");
            if (!Directory.Exists("users/" + sUsername)) Directory.CreateDirectory("users/" + sUsername);
            if (!Directory.Exists("users/" + sUsername + "/logs")) Directory.CreateDirectory("users/" + sUsername + "/logs");
            
            // Writes exactly what UserLogConsoleException writes, to the same exceptions.txt.
            File.AppendAllText("users/" + sUsername + "/logs/exceptions.txt", DateTime.Now.ToString("[yyyy:MM:dd hh:mm:ss] ") + oArgs[1] + Environment.NewLine + Environment.NewLine);
        }
    }
}
