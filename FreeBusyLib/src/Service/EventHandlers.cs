/*
 * The delegates of AttendeeUpdate's change notifications, which the main window and the data
 * provider attach to: contacts added, updated, deleted or asking to be added; groups added,
 * updated or deleted; the data reset; a rejection waiting; the calendars updated.
 */
using System;

namespace FreeBusyLib.Service
{
    public delegate void AttendeeAddedEventHandler(object sender, AttendeeEventArgs e);
    public delegate void AttendeeRequestedEventHandler(object sender, AttendeeEventArgs e);
    public delegate void AttendeeRequestRejectedEventHandler(object sender, EventArgs e);
    public delegate void GroupAddedEventHandler(object sender, GroupProfileEventArgs e);
    public delegate void GroupUpdatedEventHandler(object sender, GroupProfileEventArgs e);
    public delegate void GroupDeletedEventHandler(object sender, GroupProfileEventArgs e);
    public delegate void DataResetEventHandler(object sender, EventArgs e);
    public delegate void UserCalendarUpdatedEventHandler(object sender, EventArgs e);
}
