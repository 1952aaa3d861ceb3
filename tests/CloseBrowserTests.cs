using System.Diagnostics;

namespace CTHostInstaller.Tests;

// All runs with "true" stay in this class, so no other test's run meets a stand-in.
public class CloseBrowserTests : IDisposable
{
    readonly string dir = Host.NewDir();
    readonly List<Process> standIns = new();

    // A copy of /bin/sleep whose file name ends in the browser's Windows path; Mono reports that
    // name as the process's MainModule.FileName.
    Process StandIn(string windowsPath)
    {
        string file = Path.Combine(dir, windowsPath);
        File.Copy("/bin/sleep", file);
        Process p = Process.Start(file, "600");
        standIns.Add(p);
        return p;
    }

    [Fact]
    public void EndsOnlyThatBrowserAndOnlyForExactlyTrue()
    {
        Process chrome = StandIn(@"C:\Program Files\Google\Chrome\Application\chrome.exe");
        Process beta = StandIn(@"C:\Program Files\Google\Chrome Beta\Application\chrome.exe");

        Assert.Equal(0, Host.Run(out _, out _, "chrome", "false"));
        Assert.Equal(0, Host.Run(out _, out _, "chrome", "True"));
        Assert.False(chrome.WaitForExit(500));

        Assert.Equal(0, Host.Run(out _, out _, "chrome", "true"));
        Assert.True(chrome.WaitForExit(5000));
        Assert.False(beta.WaitForExit(500));
    }

    [Fact]
    public void EndsOperaByPattern()
    {
        Process opera = StandIn(@"C:\Program Files\Opera\95.0\opera.exe");

        Assert.Equal(0, Host.Run(out _, out _, "opera", "true"));
        Assert.True(opera.WaitForExit(5000));
    }

    public void Dispose()
    {
        foreach (Process p in standIns)
        {
            if (!p.HasExited) p.Kill();
            p.Dispose();
        }
        Directory.Delete(dir, true);
    }
}
