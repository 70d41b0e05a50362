using System.Security.Cryptography;

using OubHackMS.Core;
using OubHackMS.Crypto;

namespace OubHackMS
{
    class Program
    {
        static void Main(string[] args)
        {
            OubHackMS.Core.OubHackMS m = new OubHackMS.Core.OubHackMS();
        }
    }
}
