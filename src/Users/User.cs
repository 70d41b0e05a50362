/*
 * Holds one account's database columns, plus the session ID, key and IV that a login assigns.
 */
namespace OubHackMS.Users
{
    class User
    {
        public string sUsername, sPassword, sBanAdmin, sBanReason, sIP;
        public long lSteamID, lSessionID;
        public byte[] bPermKey, bPermIV, bKey, bIV;
        public bool bIsBanned;
        public byte bBranch;
    }
}
