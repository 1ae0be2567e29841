/*
 * Starts the desktop program: opens the user store under the user's application data folder,
 * shows the main window and runs the message loop until Tools > Exit.
 */
using System;
using System.IO;
using System.Windows.Forms;

using FreeBusyLib;

namespace ZalbeZaViewer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            ViewerUserDataProvider provider = new ViewerUserDataProvider();
            provider.Start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                AppConstants.USER_DATA_DIRECTORY), AppConstants.USER_DATA_FILE);
            provider.ShowApp();
            Application.AddMessageFilter(provider.MainForm);
            Application.Run();
        }
    }
}
