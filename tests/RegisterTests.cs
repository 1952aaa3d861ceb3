/*
 * Runs the program under Mono with a fresh registry per case and checks that it exits with code 0,
 * writing the manifest path for an accepted browser name and no registry value for any other
 * argument list.
 */
namespace CTHostInstaller.Tests;

public class RegisterTests
{
    [Theory]
    [InlineData("chrome", "Google\\Chrome", "CTMsgHostChrome.json")]
    [InlineData("msedge", "Microsoft\\Edge", "CTMsgHostEdge.json")]
    [InlineData("firefox", "Mozilla\\Firefox", "CTMsgHostFirefox.json")]
    [InlineData("sidekick", "Sidekick", "CTMsgHostChrome.json")]
    public void WritesTheManifestBesideTheExeIntoFourKeys(string browser, string parent, string manifest)
    {
        Assert.Equal(0, Host.Run(out string home, out string store, browser, "false"));

        string expected = Path.GetDirectoryName(Host.Exe) + "/" + manifest;
        // Two hives times two SOFTWARE roots make the four keys; a missing key reads as null and
        // fails the comparison.
        foreach (string hive in new[] { Host.LocalMachine(store), Host.CurrentUser(home) })
            foreach (string software in new[] { "SOFTWARE\\WOW6432Node\\", "SOFTWARE\\" })
                Assert.Equal(expected, Host.Read(hive, software + parent + "\\NativeMessagingHosts\\com.zenridex.zenridex"));
    }

    /// <summary>
    /// Cases: one argument, three arguments, an unknown browser, and a correct name in the wrong
    /// case.
    /// </summary>
    [Theory]
    [InlineData("chrome")]
    [InlineData("chrome", "false", "extra")]
    [InlineData("safari", "false")]
    [InlineData("Chrome", "false")]
    public void WritesNoKeyForWrongArguments(params string[] args)
    {
        Assert.Equal(0, Host.Run(out string home, out string store, args));

        // Any values.xml under either hive would mean some key got a value.
        Assert.Empty(Directory.GetFiles(home, "values.xml", SearchOption.AllDirectories));
        Assert.Empty(Directory.GetFiles(store, "values.xml", SearchOption.AllDirectories));
    }
}
