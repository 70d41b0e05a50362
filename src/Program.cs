/*
 * Starts the server by constructing the core, which loads its modules in its constructor.
 */
using System.Security.Cryptography;

using OubHackMS.Core;
using OubHackMS.Crypto;

namespace OubHackMS
{
    class Program
    {
        static void Main(string[] args)
        {
            new Core.OubHackMS();
        }
    }
}
