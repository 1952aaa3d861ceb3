namespace CTHostInstaller.Tests;

// A LocalMachine store that cannot be written makes the first CreateSubKey throw, so Main_Load
// hands the exception to writeError.
public class ErrorLogTests : IDisposable
{
    static readonly string Common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

    readonly HashSet<string> foldersBefore;
    // Every error.log in a logs folder under CommonApplicationData before the test, to put back.
    readonly Dictionary<string, byte[]> before;
    string? log;

    public ErrorLogTests()
    {
        foldersBefore = Directory.GetDirectories(Common).ToHashSet();
        before = foldersBefore.Select(LogIn).Where(File.Exists).ToDictionary(f => f, File.ReadAllBytes);
    }

    static string LogIn(string folder) => Path.Combine(folder, "logs", "error.log");

    // Runs with MONO_REGISTRY_PATH naming a plain file, checks that the program exits with code 1,
    // and returns the log entry that holds the file's name.
    (string Text, string Store, string Home) RunFailing()
    {
        string home = Host.NewDir();
        string store = Path.GetTempFileName();
        using var p = Host.Start(home, store, "chrome", "false");
        Assert.Equal(1, Host.Wait(p));
        foreach (string dir in Directory.GetDirectories(Common))
        {
            string file = LogIn(dir);
            string text = File.Exists(file) ? File.ReadAllText(file) : "";
            if (text.Contains(store))
            {
                log = file;
                return (text, store, home);
            }
        }
        throw new Exception("no entry in error.log");
    }

    [Fact]
    public void LogsTheMessageAndWritesNoUserKey()
    {
        var run = RunFailing();

        string[] lines = run.Text.Split('\n');
        int entry = Array.FindLastIndex(lines, l => l.StartsWith("Host ["));
        Assert.Contains(run.Store, lines[entry + 1]);
        Assert.Empty(Directory.GetFiles(run.Home, "values.xml", SearchOption.AllDirectories));
    }

    [Fact]
    public void AppendsUpToOneMillionBytesThenRestarts()
    {
        RunFailing();

        string full = new string('x', 1000000);
        File.WriteAllText(log!, full);
        string text = RunFailing().Text;
        Assert.StartsWith(full + "Host [", text);

        File.WriteAllText(log!, full + "x");
        text = RunFailing().Text;
        Assert.StartsWith("Host [", text);
        Assert.Single(text.Split('\n'), l => l.StartsWith("Host ["));
        Assert.DoesNotContain("x\n", text);
    }

    public void Dispose()
    {
        foreach (string folder in Directory.GetDirectories(Common).Except(foldersBefore))
            if (File.Exists(LogIn(folder))) Directory.Delete(folder, true);
        foreach (var old in before) File.WriteAllBytes(old.Key, old.Value);
        if (log != null && !before.ContainsKey(log) && File.Exists(log)) File.Delete(log);
    }
}
