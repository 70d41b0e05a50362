/*
 * Reads console lines on a background thread and runs them against the registered command
 * packages. The constructor starts two threads. One waits briefly, then builds the User and Crypto
 * packages; the other loops on Console.ReadLine until input ends and prints any exception a
 * command throws. Each line is split on spaces and matched against each package by growing word
 * prefixes.
 */
using System;
using System.Collections.Generic;

using OubHackMS.Core;
using OubHackMS.Logging;
using OubHackMS.OConsole.ConsoleCommands;

namespace OubHackMS.OConsole
{
    class ConsoleHandler : LinkedClass
    {
        private List<CommandPackage> lPackages = new List<CommandPackage>();

        /// <summary>
        /// Packages are tried in registration order, and within one package the shortest matching
        /// prefix wins; the words after it become the arguments. Example: user add bob pw 7 checks
        /// user/, then user/add/, which matches, so the handler gets [bob, pw, 7]. Repeated spaces
        /// make empty words, so user  add builds user// and matches nothing.
        /// </summary>
        private void onCommand(string sCommand)
        {
            string[] args = sCommand.Split(' ');

            for(int i = 0; i < lPackages.Count; i++)
            {
                CommandPackage cPackage = lPackages[i];
                string sCommandString = "";

                for(int c = 0; c < args.Length; c++)
                {
                    sCommandString += args[c] + "/";

                    if(cPackage.dCommands.ContainsKey(sCommandString))
                    {
                        string[] cArgs = new string[args.Length - c - 1];

                        for(int a = c + 1; a <= args.Length - 1; a++)
                        {
                            cArgs[a - c - 1] = args[a];
                        }

                        cPackage.dCommands[sCommandString].Invoke(sCommand, cArgs);
                        return;
                    }
                }
            }

            // An empty line splits into one empty word and also ends up here.
            parent.Log(Level.PRINT, "Command or module '" + args[0] + "' not found");
        }

        private void registerCommandPackage(CommandPackage cPackage)
        {
            lPackages.Add(cPackage);
        }

        public ConsoleHandler()
        {
            // The packages are built from parent, which Link sets only after this constructor
            // returns; the short sleep gives it time to be set first.
            new System.Threading.Thread(() => {
                System.Threading.Thread.Sleep(100);
                registerCommandPackage(new User(parent));
                registerCommandPackage(new ConsoleCommands.Crypto(parent));
            }).Start();

            new System.Threading.Thread(() =>
            {
                string sCommand;
                while ((sCommand = Console.ReadLine()) != null)
                {
                    try
                    {
                        onCommand(sCommand);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("ERROR : " + e.Message);
                    }
                }
            }).Start();
        }
    }
}
