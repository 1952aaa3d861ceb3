using System.Diagnostics;
using System.Xml.Linq;

namespace CTHostInstaller.Tests;

/// <summary>Starts the built CTHostInstaller.exe with mono, as a user starts it, and reads Mono's registry.</summary>
static class Host
{
    public static readonly string Exe = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src/bin/Release/net48/CTHostInstaller.exe"));

    public static string NewDir() => Directory.CreateTempSubdirectory().FullName;

    /// <summary>Starts the program with its own HOME (CurrentUser) and MONO_REGISTRY_PATH (LocalMachine).</summary>
    public static Process Start(string home, string store, params string[] args)
    {
        var info = new ProcessStartInfo("mono") { UseShellExecute = false };
        info.ArgumentList.Add(Exe);
        foreach (string a in args) info.ArgumentList.Add(a);
        info.Environment["HOME"] = home;
        info.Environment["MONO_REGISTRY_PATH"] = store;
        info.Environment["MONO_IOMAP"] = "all";
        return Process.Start(info)!;
    }

    /// <summary>Runs the program in a fresh registry and returns its exit code.</summary>
    public static int Run(out string home, out string store, params string[] args)
    {
        home = NewDir();
        store = NewDir();
        using var p = Start(home, store, args);
        return Wait(p);
    }

    /// <summary>Waits up to a minute for the program to exit and returns its exit code; ends it and throws if it does not.</summary>
    public static int Wait(Process p)
    {
        if (!p.WaitForExit(60000))
        {
            p.Kill(true);
            throw new TimeoutException("CTHostInstaller did not exit");
        }
        return p.ExitCode;
    }

    /// <summary>The default value of a key, or null when Mono keeps no values.xml for it.</summary>
    public static string? Read(string hive, string key)
    {
        string file = Path.Combine(hive, key.ToLowerInvariant().Replace('\\', '/'), "values.xml");
        if (!File.Exists(file)) return null;
        return XDocument.Load(file).Root!.Elements("value").Single(v => (string?)v.Attribute("name") == "").Value;
    }

    public static string LocalMachine(string store) => Path.Combine(store, "LocalMachine");

    public static string CurrentUser(string home) => Path.Combine(home, ".mono", "registry", "CurrentUser");
}
