/*
 * Holds one user's stored client settings: window placement, dismissed tips, the work week,
 * colors, sync intervals and the time each periodic task last ran. Almost every setter sets the
 * inherited Dirty flag only when the new value differs, so callers can tell whether anything
 * changed before saving. Each Next... property adds an interval to its Last... timestamp to give
 * the time that task is next due. It returns the current time instead when the stored timestamp
 * lies in the future. The constructor seeds defaults and then runs the one-time 4.0
 * initialization, which InsureNewVersionInit also exposes for instances that did not pass through
 * this constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Infragistics.Win.UltraWinSchedule;
using DayOfWeek = System.DayOfWeek;

namespace FreeBusyLib.Data
{
    /// <summary>
    /// Marked Serializable, so runtime serialization captures the private fields directly; renaming
    /// or retyping a field changes the stored shape.
    /// </summary>
    [System.Serializable]
    public class UserSettings : BaseContainer
    {
        private int _appTop;
        private int _appLeft;
        private int _appHeight;
        private int _appWidth;
        private bool _appMaximized;

        private bool _dismissedContactTip;
        private bool _dismissedCalendarTip;
        private bool _dismissedInvalidCalendarTip;

        /// <summary>
        /// May be null on an instance that skipped the 4.0 initialization; the WorkDays getter
        /// covers that case.
        /// </summary>
        private List<DayOfWeek> _workDays;
        private DateTime _workDayStart;
        private DateTime _workDayStop;

        /// <summary>
        /// Guards Init4_0Properties: once true, the 4.0 defaults are never applied again to this
        /// instance, so later changes to window placement, tips and work hours survive repeated
        /// calls to InsureNewVersionInit.
        /// </summary>
        private bool _4_0PropertiesInitialized;

        private int _selectedGroupIndex;
        private bool _hasSignedIn;

        private bool _hideEmailAvailabilityTip;

        /// <summary>
        /// Counted in hours: NextRemindMeLaterTime adds it with AddHours, unlike the interval
        /// fields below, which are seconds.
        /// </summary>
        private int _remindHours;

        /// <summary>
        /// Counted in minutes: NextSynchLocalUserCalendarTime adds it with AddMinutes. The 4.0
        /// initialization sets it to 1.
        /// </summary>
        private int _calendarUpdateDuration;
        private bool _showIngoredInContactsList;

        /// <summary>
        /// These Last... times stay at DateTime.MinValue until first assigned, so each matching
        /// Next... time starts in the distant past and the task counts as due at once.
        /// </summary>
        private DateTime _lastPublishTime;
        private DateTime _lastSynchTime;
        private DateTime _lastRemindMeLaterTime;
        private DateTime _lastSendRequestTime;
        private DateTime _lastSynchProfileTime;
        private DateTime _lastSynchUserCalendarTime;
        private DateTime _lastSynchLocalUserCalendarTime;
        private DateTime _lastSynchUserEmailTime;
        private DateTime _lastHeartbeatTime;

        /// <summary>
        /// The constructor sets each of these one day before the matching _mostRecent... date, so a
        /// fresh instance has last earlier than most recent for all four kinds.
        /// </summary>
        private DateTime _lastRelationshipUpdatedDate;
        private DateTime _lastUserProfileUpdatedDate;
        private DateTime _lastUserCalendarUpdatedDate;
        private DateTime _lastUserEmailUpdatedDate;

        private DateTime _mostRecentRelationshipUpdatedDate;
        private DateTime _mostRecentUserProfileUpdatedDate;
        private DateTime _mostRecentUserCalendarUpdatedDate;
        private DateTime _mostRecentUserEmailUpdatedDate;

        /// <summary>
        /// Starts at yesterday's midnight; NextUserProfileUpdateRecoveryDate adds
        /// SynchProfileInterval seconds to it.
        /// </summary>
        private DateTime _lastUserProfileUpdateRecoveryDate;

        private DateTime _servicePaidThrough;

        /// <summary>
        /// Intervals in seconds, read through AddSeconds by the Next... properties. For example,
        /// _synchInterval 30 with a last synch at 10:00:00 gives a next synch at 10:00:30. A zero
        /// interval makes the Next time equal the Last time.
        /// </summary>
        private int _publishInterval;
        private int _synchInterval;
        private int _synchProfileInterval;
        private int _sendRequestInterval;
        private int _pullRequestInterval;
        private int _heartbeatInterval;
        private int _synchUserCalendarInterval;
        private int _synchUserEmailInterval;
        private int _nextRequiredProfileUpdateInterval;

        private Color _userColor;
        private Color _friendColor;

        /// <summary>
        /// Compared by reference in their setters, so editing elements of the returned array in
        /// place leaves Dirty unset; assign a new array to record a change.
        /// </summary>
        private int[] _userCustomColors;
        private int[] _friendCustomColors;

        private bool _displayedProGroupIntroWarning;
        private bool _displayedProCalendarIntroWarning;
        private bool _displayedProAliasIntroWarning;

        private TimeSlotInterval _scheduleTimeScale;

        /// <summary>
        /// A float that the Version getter widens to double, so Version reads 4.099999904632568
        /// rather than exactly 4.1; compare against (double)4.1F or with a tolerance.
        /// </summary>
        private static float VERSION = 4.1F;

        /// <summary>
        /// Sets defaults for reminders, intervals, update dates and colors, then runs the version
        /// initialization last. None of these are property assignments, so Dirty is not touched by
        /// construction.
        /// </summary>
        public UserSettings()
        {
            _remindHours = 4;

            _showIngoredInContactsList = true;
            _hideEmailAvailabilityTip = false;

            // Defaults in seconds: the synchronizations and publishing every 30, sending requests
            // and the heartbeat every 5, pulls every 10, and a required profile update 60 seconds
            // after the last profile synch.
            _synchInterval = 30;
            _synchProfileInterval = 30;
            _synchUserCalendarInterval = 30;
            _synchUserEmailInterval = 30;
            _publishInterval = 30;
            _sendRequestInterval = 5;
            _pullRequestInterval = 10;
            _heartbeatInterval = 5;
            _nextRequiredProfileUpdateInterval = 60;

            // Today's date at midnight, so these dates depend on the day the object is built.
            _mostRecentRelationshipUpdatedDate = DateTime.Today;
            _mostRecentUserProfileUpdatedDate = DateTime.Today;
            _mostRecentUserCalendarUpdatedDate = DateTime.Today;
            _mostRecentUserEmailUpdatedDate = DateTime.Today;

            _lastRelationshipUpdatedDate = _mostRecentRelationshipUpdatedDate.AddDays(-1);
            _lastUserProfileUpdatedDate = _mostRecentUserProfileUpdatedDate.AddDays(-1);
            _lastUserCalendarUpdatedDate = _mostRecentUserCalendarUpdatedDate.AddDays(-1);
            _lastUserEmailUpdatedDate = _mostRecentUserEmailUpdatedDate.AddDays(-1);
            _lastUserProfileUpdateRecoveryDate = DateTime.Today.AddDays(-1);

            _userColor = Color.DarkBlue;
            _friendColor = Color.Red;

            InsureNewVersionInit();
        }

        /// <summary>
        /// Public entry point for the version-specific defaults; once the 4.0 flag is set, further
        /// calls change nothing.
        /// </summary>
        public void InsureNewVersionInit()
        {
            Init4_0Properties();
        }

        /// <summary>
        /// Applies the 4.0 defaults once per instance: not signed in, 30-minute schedule slots, the
        /// first group selected, all four window bounds at -1, every tip undismissed, a
        /// Monday-to-Friday work week, and a work day from 8:00 to 17:00. These are direct field
        /// writes, so none of them set Dirty.
        /// </summary>
        private void Init4_0Properties()
        {
            if (!_4_0PropertiesInitialized)
            {
                _hasSignedIn = false;
                _calendarUpdateDuration = 1;

                _scheduleTimeScale = TimeSlotInterval.ThirtyMinutes;

                _selectedGroupIndex = 0;

                _appTop = -1;
                _appLeft = -1;
                _appHeight = -1;
                _appWidth = -1;
                _appMaximized = false;
                _dismissedContactTip = false;
                _dismissedCalendarTip = false;
                _dismissedInvalidCalendarTip = false;


                _4_0PropertiesInitialized = true;

                _workDays = new List<DayOfWeek>();

                _workDays.Add(DayOfWeek.Monday);
                _workDays.Add(DayOfWeek.Tuesday);
                _workDays.Add(DayOfWeek.Wednesday);
                _workDays.Add(DayOfWeek.Thursday);
                _workDays.Add(DayOfWeek.Friday);

                // Start is today plus 8 hours and stop is 9 hours after that, so 17:00 on the same
                // day; the initialization date is stored along with both times.
                _workDayStart = DateTime.Today.AddHours(8);
                _workDayStop = _workDayStart.AddHours(9);

            }
        }

        /// <summary>
        /// Never returns null: a null list is replaced by a new empty one, without setting Dirty.
        /// The setter compares references, so adding or removing days on the returned list does not
        /// set Dirty; assign a different list to flag the change.
        /// </summary>
        public List<DayOfWeek> WorkDays
        {
            get 
            {
                if (_workDays == null)
                {
                    _workDays = new List<DayOfWeek>();

                }
                return _workDays;
            }

            set 
            { 
                if(_workDays != value)
                {
                    _workDays = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only, so the same clock time on a different date counts as a
        /// change and sets Dirty.
        /// </summary>
        public DateTime WorkDayStart
        {
            get { return _workDayStart; }
            set
            {
                // As in every setter here that sets Dirty, assigning an equal value is ignored, so
                // writing the same value again does not flag a save.
                if (_workDayStart != value)
                {
                    _workDayStart = value;
                    Dirty = true;
                }
            }
        }

        public DateTime WorkDayStop
        {
            get { return _workDayStop; }
            set
            {
                if (_workDayStop != value)
                {
                    _workDayStop = value;
                    Dirty = true;
                }
            }
        }


        public bool DismissedContactTip
        {
            get { return _dismissedContactTip; }
            set
            {
                if (_dismissedContactTip != value)
                {
                    _dismissedContactTip = value;
                    Dirty = true;
                }
            }
        }

        public bool DismissedCalendarTip
        {
            get { return _dismissedCalendarTip; }
            set
            {
                if (_dismissedCalendarTip != value)
                {
                    _dismissedCalendarTip = value;
                    Dirty = true;
                }
            }
        }

        public bool DismissedInvalidCalendarTip
        {
            get { return _dismissedInvalidCalendarTip; }

            set
            {
                if (_dismissedInvalidCalendarTip != value)
                {
                    _dismissedInvalidCalendarTip = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Any int is stored; the index is not checked against a group list here.
        /// </summary>
        public int SelectedGroupIndex
        {
            get { return _selectedGroupIndex; }
            set
            {
                if (_selectedGroupIndex != value)
                {
                    _selectedGroupIndex = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// The four window bounds start at -1 from the 4.0 initialization and accept any int
        /// afterwards.
        /// </summary>
        public int AppTop
        {
            get { return _appTop; }
            set
            {
                if (_appTop != value)
                {
                    _appTop = value;
                    Dirty = true;
                }
            }
        }

        public int AppLeft
        {
            get { return _appLeft; }
            set
            {
                if (_appLeft != value)
                {
                    _appLeft = value;
                    Dirty = true;
                }
            }
        }

        public int AppHeight
        {
            get { return _appHeight; }
            set
            {
                if (_appHeight != value)
                {
                    _appHeight = value;
                    Dirty = true;
                }
            }
        }

        public int AppWidth
        {
            get { return _appWidth; }
            set
            {
                if (_appWidth != value)
                {
                    _appWidth = value;
                    Dirty = true;
                }
            }
        }

        public bool AppMaximized
        {
            get { return _appMaximized; }
            set
            {
                if (_appMaximized != value)
                {
                    _appMaximized = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Starts false from the 4.0 initialization and sets Dirty only on an actual change.
        /// </summary>
        public bool HasSignedIn
        {
            get { return _hasSignedIn; }
            set
            {
                if (_hasSignedIn != value)
                {
                    _hasSignedIn = value;
                    Dirty = true;
                }
            }
        }

        public TimeSlotInterval ScheduleTimeScale
        {
            get { return _scheduleTimeScale; }
            set
            {
                if (_scheduleTimeScale != value)
                {
                    _scheduleTimeScale = value;
                    Dirty = true;
                }
            }
        }

        public bool DisplayedProGroupIntroWarning
        {
            get { return _displayedProGroupIntroWarning; }
            set
            {
                if (_displayedProGroupIntroWarning != value)
                {
                    _displayedProGroupIntroWarning = value;
                    Dirty = true;
                }
            }
        }

        public bool HideEmailAvailabilityTip
        {
            get { return _hideEmailAvailabilityTip; }
            set
            {
                if (_hideEmailAvailabilityTip != value)
                {
                    _hideEmailAvailabilityTip = value;
                    Dirty = true;
                }
            }
        }

        public bool DisplayedProCalendarIntroWarning
        {
            get { return _displayedProCalendarIntroWarning; }
            set
            {
                if (_displayedProCalendarIntroWarning != value)
                {
                    _displayedProCalendarIntroWarning = value;
                    Dirty = true;
                }
            }
        }

        public bool DisplayedProAliasIntroWarning
        {
            get { return _displayedProAliasIntroWarning; }
            set
            {
                if (_displayedProAliasIntroWarning != value)
                {
                    _displayedProAliasIntroWarning = value;
                    Dirty = true;
                }
            }
        }
        
        /// <summary>
        /// Returns the class constant rather than stored data, so every instance, new or restored,
        /// reports the same version.
        /// </summary>
        public double Version
        {
            get 
            { 
                return VERSION; 
            }
        }

        /// <summary>
        /// Has no default, so it reads DateTime.MinValue until assigned.
        /// </summary>
        public DateTime ServicePaidThrough
        {
            get { return _servicePaidThrough; }
            set
            {
                if (_servicePaidThrough != value)
                {
                    _servicePaidThrough = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Color's != compares the color's name and kind as well as its ARGB value. Replacing
        /// Color.DarkBlue with Color.FromArgb of the same components therefore counts as a change
        /// and sets Dirty.
        /// </summary>
        public Color UserColor
        {
            get { return _userColor; }
            set
            {
                if (_userColor != value)
                {
                    _userColor = value;
                    Dirty = true;
                }
            }
        }

        public Color FriendColor
        {
            get { return _friendColor; }
            set
            {
                if (_friendColor != value)
                {
                    _friendColor = value;
                    Dirty = true;
                }
            }
        }

        public int[] UserCustomColors
        {
            get { return _userCustomColors; }
            set
            {
                if (_userCustomColors != value)
                {
                    _userCustomColors = value;
                    Dirty = true;
                }
            }
        }

        public int[] FriendCustomColors
        {
            get { return _friendCustomColors; }
            set
            {
                if (_friendCustomColors != value)
                {
                    _friendCustomColors = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Seconds between heartbeats, 5 by default, used by NextHeartbeatTime.
        /// </summary>
        public int HeartbeatInterval
        {
            get { return _heartbeatInterval; }
            set
            {
                if (_heartbeatInterval != value)
                {
                    _heartbeatInterval = value;
                    Dirty = true;
                }
            }
        }

        public int PublishInterval
        {
            get { return _publishInterval; }
            set
            {
                if (_publishInterval != value)
                {
                    _publishInterval = value;
                    Dirty = true;
                }
            }
        }

        public int SynchInterval
        {
            get { return _synchInterval; }
            set
            {
                if (_synchInterval != value)
                {
                    _synchInterval = value;
                    Dirty = true;
                }
            }
        }

        public int SynchProfileInterval
        {
            get { return _synchProfileInterval; }
            set
            {
                if (_synchProfileInterval != value)
                {
                    _synchProfileInterval = value;
                    Dirty = true;
                }
            }
        }

        public int SynchUserCalendarInterval
        {
            get { return _synchUserCalendarInterval; }
            set
            {
                if (_synchUserCalendarInterval != value)
                {
                    _synchUserCalendarInterval = value;
                    Dirty = true;
                }
            }
        }

        public int SynchUserEmailInterval
        {
            get { return _synchUserEmailInterval; }
            set
            {
                if (_synchUserEmailInterval != value)
                {
                    _synchUserEmailInterval = value;
                    Dirty = true;
                }
            }
        }

        public int NextRequiredProfileUpdateInterval
        {
            get { return _nextRequiredProfileUpdateInterval; }
            set
            {
                if (_nextRequiredProfileUpdateInterval != value)
                {
                    _nextRequiredProfileUpdateInterval = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Hours, 4 by default; NextRemindMeLaterTime uses it.
        /// </summary>
        public int RemindHours
        {
            get { return _remindHours; }
            set
            {
                if (_remindHours != value)
                {
                    _remindHours = value;
                    Dirty = true;
                }
            }
        }

        public int CalendarUpdateDuration
        {
            get { return _calendarUpdateDuration; }
            set
            {
                if (_calendarUpdateDuration != value)
                {
                    _calendarUpdateDuration = value;
                    Dirty = true;
                }
            }
        }

        public int SendRequestInterval
        {
            get { return _sendRequestInterval; }
            set
            {
                if (_sendRequestInterval != value)
                {
                    _sendRequestInterval = value;
                    Dirty = true;
                }
            }
        }

        public int PullRequestInterval
        {
            get { return _pullRequestInterval; }
            set
            {
                if (_pullRequestInterval != value)
                {
                    _pullRequestInterval = value;
                    Dirty = true;
                }
            }
        }
        
        public bool ShowIngoredInContactsList
        {
            get { return _showIngoredInContactsList; }
            set
            {
                if (_showIngoredInContactsList != value)
                {
                    _showIngoredInContactsList = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Unlike most setters here, this one leaves Dirty untouched, so recording a heartbeat
        /// alone does not flag the settings as changed.
        /// </summary>
        public DateTime LastHeartbeatTime
        {
            get { return _lastHeartbeatTime; }
            set
            {
                if (_lastHeartbeatTime != value)
                {
                    _lastHeartbeatTime = value;
                }
            }
        }

        /// <summary>
        /// This setter does set Dirty, so a postponed reminder is recorded as a change.
        /// </summary>
        public DateTime LastRemindMeLaterTime
        {
            get { return _lastRemindMeLaterTime; }
            set
            {
                if (_lastRemindMeLaterTime != value)
                {
                    _lastRemindMeLaterTime = value;
                    Dirty = true;
                }
            }
        }

        public DateTime LastSendRequestTime
        {
            get { return _lastSendRequestTime; }
            set
            {
                if (_lastSendRequestTime != value)
                {
                    _lastSendRequestTime = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Like LastHeartbeatTime, it stores the value without setting Dirty.
        /// </summary>
        public DateTime LastPublishTime
        {
            get { return _lastPublishTime; }
            set
            {
                if (_lastPublishTime != value)
                {
                    _lastPublishTime = value;
                }
            }
        }         

        public DateTime LastSynchTime
        {
            get { return _lastSynchTime; }
            set
            {
                if (_lastSynchTime != value)
                {
                    _lastSynchTime = value;
                    Dirty = true;
                }
            }
        }

        public DateTime LastSynchProfileTime
        {
            get { return _lastSynchProfileTime; }
            set
            {
                if (_lastSynchProfileTime != value)
                {
                    _lastSynchProfileTime = value;
                    Dirty = true;
                }
            }
        }

        public DateTime LastSynchUserCalendarTime
        {
            get { return _lastSynchUserCalendarTime; }
            set
            {
                if (_lastSynchUserCalendarTime != value)
                {
                    _lastSynchUserCalendarTime = value;
                    Dirty = true;
                }
            }
        }

        public DateTime LastSynchLocalUserCalendarTime
        {
            get { return _lastSynchLocalUserCalendarTime; }
            set
            {
                if (_lastSynchLocalUserCalendarTime != value)
                {
                    _lastSynchLocalUserCalendarTime = value;
                    Dirty = true;
                }
            }
        }


        public DateTime LastSynchUserEmailTime
        {
            get { return _lastSynchUserEmailTime; }
            set
            {
                if (_lastSynchUserEmailTime != value)
                {
                    _lastSynchUserEmailTime = value;
                    Dirty = true;
                }
            }
        }

        public DateTime LastUserProfileUpdateRecoveryDate
        {
            get { return _lastUserProfileUpdateRecoveryDate; }
            set
            {
                if (_lastUserProfileUpdateRecoveryDate != value)
                {
                    _lastUserProfileUpdateRecoveryDate = value;
                    Dirty = true;
                }
            }
        }

        public DateTime LastRelationshipUpdatedDate
        {
            get { return _lastRelationshipUpdatedDate; }
            set
            {
                if (_lastRelationshipUpdatedDate != value)
                {
                    _lastRelationshipUpdatedDate = value;
                    Dirty = true;
                }
            }
        }

        public DateTime MostRecentRelationshipUpdatedDate
        {
            get { return _mostRecentRelationshipUpdatedDate; }
            set
            {
                if (_mostRecentRelationshipUpdatedDate != value)
                {
                    _mostRecentRelationshipUpdatedDate = value;
                    Dirty = true;
                }
            }
        }

        public DateTime LastUserProfileUpdatedDate
        {
            get { return _lastUserProfileUpdatedDate; }
            set
            {
                if (_lastUserProfileUpdatedDate != value)
                {
                    _lastUserProfileUpdatedDate = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Reads and writes _mostRecentUserProfileUpdatedDate; the class has no separate group date
        /// field.
        /// </summary>
        public DateTime MostRecentGroupUpdatedDate
        {
            get { return _mostRecentUserProfileUpdatedDate; }
            set
            {
                if (_mostRecentUserProfileUpdatedDate != value)
                {
                    _mostRecentUserProfileUpdatedDate = value;
                    Dirty = true;
                }
            }
        }

        public DateTime LastUserCalendarUpdatedDate
        {
            get { return _lastUserCalendarUpdatedDate; }
            set
            {
                if (_lastUserCalendarUpdatedDate != value)
                {
                    _lastUserCalendarUpdatedDate = value;
                    Dirty = true;
                }
            }
        }

        public DateTime LastUserEmailUpdatedDate
        {
            get { return _lastUserEmailUpdatedDate; }
            set
            {
                if (_lastUserEmailUpdatedDate != value)
                {
                    _lastUserEmailUpdatedDate = value;
                    Dirty = true;
                }
            }
        }

        public DateTime MostRecentUserCalendarUpdatedDate
        {
            get { return _mostRecentUserCalendarUpdatedDate; }
            set
            {
                if (_mostRecentUserCalendarUpdatedDate != value)
                {
                    _mostRecentUserCalendarUpdatedDate = value;
                    Dirty = true;
                }
            }
        }

        public DateTime MostRecentUserEmailUpdatedDate
        {
            get { return _mostRecentUserEmailUpdatedDate; }
            set
            {
                if (_mostRecentUserEmailUpdatedDate != value)
                {
                    _mostRecentUserEmailUpdatedDate = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// The due time is LastHeartbeatTime plus HeartbeatInterval seconds, so 12:00:00 plus 5
        /// gives 12:00:05. A last time later than now, as after the system clock is set back,
        /// yields the current time, so the task becomes due at once rather than waiting for a
        /// future timestamp plus the interval. Every Next... property below follows this pattern.
        /// </summary>
        public DateTime NextHeartbeatTime
        {
            get
            {
                if (LastHeartbeatTime > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastHeartbeatTime.AddSeconds(HeartbeatInterval);
            }
        }

        public DateTime NextPublishTime
        {
            get
            {
                if (LastPublishTime > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastPublishTime.AddSeconds(PublishInterval);
            }
        }

        public DateTime NextSynchTime
        {
            get
            {
                if (LastSynchTime > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastSynchTime.AddSeconds(SynchInterval);
            }
        }

        public DateTime NextSynchProfileTime
        {
            get
            {
                if (LastSynchProfileTime > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastSynchProfileTime.AddSeconds(SynchProfileInterval);
            }
        }

        /// <summary>
        /// Uses the same LastSynchProfileTime as NextSynchProfileTime but adds the longer
        /// NextRequiredProfileUpdateInterval. With the defaults 30 and 60, a profile synch at
        /// 09:00:00 makes the regular synch due at 09:00:30 and the required update due at
        /// 09:01:00.
        /// </summary>
        public DateTime NextRequiredProfileUpdateTime
        {
            get
            {
                if(LastSynchProfileTime > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastSynchProfileTime.AddSeconds(NextRequiredProfileUpdateInterval);
            }
        }

        public DateTime NextSynchUserCalendarTime
        {
            get
            {
                if (LastSynchUserCalendarTime > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastSynchUserCalendarTime.AddSeconds(SynchUserCalendarInterval);
            }
        }

        /// <summary>
        /// Adds _calendarUpdateDuration in minutes: with the default 1, a local calendar synch at
        /// 14:20 is next due at 14:21.
        /// </summary>
        public DateTime NextSynchLocalUserCalendarTime
        {
            get
            {
                if (LastSynchLocalUserCalendarTime > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastSynchLocalUserCalendarTime.AddMinutes(_calendarUpdateDuration);
            }
        }

        public DateTime NextSynchUserEmailTime
        {
            get
            {
                if (LastSynchUserEmailTime > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastSynchUserEmailTime.AddSeconds(SynchUserEmailInterval);
            }
        }

        /// <summary>
        /// Counts in hours: a remind-me-later at 9:00 with RemindHours 4 comes due at 13:00.
        /// </summary>
        public DateTime NextRemindMeLaterTime
        {
            get
            {
                if (LastRemindMeLaterTime > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastRemindMeLaterTime.AddHours(RemindHours);
            }
        }

        public DateTime NextSendRequestTime
        {
            get
            {
                if (LastSendRequestTime > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastSendRequestTime.AddSeconds(SendRequestInterval);
            }
        }

        /// <summary>
        /// Uses SynchProfileInterval seconds; there is no interval of its own. With the default 30
        /// and a recovery date of yesterday's midnight, the result is 00:00:30 yesterday, already
        /// past, so recovery is due at once.
        /// </summary>
        public DateTime NextUserProfileUpdateRecoveryDate
        {
            get
            {
                if (LastUserProfileUpdateRecoveryDate > DateTime.Now)
                {
                    return DateTime.Now;
                }
                return LastUserProfileUpdateRecoveryDate.AddSeconds(SynchProfileInterval);
            }
        }
    }
}
