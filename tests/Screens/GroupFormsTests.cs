/*
 * Rules carried by the group and options dialogs, run through each dialog's own OK handler: a
 * basic group's name (GroupForm), an advanced group's settings and recurring blocks
 * (GroupConfigForm), the schedule options saved into UserSettings (OptionsForm), and the invite
 * dialog's group and sender (AddAttendeeForm).
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FreeBusyLib.Data;
using FreeBusyLib.Service;
using FreeBusyLib.UI.Forms;
using UltraCalendarLook = Infragistics.Win.UltraWinSchedule.UltraCalendarLook;
using RecurrencePatternOccurrenceOfDayInMonth = Infragistics.Win.UltraWinSchedule.RecurrencePatternOccurrenceOfDayInMonth;
using Xunit;

namespace ZalbeZa.Tests.Screens
{
    public class GroupFormsTests : IDisposable
    {
        class Provider : FreeBusyUserDataProvider
        {
            public Provider(string folder)
            {
                _lds = new LocalDataStorage(folder, "ZalbeZaViewer.dat");
                _userDataStore = _lds.DataStore;
                // AttendeeUpdate is a singleton bound to its first provider; the tests need one
                // bound to this store.
                _attendeeUpdater = (AttendeeUpdate)Activator.CreateInstance(typeof(AttendeeUpdate),
                    BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this }, null);
            }
            public override FreeBusyData GetAttendeeResponse() { return null; }
        }

        readonly string _folder = Path.Combine(Path.GetTempPath(), "groupforms-" + Guid.NewGuid().ToString("N"));
        readonly Provider _provider;

        public GroupFormsTests()
        {
            _provider = new Provider(_folder);
            Profile team = new Profile(1);
            team.Name = "Team";
            _provider.UserDataStore.GroupCollection.Add(team);
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void Click(Form form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        // A new group gets its name and stays basic; the form leaves adding it to the caller.
        // A name another group already has (in any case) is refused and nothing is written.
        [Theory]
        [InlineData(" Family ", "Family", DialogResult.OK)]
        [InlineData("TEAM", null, DialogResult.None)]
        public void BasicGroupSavesUniqueName(string typed, string saved, DialogResult result)
        {
            Profile group = new Profile(2);
            using (GroupForm form = new GroupForm(_provider, group))
            {
                Field<TextBox>(form, "TxtGroupName").Text = typed;
                Click(form, "BtnSave_Click");

                Assert.Equal(result, form.DialogResult);
                Assert.Equal(saved, group.Name);
                Assert.Equal(saved != null, group.IsBasic);
                Assert.Single(_provider.UserDataStore.GroupCollection.ToArray());
            }
        }

        // Advanced... hands a new group's typed name on to GroupConfigForm; an existing group
        // keeps its name until OK.
        [Theory]
        [InlineData(false, "Family")]
        [InlineData(true, "Team")]
        public void AdvancedCarriesTheNameOfANewGroupOnly(bool existing, string expected)
        {
            Profile group = existing ? (Profile)_provider.UserDataStore.GroupCollection[0] : new Profile(2);
            using (GroupForm form = new GroupForm(_provider, group))
            {
                Field<TextBox>(form, "TxtGroupName").Text = "Family";
                Click(form, "BtnAdvanced_Click");

                Assert.Equal(DialogResult.Abort, form.DialogResult);
                Assert.Equal(expected, group.Name);
            }
        }

        // Converting a basic group: OK writes name, zone, work days and hours and the added
        // recurring block onto the group, flags the blocks for the server and clears IsBasic.
        [Fact]
        public void AdvancedGroupSavesSettingsAndBlocks()
        {
            Profile group = new Profile(2);
            group.Name = "Family";
            group.IsBasic = true;
            group.CleanServerUpdate();
            using (GroupConfigForm form = new GroupConfigForm(_provider, group, true, new UltraCalendarLook()))
            {
                ComboBox zones = Field<ComboBox>(form, "ComboTimeZone");
                zones.SelectedIndex = 3;
                CheckedListBox days = Field<CheckedListBox>(form, "ListWorkDays");
                for (int i = 0; i < 7; i++)
                    days.SetItemChecked(i, i == 1 || i == 3);
                Field<DateTimePicker>(form, "PickerWorkDayStart").Value = DateTime.Today.AddHours(7);
                Field<DateTimePicker>(form, "PickerWorkDayStop").Value = DateTime.Today.AddHours(15.5);

                DateTime start = new DateTime(2030, 1, 8, 12, 0, 0);
                Field<DateTimePicker>(form, "PickerBlockStart").Value = start;
                Field<TextBox>(form, "TxtDuration").Text = "1.5 hours";
                Click(form, "BtnAddBlock_Click");
                Click(form, "BtnSave_Click");

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.False(group.IsBasic);
                Assert.Equal(((FreeBusyLib.Util.Calendar.TimeZoneInfo)zones.Items[3]).Index, group.TimeZone);
                Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Wednesday }, group.WorkDays.ToArray());
                Assert.Equal(420, group.WorkDayStart);
                Assert.Equal(930, group.WorkDayStop);
                ProfileRecurrence block = Assert.Single(group.ProfileRecurrences);
                Assert.Equal(start, block.Start);
                Assert.Equal(90, block.Duration);
                Assert.Equal(8, block.DayOfMonth);
                Assert.Equal(1, block.MonthOfYear);
                Assert.Equal((int)RecurrencePatternOccurrenceOfDayInMonth.Second, block.Instance);
                Assert.True(group.IsProfileBlocksNeedSynch());
                Assert.True(group.IsProfileNeedSynch());
            }
        }

        // A block must be shorter than the gap between its chosen days (here Monday and
        // Tuesday), and the work day must end after it starts; neither reaches the group.
        [Fact]
        public void AdvancedGroupRefusesOverlongBlockAndBackwardHours()
        {
            Profile group = new Profile(2);
            group.Name = "Family";
            using (GroupConfigForm form = new GroupConfigForm(_provider, group, false, new UltraCalendarLook()))
            {
                CheckedListBox blockDays = Field<CheckedListBox>(form, "ListBlockDays");
                for (int i = 0; i < 7; i++)
                    blockDays.SetItemChecked(i, i == 1 || i == 2);
                Field<TextBox>(form, "TxtDuration").Text = "2 days";
                Click(form, "BtnAddBlock_Click");
                Assert.Empty(Field<ListBox>(form, "ListBlocks").Items);

                Field<ComboBox>(form, "ComboTimeZone").SelectedIndex = 0;
                Field<DateTimePicker>(form, "PickerWorkDayStart").Value = DateTime.Today.AddHours(17);
                Field<DateTimePicker>(form, "PickerWorkDayStop").Value = DateTime.Today.AddHours(9);
                Click(form, "BtnSave_Click");

                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.Equal(0, group.WorkDayStart);
                Assert.Empty(group.ProfileRecurrences);
            }
        }

        // OK writes the work week, hours, time scale and colour into UserSettings and saves the
        // store before returning OK.
        [Fact]
        public void OptionsSavedIntoUserSettings()
        {
            UserSettings settings = _provider.UserDataStore.UserSettings;
            using (OptionsForm form = new OptionsForm(_provider))
            {
                CheckedListBox days = Field<CheckedListBox>(form, "ListWorkDays");
                days.SetItemChecked((int)DayOfWeek.Friday, false);
                days.SetItemChecked((int)DayOfWeek.Saturday, true);
                Field<DateTimePicker>(form, "PickerWorkDayStart").Value = DateTime.Today.AddHours(10);
                Field<DateTimePicker>(form, "PickerWorkDayStop").Value = DateTime.Today.AddHours(18);
                ComboBox scale = Field<ComboBox>(form, "ComboTimeScale");
                scale.SelectedIndex = scale.Items.Count - 1;
                Field<Button>(form, "BtnUserColor").BackColor = System.Drawing.Color.Green;
                Click(form, "BtnSave_Click");

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Saturday }, settings.WorkDays.ToArray());
                Assert.Equal(TimeSpan.FromHours(10), settings.WorkDayStart.TimeOfDay);
                Assert.Equal(TimeSpan.FromHours(18), settings.WorkDayStop.TimeOfDay);
                Assert.Equal(scale.Items[scale.Items.Count - 1], settings.ScheduleTimeScale);
                Assert.Equal(System.Drawing.Color.Green.ToArgb(), settings.UserColor.ToArgb());
                Assert.True(File.Exists(Path.Combine(_folder, "ZalbeZaViewer.dat")));
            }
        }

        // Before the server has confirmed any of the user's addresses, the invite dialog still
        // lists the groups, keeps the chosen one, and sends from the account's own address.
        [Fact]
        public void InviteDialogWithNoConfirmedAddressOffersTheGroupsAndTheOwnAddress()
        {
            _provider.UserDataStore.User.Email = "me@example.org";
            Profile team = (Profile)_provider.UserDataStore.GroupCollection[0];
            using (AddAttendeeForm form = new AddAttendeeForm(_provider, team, "ann@example.org"))
            {
                form.Show();

                Assert.Same(team, form.SelectedGroup);
                Assert.Equal("me@example.org", form.SelectedSendAsUser);
            }
        }
    }
}
