/*
 * The desktop program's start: the provider opens the user store and shows the main window as Main
 * does, the worker saves the store (with its .bak) when it stops, and the next start restores it.
 */
using System;
using System.IO;
using System.Threading;
using FreeBusyLib;
using Xunit;
using ZalbeZaViewer;

namespace ZalbeZa.Tests.Viewer
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheMainWindowAndTheStoreSurvivesARestart()
        {
            string folder = Path.Combine(Path.GetTempPath(), "zv-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(folder, AppConstants.USER_DATA_FILE);

            ViewerUserDataProvider first = new ViewerUserDataProvider();
            first.Start(folder, AppConstants.USER_DATA_FILE);
            first.ShowApp();
            Assert.True(first.MainForm.Visible);
            first.UserDataStore.User.UserName = "Anna Example";
            first.MainForm.PrepareForShutdown();
            first.EndProcessing();
            first.MainForm.Dispose();
            for (int i = 0; i < 100 && !File.Exists(file + ".bak"); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(file) && File.Exists(file + ".bak"));

            ViewerUserDataProvider second = new ViewerUserDataProvider();
            second.Start(folder, AppConstants.USER_DATA_FILE);
            second.EndProcessing();
            Assert.Equal("Anna Example", second.UserDataStore.User.UserName);
        }
    }
}
