/*
 * Turns one calendar's Outlook appointments into a free/busy snapshot and saves it. ProcessAppts
 * runs on the thread that LoadFreeBusyData starts in the provider. It writes to the OutlookData
 * and OutlookCalendar given to the constructor, and nothing here locks them. Each appointment not
 * marked free becomes a start/stop block, the new snapshot replaces the calendar's old one, and
 * the shared OutlookData is then saved.
 */
using System;

using FreeBusyLib.Data;
using FreeBusyLib.Service;

namespace NorriTo
{
    public class Worker
    {
        private OutlookData _data;
        private OutlookCalendar _cal;
        private Microsoft.Office.Interop.Outlook.Items _appts;
        public Worker(OutlookData data, OutlookCalendar cal, Microsoft.Office.Interop.Outlook.Items appts)
        {
            _data = data;
            _cal = cal;
            _appts = appts;
        }
        public void ProcessAppts()
        {
            try
            {
                FreeBusyData fbd = new FreeBusyData();
                fbd.FreeBusyBlocks = new FreeBusyBlockCollection();
                fbd.SnapshotDate = DateTime.Now;
                fbd.DefaultStartStopTimes();

                FreeBusyBlock fbb;
                DateTime dt;
                TimeSpan ts;

                foreach (Microsoft.Office.Interop.Outlook.AppointmentItem item in _appts)
                {
                    try
                    {
                        // Busy, tentative and out-of-office items all become blocks; only items
                        // marked free are left out.
                        if (item.BusyStatus != Microsoft.Office.Interop.Outlook.OlBusyStatus.olFree)
                        {
                            fbb = new FreeBusyBlock();
                            // ToLocalTime shifts by the local offset and the next two lines
                            // subtract that offset again, so the block keeps the appointment's
                            // clock time: 09:00 with a +2 hour offset goes to 11:00, then back to
                            // 09:00.
                            dt = item.Start.ToLocalTime();
                            ts = (dt - item.Start);
                            dt = dt.AddSeconds(-ts.TotalSeconds);
                            fbb.Start = dt;
                            dt = item.End.ToLocalTime();
                            ts = (dt - item.End);
                            dt = dt.AddSeconds(-ts.TotalSeconds);
                            fbb.Stop = dt;
                            fbd.FreeBusyBlocks.Add(fbb);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only this item is skipped; the loop goes on with the rest.
                        new ExceptionLogger(ex);
                    }
                }
                _cal.FreeBusyData = fbd;
                // Each calendar's worker calls Save on the same shared OutlookData.
                _data.Save();
            }
            catch (Exception ex)
            {
                new ExceptionLogger(ex);
            }
        }
    }
}
