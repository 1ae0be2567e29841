/*
 * Reads the host example's data file into an Outlook (stands in for Outlook's own stores). The
 * format, one entry a line, fields split by '|', blank lines and lines starting with '#' skipped:
 *
 *   store|<store name>
 *   folder|<path>|calendar            a folder whose items are appointments
 *   folder|<path>|mail                any other folder
 *   appt|<folder path>|<start>|<end>|<busy|free|tentative|oof>|<subject>[|<RRULE>]
 *
 * A path is the store name followed by the folder names, split by '/'
 * ("Personal Folders/Calendar/Team"); a folder's parent must come before it. A date is
 * yyyy-MM-ddTHH:mm, or a number of days from today with a time ("+1T09:00", "-3T14:30",
 * "0T08:00"). The RRULE is a recurrence rule without its "RRULE:" prefix (FREQ=WEEKLY;COUNT=4).
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    public static class DataFile
    {
        public static OutlookApplication Load(string fileName)
        {
            OutlookApplication app = new OutlookApplication();
            int lineNumber = 0;
            foreach (string raw in File.ReadAllLines(fileName))
            {
                lineNumber++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] fields = line.Split('|');
                try
                {
                    switch (fields[0])
                    {
                        case "store":
                            app.Session.AddStore(fields[1]);
                            break;
                        case "folder":
                            int slash = fields[1].LastIndexOf('/');
                            app.Session.FindFolder(fields[1].Substring(0, slash)).AddFolder(fields[1].Substring(slash + 1),
                                fields[2] == "calendar" ? OlItemType.olAppointmentItem : OlItemType.olMailItem);
                            break;
                        case "appt":
                            AddAppointment(app, line.Substring(5));
                            break;
                        default:
                            throw new FormatException("unknown entry " + fields[0]);
                    }
                }
                catch (System.Exception ex)
                {
                    throw new FormatException(string.Format("{0}({1}): {2}", fileName, lineNumber, ex.Message), ex);
                }
            }
            return app;
        }

        /// <summary>
        /// Adds the appointment described by "folder path|start|end|status|subject[|RRULE]" to its
        /// folder, which raises ItemAdd.
        /// </summary>
        public static HostAppointment AddAppointment(OutlookApplication app, string entry)
        {
            string[] fields = entry.Split('|');
            HostAppointment appt = new HostAppointment();
            appt.Start = ParseDate(fields[1]);
            appt.End = ParseDate(fields[2]);
            appt.BusyStatus = ParseStatus(fields[3]);
            appt.Subject = fields.Length > 4 ? fields[4] : string.Empty;
            appt.RecurrenceRule = fields.Length > 5 && fields[5].Length > 0 ? fields[5] : null;
            app.Session.FindFolder(fields[0]).HostItems.Add(appt);
            return appt;
        }

        public static DateTime ParseDate(string text)
        {
            int t = text.IndexOf('T');
            if (t > 0 && (text[0] == '+' || text[0] == '-' || text.IndexOf('-') < 0))
            {
                TimeSpan time = TimeSpan.Parse(text.Substring(t + 1), CultureInfo.InvariantCulture);
                return DateTime.Today.AddDays(int.Parse(text.Substring(0, t), CultureInfo.InvariantCulture)) + time;
            }
            return DateTime.ParseExact(text, "yyyy-MM-dd'T'HH:mm", CultureInfo.InvariantCulture);
        }

        private static OlBusyStatus ParseStatus(string text)
        {
            switch (text)
            {
                case "busy": return OlBusyStatus.olBusy;
                case "free": return OlBusyStatus.olFree;
                case "tentative": return OlBusyStatus.olTentative;
                case "oof": return OlBusyStatus.olOutOfOffice;
                default: throw new FormatException("unknown busy status " + text);
            }
        }
    }
}
