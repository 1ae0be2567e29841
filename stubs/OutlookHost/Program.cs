/*
 * Host example standing in for Outlook: builds Outlook's stores, folders and appointments from a
 * data file (format: DataFile.cs), loads the NorriTo add-in the way Outlook does (the module gets
 * the application, then Startup), waits until the add-in has written every calendar's busy time
 * to the Outlook data file, then optionally adds appointments (raising ItemAdd) and clicks the
 * ZalbeZa toolbar button.
 *
 *   OutlookHost.exe <data file> [--app <path of ZalbeZaViewer.exe>] [--add "<appt entry>"]... [--click]
 *
 * --app writes HKCU\Software\ZalbeZa InstallationLocation, as the installer would.
 * --add takes an appointment as in the data file without "appt|", e.g.
 *       "Personal Folders/Calendar|+1T09:00|+1T10:00|busy|Added".
 */
using System;
using System.Collections.Generic;
using AddinExpress.MSO;
using FreeBusyLib.Data;
using Microsoft.Win32;

namespace OutlookHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: OutlookHost.exe <data file> [--app <path>] [--add \"<appt entry>\"]... [--click]");
                return 2;
            }
            OutlookApplication app = DataFile.Load(args[0]);
            List<string> adds = new List<string>();
            bool click = false;
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--app")
                    SetInstallationLocation(args[++i]);
                else if (args[i] == "--add")
                    adds.Add(args[++i]);
                else if (args[i] == "--click")
                    click = true;
                else
                    throw new ArgumentException("unknown option " + args[i]);
            }

            DateTime started = DateTime.Now;
            NorriTo.AddinModule module = Start(app);
            Print(WaitForSnapshots(started));

            foreach (string entry in adds)
            {
                DateTime added = DateTime.Now;
                DataFile.AddAppointment(app, entry);
                Console.WriteLine("Added " + entry);
                Print(WaitForSnapshots(added));
            }

            if (click)
                Click(module, "ZalbeZa");
            return 0;
        }

        /// <summary>
        /// Writes the desktop program's path where the installer would.
        /// </summary>
        public static void SetInstallationLocation(string path)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\ZalbeZa"))
                key.SetValue("InstallationLocation", path);
        }

        /// <summary>
        /// Loads the add-in as Outlook does: creates the module, hands it the application and
        /// raises Startup.
        /// </summary>
        public static NorriTo.AddinModule Start(OutlookApplication app)
        {
            NorriTo.AddinModule module = new NorriTo.AddinModule();
            module.OnConnection(app);
            module.OnStartupComplete();
            return module;
        }

        /// <summary>
        /// Clicks the toolbar button with that caption.
        /// </summary>
        public static void Click(ADXAddinModule module, string caption)
        {
            foreach (object component in module.GetContainer().Components)
            {
                ADXCommandBar bar = component as ADXCommandBar;
                if (bar == null)
                    continue;
                foreach (ADXCommandBarButton button in bar.Controls)
                {
                    if (button.Caption == caption)
                    {
                        button.PerformClick();
                        return;
                    }
                }
            }
            throw new ArgumentException("No button " + caption);
        }

        /// <summary>
        /// Waits (up to 30 seconds) until the Outlook data file holds busy time taken at or after
        /// the given time for every calendar, and returns it (null if that never happens).
        /// </summary>
        public static OutlookData WaitForSnapshots(DateTime since)
        {
            DateTime limit = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < limit)
            {
                try
                {
                    OutlookData data = OutlookData.Load();
                    if (data != null && data.Calendars != null && AllSince(data, since))
                        return data;
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                }
                System.Threading.Thread.Sleep(100);
            }
            return null;
        }

        private static bool AllSince(OutlookData data, DateTime since)
        {
            foreach (OutlookCalendar cal in data.Calendars)
            {
                if (cal.FreeBusyData == null || cal.FreeBusyData.SnapshotDate < since)
                    return false;
            }
            return true;
        }

        private static void Print(OutlookData data)
        {
            if (data == null)
            {
                Console.WriteLine("The add-in wrote no Outlook data to " + OutlookData.FileName);
                return;
            }
            Console.WriteLine("Outlook data in " + OutlookData.FileName + ":");
            foreach (OutlookCalendar cal in data.Calendars)
            {
                Console.WriteLine("  " + cal + ":");
                foreach (FreeBusyBlock block in cal.FreeBusyData.FreeBusyBlocks)
                    Console.WriteLine("    busy " + block.Start.ToString("yyyy-MM-dd HH:mm") + " - " + block.Stop.ToString("yyyy-MM-dd HH:mm"));
            }
        }
    }
}
