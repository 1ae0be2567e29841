/*
 * The desktop program's user data provider: it opens the user store from the given folder and file
 * and starts the worker, and answers attendee requests with the user's own busy time.
 */
using System;

using FreeBusyLib.Data;
using FreeBusyLib.Service;

namespace ZalbeZaViewer
{
    public class ViewerUserDataProvider : FreeBusyUserDataProvider
    {
        /// <summary>
        /// Opens the store and starts the worker; it creates a form, so it runs on the UI thread.
        /// </summary>
        public void Start(string dataFilePath, string dataFileName)
        {
            StartProcessing(dataFilePath, dataFileName);
        }

        /// <summary>
        /// The merged free/busy of the user's calendars.
        /// </summary>
        public override FreeBusyData GetAttendeeResponse()
        {
            return UserDataStore.UserCalendarCollection.GetFreeBusyData();
        }
    }
}
