/*
 * Registers a native messaging host manifest for one browser named on the command line, optionally
 * kills that browser's running processes, and then ends the process. The designer half of this
 * partial form makes the window 8 by 8 pixels, minimized, without a control box or taskbar button,
 * and wires its Load event to Main_Load, so all the work runs during load. Main_Load writes the
 * same manifest path into four registry keys chosen by the browser argument, then may scan every
 * process for a matching executable path. Any exception escaping that work is passed to
 * writeError, which appends the message to a size-capped log file, and the exit code becomes 1
 * instead of 0.
 */
using System;
using System.Windows.Forms;

namespace CTHostInstaller
{
    public partial class Main : Form
    {
        /// <summary>
        /// Builds the form only; nothing is installed until the Load event fires, and
        /// InitializeComponent is what connects that event to Main_Load.
        /// </summary>
        public Main()
        {
            // Applies the tiny, minimized, taskbar-hidden settings, so the window stays out of the
            // user's way while Main_Load runs and exits the process.
            InitializeComponent();
        }

        /// <summary>
        /// Does the whole install in one pass: check the argument count, ensure the machine ComSpec
        /// variable, write four registry keys for the chosen browser, optionally kill matching
        /// processes, then exit with 0. Any exception along the way ends in logging and exit code
        /// 1.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            // One try wraps every step, so a failure in the environment change, any registry write
            // or the process scan abandons the rest of that case and goes straight to logging and
            // exit code 1.
            try
            {
                // GetCommandLineArgs includes the executable path at index 0, so a length of 3
                // means exactly two user arguments. With fewer or more, nothing is changed and the
                // process still exits with 0.
                if (Environment.GetCommandLineArgs().Length==3)
                {
                    // Argument 1 selects the switch case and argument 2 decides whether processes
                    // are killed; for example the arguments chrome true write the
                    // CTMsgHostChrome.json path and then kill processes whose path ends in the
                    // chrome folder's application\chrome.exe.
                    string[] args = Environment.GetCommandLineArgs();
                    string browser = args[1];
                    // Only the exact string true enables killing; True, TRUE, 1 or anything else
                    // leaves processes running, because string equality in C# is ordinal and
                    // case-sensitive.
                    string killProcess = args[2];
                    // Manifest file names are appended to this directory with no separator
                    // inserted, so a base directory of C:\App\ yields C:\App\CTMsgHostEdge.json;
                    // the result depends on the base directory ending with a backslash.
                    string currentPath = AppDomain.CurrentDomain.BaseDirectory;
                    // Reused for every key in the chosen case; each key is closed right after its
                    // single value is written, before the variable is reassigned to the next key.
                    Microsoft.Win32.RegistryKey key;
                    // Only the machine-level variable is checked; a user-level or process-level
                    // ComSpec does not count, so a machine lacking the system entry gets one even
                    // if a user has set their own.
                    if (Environment.GetEnvironmentVariable("ComSpec", EnvironmentVariableTarget.Machine) == null)
                    {
                        // Points ComSpec at cmd.exe under the Windows folder, for example
                        // C:\Windows\system32\cmd.exe when that folder is C:\Windows. Writing a
                        // machine variable needs administrative rights; if it throws, the outer
                        // catch logs it and no registry key is written at all.
                        Environment.SetEnvironmentVariable("ComSpec", Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\system32\\cmd.exe", EnvironmentVariableTarget.Machine);
                    }
                    // Each case writes one manifest path four times: the 32-bit view under
                    // WOW6432Node and the native view under LocalMachine, then the same two under
                    // CurrentUser. Labels are matched ordinally and case-sensitively; an unknown
                    // name matches no case, so nothing is registered and the exit code is still 0.
                    switch (browser)
                    {
                        // The three Edge channels, msedge, msedgebeta and msedgedev, write
                        // identical keys with the same CTMsgHostEdge.json path; the registry
                        // result is the same whichever is chosen, and only the kill step tells
                        // them apart.
                        case "msedge":
                            // CreateSubKey opens the key when it already exists, so running the
                            // installer again overwrites the default value instead of failing.
                            // Writing under LocalMachine needs administrative rights; if it
                            // throws, the three later writes and the kill step of this case are
                            // skipped.
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            // The empty value name sets the key's default value, which is where
                            // native messaging looks up the path of a host's JSON manifest.
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();
                            // The CurrentUser copies repeat the LocalMachine pair, so the same
                            // manifest path is reachable from either hive and from both registry
                            // views.
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();

                            // Killing runs only after all four keys have been written, so any
                            // failed write above means no process is touched.
                            if (killProcess == "true")
                            {
                                // Takes a single snapshot of every process; one that exits after
                                // this call stays in the array and simply fails inside the try
                                // below.
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    // Each entry is checked on its own, so one failure never stops
                                    // the scan of the remaining processes.
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // MainModule throws for processes this installer cannot
                                        // inspect, such as ones it lacks access to; the catch
                                        // skips them. The path is lowercased and tested against a
                                        // lowercase suffix, so C:\Program Files
                                        // (x86)\Microsoft\Edge\Application\msedge.exe matches,
                                        // while msedge.exe under an edge beta or edge dev folder
                                        // does not.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\microsoft\\edge\\application\\msedge.exe"))
                                        {
                                            // Kill ends the process at once without letting it
                                            // close normally; a failure here, such as the process
                                            // having exited already, is swallowed by the same
                                            // catch.
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Writes exactly the same four keys and Edge manifest path as the msedge
                        // case; only the executable suffix used for killing differs.
                        case "msedgebeta":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // The edge beta folder name must sit directly before
                                        // \application\msedge.exe, so stable and dev installs are
                                        // left running.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\microsoft\\edge beta\\application\\msedge.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Same registry writes as the other Edge channels; the kill step targets
                        // only the edge dev install folder.
                        case "msedgedev":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Edge\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostEdge.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // A stable install path ends in
                                        // \edge\application\msedge.exe and fails this suffix, so
                                        // only dev channel processes are killed.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\microsoft\\edge dev\\application\\msedge.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // The chrome, chromebeta, chromedev, brave, bravebeta, bravedev, opera,
                        // operabeta, operadev, operagx and vivaldi cases all write
                        // CTMsgHostChrome.json into the same four Google\Chrome keys, so the
                        // registry ends up identical whichever of them is chosen.
                        case "chrome":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                // Same snapshot-and-skip loop as the Edge cases; only the path
                                // test changes.
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Tracing two paths after lowercasing:
                                        // ...\google\chrome\application\chrome.exe matches, while
                                        // ...\google\chrome beta\application\chrome.exe fails
                                        // because the folder just before \application differs.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\google\\chrome\\application\\chrome.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Registry writes match the chrome case exactly; the kill step targets
                        // only the beta install folder.
                        case "chromebeta":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Requires the chrome beta folder right before
                                        // \application\chrome.exe, so stable and dev processes
                                        // survive.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\google\\chrome beta\\application\\chrome.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Same keys and manifest as chrome and chromebeta; only the dev folder
                        // suffix differs in the kill step.
                        case "chromedev":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Only paths ending in \google\chrome
                                        // dev\application\chrome.exe are killed.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\google\\chrome dev\\application\\chrome.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Writes the Google\Chrome keys, not keys of its own, with the Chrome
                        // manifest path.
                        case "brave":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // The text before \application must be exactly
                                        // brave-browser, so this does not match brave-browser-beta
                                        // or brave-browser-dev, which end with a different folder
                                        // name.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\bravesoftware\\brave-browser\\application\\brave.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Same Google\Chrome keys and Chrome manifest as brave; only the beta
                        // folder suffix differs in the kill step.
                        case "bravebeta":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // The -beta folder suffix keeps stable and dev installs
                                        // out of the kill.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\bravesoftware\\brave-browser-beta\\application\\brave.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Same registry writes as the other brave cases; the kill step targets
                        // only the -dev install folder.
                        case "bravedev":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Only paths ending in
                                        // brave-browser-dev\application\brave.exe are killed.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\bravesoftware\\brave-browser-dev\\application\\brave.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // The firefox, firefoxdev, firefoxnightly and librewolf cases write
                        // CTMsgHostFirefox.json into the four Mozilla\Firefox keys instead of the
                        // Google\Chrome ones.
                        case "firefox":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Matches paths such as C:\Program Files\Mozilla
                                        // Firefox\firefox.exe after lowercasing; the developer
                                        // edition and nightly folders end differently and are not
                                        // hit.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\mozilla firefox\\firefox.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Identical registry writes to the firefox case; only the kill suffix
                        // changes.
                        case "firefoxdev":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Only firefox.exe directly inside a folder named firefox
                                        // developer edition is killed.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\firefox developer edition\\firefox.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Same four Mozilla\Firefox keys and Firefox manifest as the other Firefox
                        // cases.
                        case "firefoxnightly":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Only firefox.exe directly inside a folder named firefox
                                        // nightly is killed.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\firefox nightly\\firefox.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // The opera cases use a regular expression instead of a fixed suffix, so
                        // the folders between the opera directory and opera.exe may vary.
                        case "opera":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // The pattern needs a \opera\ segment followed later by a
                                        // separate \opera.exe. c:\apps\opera\launcher\opera.exe
                                        // matches; c:\apps\opera beta\launcher\opera.exe has no
                                        // \opera\ segment and is skipped; c:\apps\opera\opera.exe
                                        // does not match either, since both backslashes would have
                                        // to be the same one. A new Regex is built for every
                                        // process.
                                        if (new System.Text.RegularExpressions.Regex(@".*\\opera\\.*\\opera\.exe").IsMatch(p.MainModule.FileName.ToLowerInvariant()))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Same Google\Chrome keys and Chrome manifest as opera; only the folder
                        // name in the kill pattern changes.
                        case "operabeta":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Requires an opera beta folder somewhere above a later
                                        // \opera.exe, so plain opera folders do not match.
                                        if (new System.Text.RegularExpressions.Regex(@".*\\opera beta\\.*\\opera\.exe").IsMatch(p.MainModule.FileName.ToLowerInvariant()))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Registry writes are the same as the other opera cases.
                        case "operadev":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Requires an opera developer folder segment followed by a
                                        // separate \opera.exe.
                                        if (new System.Text.RegularExpressions.Regex(@".*\\opera developer\\.*\\opera\.exe").IsMatch(p.MainModule.FileName.ToLowerInvariant()))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Registry writes are the same as the other opera cases.
                        case "operagx":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Requires an opera gx folder segment followed by a
                                        // separate \opera.exe; ToLowerInvariant lowers the path
                                        // the same way in every culture.
                                        if (new System.Text.RegularExpressions.Regex(@".*\\opera gx\\.*\\opera\.exe").IsMatch(p.MainModule.FileName.ToLowerInvariant()))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Writes the Google\Chrome keys with the Chrome manifest path, like the
                        // chrome case.
                        case "vivaldi":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Google\\Chrome\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Only vivaldi.exe in a vivaldi\application folder is
                                        // killed.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\vivaldi\\application\\vivaldi.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Uses its own Sidekick\NativeMessagingHosts keys but still points them at
                        // the Chrome manifest, CTMsgHostChrome.json.
                        case "sidekick":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Sidekick\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sidekick\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Sidekick\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Sidekick\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostChrome.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Only sidekick.exe in a sidekick\application folder is
                                        // killed.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\sidekick\\application\\sidekick.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                        // Registers under the Mozilla\Firefox keys with the Firefox manifest,
                        // exactly as the firefox cases do; only its kill suffix differs.
                        case "librewolf":
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\WOW6432Node\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();
                            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Mozilla\\Firefox\\NativeMessagingHosts\\com.zenridex.zenridex");
                            key.SetValue("", currentPath + "CTMsgHostFirefox.json");
                            key.Close();

                            if (killProcess == "true")
                            {
                                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
                                for (int index = 0; index < processes.Length; index++)
                                {
                                    System.Diagnostics.Process p = processes[index];
                                    try
                                    {
                                        // Only librewolf.exe directly inside a librewolf folder is
                                        // killed.
                                        if (p.MainModule.FileName.ToLower().EndsWith("\\librewolf\\librewolf.exe"))
                                        {
                                            p.Kill();
                                        }
                                    }
                                    catch (Exception) { continue; }
                                }
                            }
                            break;
                    }
                }
                // Reached after a finished case, an unknown browser name or a wrong argument
                // count, so exit code 0 alone does not show that anything was registered.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                // Only the exception message is recorded; its type and stack trace are not kept.
                // The form is hidden and cannot be closed, so the process ends here too.
                writeError(ex);
                // writeError catches its own failures, so this exit is reached even when the log
                // cannot be written.
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Records one entry per call in error.log under a logs folder in the common application
        /// data directory, creating the folder when it is missing and starting the file over once
        /// it has grown past the size limit.
        /// </summary>
        private void writeError(Exception e)
        {
            // CommonApplicationData is a machine-wide folder, so runs by every user share this one
            // log.
            string folderName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Cold Turkey\\logs";
            string filename = folderName + "\\error.log";
            // Appending is the default; only the size check below switches to overwriting.
            bool append = true;
            try
            {
                // Both branches write the same entry; the second only creates the missing folder
                // first, and in that case no file exists yet, so append has no effect there.
                if (System.IO.Directory.Exists(folderName))
                {
                    // A file over 1,000,000 bytes is overwritten instead: at 1,000,001 bytes the
                    // next entry starts a fresh file holding just that entry, while at exactly
                    // 1,000,000 bytes it is still appended to. The check runs before writing, so
                    // the file can pass the limit by one entry.
                    if (System.IO.File.Exists(filename) && new System.IO.FileInfo(filename).Length > 1000000) append = false;
                    // The using block flushes and closes the file even when WriteLine throws.
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filename, append))
                    {
                        // Each entry is the line Host [timestamp] followed by the exception
                        // message on the next line; the timestamp is local time in the current
                        // culture's default format.
                        sw.WriteLine("Host [" + DateTime.Now + "]" + Environment.NewLine + e.Message);
                    }
                }
                else
                {
                    // CreateDirectory also creates any missing parent folder, so a fresh machine
                    // gets the whole path in one call.
                    System.IO.Directory.CreateDirectory(folderName);
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filename, append))
                    {
                        sw.WriteLine("Host [" + DateTime.Now + "]" + Environment.NewLine + e.Message);
                    }
                }

            }
            catch (Exception ex)
            {
                // Reports the logging failure's own message, not the original exception's, so the
                // original message is then not stored anywhere.
                Console.WriteLine("Host [" + DateTime.Now + "]" + Environment.NewLine + ex.Message);
            }
        }
    }
}
