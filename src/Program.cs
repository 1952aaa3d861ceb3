using System;
using System.Windows.Forms;

namespace CTHostInstaller
{
    static class Program
    {
        /// <summary>
        /// The usual Windows Forms start. Main takes no arguments; Main_Load reads its own from
        /// Environment.GetCommandLineArgs().
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }
    }
}
