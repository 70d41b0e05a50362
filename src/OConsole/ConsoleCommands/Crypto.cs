/*
 * Adds a console command that prints the MD5 hex digest of the words typed after it.
 */
using System;
using System.Security.Cryptography;
using OubHackMS.Core;
using OubHackMS.Crypto;

namespace OubHackMS.OConsole.ConsoleCommands
{
    class Crypto : CommandPackage
    {
        public Crypto(Core.OubHackMS parent) : base(parent)
        {
            dCommands.Add("crypto/do_md5/", commandDoMD5);
        }

        private bool commandDoMD5(string sCommand, string[] sArgs)
        {
            // Words are joined with single spaces and the trailing space is removed, so crypto
            // do_md5 a b hashes "a b"; with no words the empty string is hashed.
            string sBuilder = "";
            for (int i = 0; i < sArgs.Length; i++)
            {
                sBuilder += sArgs[i] + " ";
            }
            if (sBuilder.Length > 0)
                sBuilder = sBuilder.Substring(0, sBuilder.Length - 1);

            Console.WriteLine(MD5L.sComputeHash(sBuilder));

            return true;
        }
    }
}
