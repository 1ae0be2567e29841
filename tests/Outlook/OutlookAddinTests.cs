/*
 * The Outlook add-in (NorriTo) loaded by the host example's Outlook: at startup the Read URL and
 * every calendar's busy time, a rewrite on an added appointment, the desktop program's Outlook
 * calendar (OutlookProperties, CalendarProviderOutlook) reading the file the add-in wrote, and the
 * toolbar button. ApplicationData is a temporary folder for each test (XDG_CONFIG_HOME, read by
 * Mono on each lookup); the collection keeps other tests that use ApplicationData from running
 * alongside.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FreeBusyLib.Data;
using FreeBusyLib.UI.UserControls;
using Microsoft.Win32;
using OutlookHost;
using Xunit;

namespace ZalbeZa.Tests.Outlook
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, which keeps the XDG_CONFIG_HOME
    /// change made here from reaching other ApplicationData tests.
    /// </summary>
    [Collection("ApplicationData")]
    public class OutlookAddinTests : IDisposable
    {
        // A calendar inside a mail folder, one inside a calendar, a second store; all four busy
        // states; a leave that began before the add-in's range; a daily meeting.
        const string Data =
            "store|Mailbox\nfolder|Mailbox/Inbox|mail\nfolder|Mailbox/Inbox/Team|calendar\n" +
            "folder|Mailbox/Calendar|calendar\nfolder|Mailbox/Calendar/Trips|calendar\n" +
            "store|Archive\nfolder|Archive/Old|calendar\n" +
            "appt|Mailbox/Calendar|0T09:00|0T10:00|busy|a\n" +
            "appt|Mailbox/Calendar|0T11:00|0T12:00|free|b\n" +
            "appt|Mailbox/Calendar|+1T09:00|+1T10:00|tentative|c\n" +
            "appt|Mailbox/Calendar|-30T08:00|+20T18:00|oof|d\n" +
            "appt|Mailbox/Inbox/Team|0T14:00|0T15:00|busy|e|FREQ=DAILY;COUNT=3\n";

        readonly string _folder = Path.Combine(Path.GetTempPath(), "outlook-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved so that Dispose can put back the previous value; a null value removes the
        /// variable.
        /// </summary>
        readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        OutlookApplication _app;
        /// <summary>
        /// Both are set by StartOutlook, so tests that call AddAppointment or Click must run it
        /// first.
        /// </summary>
        NorriTo.AddinModule _module;

        public OutlookAddinTests()
        {
            Directory.CreateDirectory(_folder);
            // Set before StartOutlook so that the add-in writes under this test's own folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
            Directory.Delete(_folder, true);
        }

        OutlookData StartOutlook()
        {
            File.WriteAllText(Path.Combine(_folder, "outlook.txt"), Data);
            _app = DataFile.Load(Path.Combine(_folder, "outlook.txt"));
            // Taken before the add-in starts, so WaitForSnapshots returns data written after this
            // moment and not an older snapshot.
            DateTime started = DateTime.Now;
            _module = OutlookHost.Program.Start(_app);
            return OutlookHost.Program.WaitForSnapshots(started);
        }

        static string[] Blocks(OutlookData data, string calendar)
        {
            // Single picks the calendar by its display name and throws if none or several match;
            // the yyyy-MM-dd HH:mm text sorts in time order, so sorting it orders the blocks by
            // start.
            return data.Calendars.Cast<OutlookCalendar>().Single(c => c.ToString() == calendar).FreeBusyData.FreeBusyBlocks
                .Cast<FreeBusyBlock>().Select(b => b.Start.ToString("yyyy-MM-dd HH:mm") + "/" + b.Stop.ToString("yyyy-MM-dd HH:mm"))
                .OrderBy(s => s).ToArray();
        }

        static string Block(string start, string stop)
        {
            // Uses the same relative notation as Data, so "+1T09:00" is 09:00 tomorrow on whatever
            // day the test runs.
            return DataFile.ParseDate(start).ToString("yyyy-MM-dd HH:mm") + "/" + DataFile.ParseDate(stop).ToString("yyyy-MM-dd HH:mm");
        }

        [Fact]
        public void Startup_SetsReadUrlAndWritesEveryCalendarsBusyTime()
        {
            OutlookData data = StartOutlook();

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Office\\16.0\\Outlook\\Options\\Calendar\\Internet Free/Busy"))
            {
                // The Read URL points at the ZalbeZa3 folder under the test's ApplicationData,
                // with the %NAME% and %SERVER% placeholders forming the .vfb file name.
                Assert.Equal(Path.Combine(_folder, "ZalbeZa3", "%NAME%@%SERVER%.vfb"), key.GetValue("Read URL"));
                Assert.Equal(0, key.GetValue("ShowSignupAlert"));
            }
            // Calendar folders are listed from both stores, including nested ones; the mail folder
            // Inbox is not.
            Assert.Equal(new[] { "Calendar", "Old", "Team", "Trips" }, data.Calendars.Cast<OutlookCalendar>().Select(c => c.ToString()).OrderBy(n => n));
            // The free item is left out; the leave that began 30 days ago is still running.
            Assert.Equal(new[] { Block("-30T08:00", "+20T18:00"), Block("0T09:00", "0T10:00"), Block("+1T09:00", "+1T10:00") }.OrderBy(s => s), Blocks(data, "Calendar"));
            // The daily rule with COUNT=3 expands to the 14:00-15:00 meeting today, tomorrow and
            // the day after.
            Assert.Equal(new[] { Block("0T14:00", "0T15:00"), Block("+1T14:00", "+1T15:00"), Block("+2T14:00", "+2T15:00") }, Blocks(data, "Team"));
            // Old has no appointments, yet it is still listed, with empty busy time.
            Assert.Empty(Blocks(data, "Old"));
        }

        [Fact]
        public void AddedAppointment_RewritesDataFile()
        {
            StartOutlook();
            // Captured before the change, so the wait returns only the rewrite that the change
            // triggers.
            DateTime added = DateTime.Now;

            // The entry gives the folder, start, stop, busy state and subject, like the appt lines
            // of Data without their leading tag.
            DataFile.AddAppointment(_app, "Mailbox/Calendar/Trips|+3T07:00|+3T19:00|oof|Trip");

            OutlookData data = OutlookHost.Program.WaitForSnapshots(added);
            // Trips had no appointments before, so the new out-of-office day is its only block.
            Assert.Equal(new[] { Block("+3T07:00", "+3T19:00") }, Blocks(data, "Trips"));
        }

        [Fact]
        public void DesktopProgram_ListsOutlookCalendarsAndReadsTheChosenOnesBusyTime()
        {
            StartOutlook();
            CalendarProviderOutlook provider = new CalendarProviderOutlook();
            // With no OutlookData on the provider, the panel's list has to come from what the
            // add-in wrote at startup.
            provider.OutlookData = null;
            using (Form form = new Form())
            {
                OutlookProperties panel = new OutlookProperties(provider);
                form.Controls.Add(panel);
                // Shown so that the panel is created inside a live form before its controls are
                // searched.
                form.Show();
                // The search recurses into child controls; the control is a ComboBox despite its
                // name.
                ComboBox list = (ComboBox)panel.Controls.Find("ListBoxCalendars", true)[0];
                Assert.Equal(new[] { "Calendar", "Old", "Team", "Trips" }, list.Items.Cast<object>().Select(c => c.ToString()).OrderBy(n => n));
                list.SelectedItem = list.Items.Cast<OutlookCalendar>().Single(c => c.ToString() == "Team");
                panel.SaveData();
            }

            // The three blocks are Team's three daily meetings, which shows that SaveData stored
            // Team as the chosen calendar.
            FreeBusyData busy = provider.GetFreeBusyData(0);

            Assert.Equal(3, busy.FreeBusyBlocks.Count);
        }

        [Fact]
        public void ToolbarButton_StartsDesktopProgram()
        {
            string program = Path.Combine(_folder, "viewer.sh");
            string marker = Path.Combine(_folder, "started");
            // The script only creates the marker file, so the file's appearance proves the button
            // ran the configured program; chmod makes the script executable.
            File.WriteAllText(program, "#!/bin/sh\ntouch '" + marker + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + program).WaitForExit();
            OutlookHost.Program.SetInstallationLocation(program);
            StartOutlook();

            OutlookHost.Program.Click(_module, "ZalbeZa");

            // The program starts asynchronously, so this polls up to 100 times at 100 ms, about
            // ten seconds.
            for (int i = 0; i < 100 && !File.Exists(marker); i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void ToolbarButton_ShowsMessageWhenProgramPathIsMissing()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\ZalbeZa"))
                key.DeleteValue("InstallationLocation", false);
            StartOutlook();
            string shown = null;
            // A Windows Forms timer ticks through the message loop that the modal message box
            // runs, so it can read the box's text and close it while Click is still waiting.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Mono's message box keeps its text in this field.
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    shown = text == null ? null : (string)text.GetValue(f);
                    f.Close();
                }
            };
            timer.Start();

            // Returns only after the timer has closed the message box.
            OutlookHost.Program.Click(_module, "ZalbeZa");

            timer.Dispose();
            Assert.Equal("Unable to start ZalbeZa.  Please ensure that ZalbeZa is installed.", shown);
        }
    }
}
