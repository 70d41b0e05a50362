/*
 * Adds the user add, remove, query and info console commands. Each checks its argument count,
 * prints usage when too few are given, and prints its result to the console. add passes the
 * password to Login as its MD5 hex digest. info reads a user through UserDB.getByName and also
 * prints session, IP and AES key material. query reads through UserDB.getFromDB and prints only
 * name, Steam ID, password hash and ban details. Every handler returns true.
 */
using System;

using OubHackMS.Core;
using OubHackMS.Users;
using OubHackMS.Crypto;

namespace OubHackMS.OConsole.ConsoleCommands
{
    class User : CommandPackage
    {
        UserDB userdb;

        public User(Core.OubHackMS parent) : base(parent)
        {
            dCommands.Add("user/add/", commandAdd);
            dCommands.Add("user/remove/", commandRemove);
            dCommands.Add("user/query/", commandQuery);
            dCommands.Add("user/info/", commandInfo);

            // Looked up once at construction, so the UserDB module must already be registered when
            // this package is built.
            userdb = (UserDB)parent.GetClass("UserDB");
        }

        private bool commandAdd(string sCommand, string[] sArgs)
        {
            // Words after the third are ignored.
            if (sArgs.Length < 3)
            {
                Console.WriteLine("Usage : user add <name> <pass> <sid>");
            }
            else
            {
                try
                {
                    // Only the MD5 hex of the password is passed on, never the typed text.
                    Login.addUser(sArgs[0], MD5L.sComputeHash(sArgs[1]), sArgs[2]);
                    Console.WriteLine("User '" + sArgs[0] + "' added!");
                }
                catch(Exception e)
                {
                    Console.WriteLine("ERROR : " + e.Message);
                }
            }

            return true;
        }

        private bool commandRemove(string sCommand, string[] sArgs)
        {
            if (sArgs.Length < 1)
            {
                Console.WriteLine("Usage : user remove <name>");
            }
            else
            {
                // This call is not wrapped in try, so a failure here reaches ConsoleHandler's
                // catch and is printed there as ERROR.
                Login.removeUser(sArgs[0]);

                Console.WriteLine("User '" + sArgs[0] + "' removed!");
            }

            return true;
        }

        private bool commandInfo(string sCommand, string[] sArgs)
        {
            if (sArgs.Length < 1)
            {
                Console.WriteLine("Usage : user info <name>");
            }
            else
            {
                Users.User u = userdb.getByName(sArgs[0]);
                if (u != null)
                {
                    Console.WriteLine(" = === = " + u.sUsername + " = === = ");
                    Console.WriteLine("\tSteam ID : " + u.lSteamID);
                    Console.WriteLine("\tSession ID : " + u.lSessionID);
                    Console.WriteLine("\tIP : " + u.sIP);

                    string sKey = "", sIV = "", sPermK = "", sPermIV = "";
                    // The x format prints bytes without a leading zero, so 10 prints as a and 160
                    // as a0; the spaces keep the bytes apart.
                    for(int i = 0; i < u.bKey.Length; i++) { sKey += u.bKey[i].ToString("x") + " "; }
                    for (int i = 0; i < u.bIV.Length; i++) { sIV += u.bIV[i].ToString("x") + " "; }
                    for (int i = 0; i < u.bPermKey.Length; i++) { sPermK += u.bPermKey[i].ToString("x") + " "; }
                    for (int i = 0; i < u.bPermIV.Length; i++) { sPermIV += u.bPermIV[i].ToString("x") + " "; }

                    Console.WriteLine("\tAES Key : " + sKey);
                    Console.WriteLine("\tAES IV : " + sIV);
                    Console.WriteLine("\tAES Perm Key : " + sPermK);
                    Console.WriteLine("\tAES Perm IV : " + sPermIV);
                    Console.WriteLine("\tMD5 password : " + u.sPassword);
                    
                    // Ban details are printed only for banned users.
                    if (u.bIsBanned)
                    {
                        Console.WriteLine("\tBan admin : " + u.sBanAdmin);
                        Console.WriteLine("\tBan reason : " + u.sBanReason);
                    }
                }
                else
                {
                    Console.WriteLine("User not found!");
                }
            }

            return true;
        }

        private bool commandQuery(string sCommand, string[] sArgs)
        {
            if (sArgs.Length < 1)
            {
                Console.WriteLine("Usage : user query <name>");
            }
            else
            {
                try
                {
                    Users.User u = userdb.getFromDB(sArgs[0]);
                    if (u != null)
                    {
                        Console.WriteLine(" = === = " + u.sUsername + " = === = ");
                        Console.WriteLine("\tSteam ID : " + u.lSteamID);
                        Console.WriteLine("\tMD5 password : " + u.sPassword);

                        if (u.bIsBanned)
                        {
                            Console.WriteLine("\tBan admin : " + u.sBanAdmin);
                            Console.WriteLine("\tBan reason : " + u.sBanReason);
                        }
                    }
                    else
                    {
                        Console.WriteLine("User not found!");
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("ERROR : " + e.Message);
                }
            }

            return true;
        }
    }
}
