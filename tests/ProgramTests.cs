/*
 * Tests drive the running program in two ways: they type console commands through ProgramFixture,
 * and they send binary packets over TCP port 8800. Each packet is a 16-bit index followed by
 * fields written by BinaryWriter. Facts in ProgramTests share one process and database, so each
 * creates its own uniquely named user. DatabaseDownTests and ClosedInputTests start their own
 * program inside a separate network namespace.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using MySql.Data.MySqlClient;
using Xunit;

/// <summary>
/// The class fixture starts one program that every fact in this class shares.
/// </summary>
public class ProgramTests : IClassFixture<ProgramFixture>
{
    private ProgramFixture program;

    public ProgramTests(ProgramFixture program)
    {
        this.program = program;
    }

    private string newUser(string sPassword, string sSteamID)
    {
        // Eight random hex characters keep names apart across facts and runs that share the
        // database.
        string sName = "test_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // run waits for the confirmation, so the row exists before the test goes on.
        program.run("user add " + sName + " " + sPassword + " " + sSteamID, "User '" + sName + "' added!");
        return sName;
    }

    private static TcpClient connect()
    {
        TcpClient client = new TcpClient("127.0.0.1", 8800);
        // A ten-second receive timeout makes a missing answer fail the test instead of hanging it.
        client.ReceiveTimeout = 10000;
        return client;
    }

    // sends a login packet and returns the answer's first field; on false, sMessage holds the reason
    private static bool login(NetworkStream str, string sName, string sPassword, out string sMessage)
    {
        BinaryWriter writer = new BinaryWriter(str);
        // A login packet is index 1, then the name and the password as length-prefixed strings,
        // then a single zero byte.
        writer.Write((short)1);
        writer.Write(sName);
        writer.Write(sPassword);
        writer.Write((byte)0);

        BinaryReader reader = new BinaryReader(str);
        // A false answer carries a reason string. On true, readSession must read the rest before
        // anything else is read from the stream.
        bool bOk = reader.ReadBoolean();
        sMessage = bOk ? null : reader.ReadString();
        return bOk;
    }

    // reads the rest of a login's true answer and returns its session ID
    private static long readSession(NetworkStream str, long lSteamID)
    {
        BinaryReader reader = new BinaryReader(str);
        // The key and IV each come as an Int32 length followed by that many bytes. Their sizes, 32
        // and 16, match what doLogin generates. The session ID and the echoed Steam ID follow
        // them.
        Assert.Equal(32, reader.ReadBytes(reader.ReadInt32()).Length);
        Assert.Equal(16, reader.ReadBytes(reader.ReadInt32()).Length);
        long lSessionID = reader.ReadInt64();
        Assert.Equal(lSteamID, reader.ReadInt64());

        return lSessionID;
    }

    private static bool logout(NetworkStream str, long lSessionID)
    {
        BinaryWriter writer = new BinaryWriter(str);
        // A logout packet is index 2 followed by the 64-bit session ID, and the answer is a single
        // bool.
        writer.Write((short)2);
        writer.Write(lSessionID);

        return new BinaryReader(str).ReadBoolean();
    }

    [Fact]
    public void startLoadsEveryClassAndListens()
    {
        string sOutput = program.output();
        foreach (string sName in new[] { "Logger", "MySQL", "UserDB", "ServerHandler", "Console" })
            Assert.Matches(new Regex(@"^\[\d\d:\d\d:\d\d\] " + sName + " loaded!", RegexOptions.Multiline), sOutput);
        Assert.DoesNotContain("FATAL ERROR", sOutput);
        // The log path is relative to the fixture's temporary working folder.
        Assert.Contains("Console loaded!", File.ReadAllText(Path.Combine(program.sFolder, "logs/event_log.txt")));

        using (TcpClient client = connect())
            Assert.True(client.Connected);
    }

    [Fact]
    public void cryptoDoMd5HashesTheJoinedWords()
    {
        program.run("crypto do_md5 hello world", "5eb63bbbe01eeed093cb22bb8f5acdc3");
    }

    [Fact]
    public void unknownCommandIsReported()
    {
        program.run("foo bar", "Command or module 'foo' not found");
    }

    [Fact]
    public void userCommandsWithoutArgumentsPrintTheirUsage()
    {
        // "user add a b" lacks the Steam ID, and the other commands lack a name, so each prints
        // its usage.
        program.run("user add a b", "Usage : user add <name> <pass> <sid>");
        program.run("user remove", "Usage : user remove <name>");
        program.run("user info", "Usage : user info <name>");
        program.run("user query", "Usage : user query <name>");
    }

    [Fact]
    public void userAddStoresTheRowThatQueryShows()
    {
        string sName = newUser("secret", "76561198000000001");

        string sOutput = program.run("user query " + sName, "MD5 password");
        Assert.Contains("Steam ID : 76561198000000001", sOutput);
        // query shows the stored password as an MD5 digest, not as the plain text.
        Assert.Contains("MD5 password : 5eb65d433a752f20d1da4eb86c784c8a", sOutput);
    }

    [Fact]
    public void userAddOfDuplicateOrBadSteamIDIsAnError()
    {
        string sName = newUser("pw", "1");

        // A second add with a taken name must fail, and so must a Steam ID that long.Parse
        // rejects. The next command shows the console still answers afterwards.
        program.run("user add " + sName + " pw 2", "ERROR : ");
        program.run("user add other_" + sName + " pw notanumber", "ERROR : ");
        program.run("crypto do_md5 a b", "0cc9cd4dd26c5137b675a0d819cb9ab0");
    }

    [Fact]
    public void userRemoveDeletesTheRow()
    {
        string sName = newUser("pw", "1");

        program.run("user remove " + sName, "User '" + sName + "' removed!");
        program.run("user query " + sName, "User not found!");
    }

    [Fact]
    public void loginGivesASessionThatInfoShows()
    {
        string sName = newUser("secret", "4242");

        using (TcpClient client = connect())
        {
            NetworkStream str = client.GetStream();
            Assert.True(login(str, sName, "secret", out _));
            long lSessionID = readSession(str, 4242);

            // user info reports the session ID that the login handed out.
            program.run("user info " + sName, "Session ID : " + lSessionID);
        }

        // Searching from 0 covers all output so far. The event is also written to the user's own
        // log under users/<name>.
        program.waitFor(0, "USER EVENT (" + sName + ") : Logged in.");
        Assert.Contains("Logged in.", File.ReadAllText(Path.Combine(program.sFolder, "users", sName, "logs/event_log.txt")));
    }

    [Fact]
    public void loginsAtOnceAllGetASession()
    {
        string sName = newUser("secret", "1");

        // Ten overlapping logins of one name all succeed; each one replaces the previous cached
        // session under UserDB's lock. LongRunning gives each task its own thread, so the logins
        // really overlap.
        Task<bool>[] tLogins = new Task<bool>[10];
        for (int i = 0; i < tLogins.Length; i++)
            tLogins[i] = Task.Factory.StartNew(() =>
            {
                using (TcpClient client = connect())
                    return login(client.GetStream(), sName, "secret", out _);
            }, TaskCreationOptions.LongRunning);

        Assert.All(tLogins, t => Assert.True(t.Result));
    }

    [Fact]
    public void loginRefusesBadPasswordAndUnknownName()
    {
        string sName = newUser("secret", "1");
        string sMessage;

        using (TcpClient client = connect())
        {
            Assert.False(login(client.GetStream(), sName, "wrong", out sMessage));
            // A wrong password and an unknown name get the same message, because doLogin returns
            // false in both cases.
            Assert.Equal("Bad username or password.", sMessage);

            // A refused login leaves the connection open, so the same stream can carry another
            // packet.
            Assert.False(login(client.GetStream(), "no_" + sName, "secret", out sMessage));
            Assert.Equal("Bad username or password.", sMessage);
        }
    }

    [Fact]
    public void loginRefusesABannedUser()
    {
        string sName = newUser("secret", "1");

        // The ban is set directly on the row in the database.
        using (MySqlConnection connection = new MySqlConnection("Server=127.0.0.1;Database=oubliette;Uid=oubliette;Pwd=<password>"))
        {
            connection.Open();
            MySqlCommand command = new MySqlCommand("UPDATE users SET banned = TRUE, ban_admin = @admin, ban_reason = @reason WHERE username = @name", connection);
            command.Parameters.AddWithValue("@admin", "admin");
            command.Parameters.AddWithValue("@reason", "cheating");
            command.Parameters.AddWithValue("@name", sName);
            command.ExecuteNonQuery();
        }

        string sMessage;
        using (TcpClient client = connect())
        {
            Assert.False(login(client.GetStream(), sName, "secret", out sMessage));
            // the refusal is written before the session is dropped: a next answer on this connection comes after it
            Assert.False(logout(client.GetStream(), 0));
        }

        // The refusal message is built from the row's ban_admin and ban_reason.
        Assert.Equal("Banned by admin for : 'cheating'.", sMessage);
        // After a refused login, no session for the user remains.
        program.run("user info " + sName, "User not found!");
    }

    [Fact]
    public void logoutEndsTheSession()
    {
        string sName = newUser("secret", "1");

        using (TcpClient client = connect())
        {
            NetworkStream str = client.GetStream();
            Assert.True(login(str, sName, "secret", out _));
            long lSessionID = readSession(str, 1);

            Assert.True(logout(str, lSessionID));
            // The session is gone after the first logout, so the same ID is refused the second
            // time.
            Assert.False(logout(str, lSessionID));
        }

        program.waitFor(0, "USER EVENT (" + sName + ") : Logged out.");
        program.run("user info " + sName, "User not found!");
    }

    [Fact]
    public void unknownPacketIndexClosesTheConnection()
    {
        using (TcpClient client = connect())
        {
            new BinaryWriter(client.GetStream()).Write((short)99);
            // Read returns 0 once the server closes the connection. Index 99 has no handler, so
            // onClient leaves its loop and closes the stream.
            Assert.Equal(0, client.GetStream().Read(new byte[1], 0, 1));
        }
    }
}

public class DatabaseDownTests
{
    [Fact]
    public void startWithoutTheDatabaseReportsAFatalErrorAndGoesOn()
    {
        // a network namespace of its own has no MariaDB on 127.0.0.1
        using (ProgramFixture program = new ProgramFixture("exec unshare -n sh -c 'ip link set lo up && exec {0}'"))
        {
            // The fatal error is printed at start, yet the console still runs. Database commands
            // report an error, while commands that need no database still work.
            Assert.Contains("FATAL ERROR : ", program.output());
            Assert.DoesNotContain("removed!", program.run("user remove a", "ERROR : "));
            program.run("crypto do_md5 a b", "0cc9cd4dd26c5137b675a0d819cb9ab0");
        }
    }
}

public class ClosedInputTests
{
    [Fact]
    public void startWithClosedInputGoesOn()
    {
        // a network namespace of its own keeps port 8800 free for the other tests
        using (ProgramFixture program = new ProgramFixture("exec unshare -n sh -c 'ip link set lo up && {0} </dev/null; echo exited'"))
        {
            // exited is echoed only once the program ends, so its absence after a second shows the
            // program keeps running after its input reaches end of file.
            Thread.Sleep(1000);
            Assert.DoesNotContain("exited", program.output());
        }
    }
}
