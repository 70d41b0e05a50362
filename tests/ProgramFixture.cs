using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

using Xunit;

// Starts the built program in a temporary working folder and talks to its console.
public class ProgramFixture : IDisposable
{
    public string sFolder = Path.Combine(Path.GetTempPath(), "oubhackms-" + Guid.NewGuid().ToString("N"));
    private Process process;
    private StringBuilder sbOutput = new StringBuilder();

    public ProgramFixture() : this("exec {0}") { }

    // sStart is the shell command that starts the program, which stands in it as {0}
    internal ProgramFixture(string sStart)
    {
        Directory.CreateDirectory(sFolder);

        string sProgram = "dotnet " + Path.Combine(AppContext.BaseDirectory, "OubHackMS.dll");
        ProcessStartInfo info = new ProcessStartInfo("sh", new[] { "-c", string.Format(sStart, sProgram) });
        info.WorkingDirectory = sFolder;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;

        process = Process.Start(info);
        process.OutputDataReceived += (o, e) => { lock (sbOutput) sbOutput.AppendLine(e.Data); };
        process.BeginOutputReadLine();

        waitFor(0, "Console loaded!");
        Thread.Sleep(500);
    }

    public string output()
    {
        lock (sbOutput) return sbOutput.ToString();
    }

    public string waitFor(int iFrom, string sText)
    {
        for (int i = 0; i < 200 && output().IndexOf(sText, iFrom) < 0; i++)
            Thread.Sleep(50);

        Assert.Contains(sText, output().Substring(iFrom));
        return output().Substring(iFrom);
    }

    // types a command and returns what the console printed after it, once sExpect is among it
    public string run(string sCommand, string sExpect)
    {
        int iFrom = output().Length;
        process.StandardInput.WriteLine(sCommand);

        return waitFor(iFrom, sExpect);
    }

    public void Dispose()
    {
        process.Kill(true);
        process.WaitForExit();
        Directory.Delete(sFolder, true);
    }
}
