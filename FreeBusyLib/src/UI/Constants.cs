/*
 * Holds the user-facing strings the forms show: provider names, help links, message-box texts and
 * titles, status texts, date formats, registry value names and an email pattern. The first block
 * are compile-time constants, so their values are copied into every assembly that uses them, and a
 * change needs those callers rebuilt. The later block are static fields, initialised in textual
 * order before the class is first used, and any code may reassign them. Strings holding {0} are
 * patterns for String.Format and are not meant to be shown as they stand.
 */
using System;

namespace FreeBusyLib.UI
{
	/// <summary>
	/// User-facing texts, formats and links.
	/// </summary>
	public class Constants
	{
		//
		// Names for some of the provider types
		//
		public const string ACCOUNT_TYPE_NAME_GOOGLE = "Google Calendar";
		public const string ACCOUNT_TYPE_NAME_YAHOO = "Yahoo";
		public const string ACCOUNT_TYPE_NAME_OUTLOOK = "Microsoft Outlook";
		public const string ACCOUNT_TYPE_NAME_LOTUS = "Lotus Notes";
		public const string ACCOUNT_TYPE_NAME_SFDC = "SalesForce.com";
		public const string ACCOUNT_TYPE_NAME_ICALENDAR = "iCalendar";
		public const string ACCOUNT_TYPE_NAME_VIEWER = "View Only";
		public const string ACCOUNT_TYPE_NAME_MISSING = "Not Configured";
		public const string ACCOUNT_TYPE_NAME_SELECT = "Select...";

		/// <summary>
		/// There is one help link for each of five provider names above. Yahoo, View Only, Not
		/// Configured and Select... have no link here.
		/// </summary>
		public const string URL_HELP_OUTLOOK = "http://www.zalbeza.example/HelpConfigOutlook.aspx";
		public const string URL_HELP_ICALENDAR = "http://www.zalbeza.example/HelpConfigICalendar.aspx";
		public const string URL_HELP_LOTUSNOTES = "http://www.zalbeza.example/HelpConfigLotusNotes.aspx";
		public const string URL_HELP_GOOGLE = "http://www.zalbeza.example/HelpConfigGoogle.aspx";
		public const string URL_HELP_SFDC = "http://www.zalbeza.example/HelpConfigSfdc.aspx";
		
		/// <summary>
		/// The \n\n pairs split these texts into paragraphs wherever they are shown. The double
		/// spaces after full stops are part of the text, so any comparison against these strings
		/// must keep them.
		/// </summary>
		public const string MESSAGE_PREREGESTRATION_REQUEST_COMPLETE = 
			"An email has been sent to confirm your email address.  " +
			"After you receive the email, you will be able to sign in to ZalbeZa.\n\n" +
			"If you do not receive the email in the next few minutes, please check your junk/spam folders.  ";

		public const string MESSAGE_PREREGESTRATION_REQUEST_FAILED = 
			"We are unable to complete your request at this time.  " +
			"Please ensure that you are connected to the internet and try again.";

		public const string MESSAGE_EMIAL_NO_MATCH = "Email and Confirm Email must be the same.";

		public const string MESSAGE_DUPLICATE_EMAIL_ENTERED = "This email address has already been added.  Please select a new email address.";

		public const string MESSAGE_DUPLICATE_CALENDAR_NAMED = "This calendar name has already been used.  Please select a new calendar name.";

		public const string MESSAGE_DUPLICATE_ALIAS_NAMED = "This account has previously been added.";

		public const string MESSAGE_MUST_SELECT_PROVIDER = "Please select a Calendar Type.";

		/// <summary>
		/// Each feature has a block of texts by trial state. Calendars, email accounts and groups
		/// each have ended, not-started and started texts, and only calendars also has a text for a
		/// user who has not signed in.
		/// </summary>
		public const string MESSAGE_PRO_CALENDAR_ENDED = 
			"Multiple calendars is a feature of ZalbeZa Pro.\n\n" + 
			"Your free trial of ZalbeZa Pro has expired.\nTo subscribe, visit www.zalbeza.example.";

		public const string MESSAGE_PRO_CALENDAR_NOT_STARTED = 
			"Multiple calendars is a feature of ZalbeZa Pro.\n\n" + 
			"Click OK to start your free trial.\nTo subscribe to ZalbeZa Pro, visit www.zalbeza.example.";

		public const string MESSAGE_PRO_CALENDAR_STARTED = 
			"Multiple calendars is a feature of ZalbeZa Pro.\n\n" + 
			"You are currently receiving this feature as part of the free trial period.\nTo subscribe to ZalbeZa Pro, visit www.zalbeza.example.";

		public const string MESSAGE_PRO_CALENDAR_NOT_LOGGED_IN = 
			"Multiple calendars is a feature of ZalbeZa Pro.\n\n" + 
			"To use this feature you must first sign in.";

		public const string MESSAGE_PRO_ALIAS_ENDED = 
			"Multiple email accounts is a feature of ZalbeZa Pro.\n\n" + 
			"Your free trial of ZalbeZa Pro has expired.\nTo subscribe, visit www.zalbeza.example.";

		public const string MESSAGE_PRO_ALIAS_NOT_STARTED = 
			"Multiple email accounts is a feature of ZalbeZa Pro.\n\n" +
			"Click OK to start your free trial.\nTo subscribe to ZalbeZa Pro, visit www.zalbeza.example.";

		public const string MESSAGE_PRO_ALIAS_STARTED = 
			"Multiple email accounts is a feature of ZalbeZa Pro.\n\n" + 
			"You are currently receiving this feature as part of the free trial period.\nTo subscribe to ZalbeZa Pro, visit www.zalbeza.example.";

		public const string MESSAGE_PRO_GROUP_ENDED = 
			"ZalbeZa Groups is a feature of ZalbeZa Pro.\n\n" + 
			"Your free trial of ZalbeZa Pro has expired.\nTo subscribe, visit www.zalbeza.example.";


		public const string MESSAGE_PRO_GROUP_NOT_STARTED = 
			"ZalbeZa Groups is a feature of ZalbeZa Pro.\n\n" +
			"Click OK to start your free trial.\nTo subscribe to ZalbeZa Pro, visit www.zalbeza.example.";

		public const string MESSAGE_PRO_GROUP_STARTED = 
			"ZalbeZa Groups is a feature of ZalbeZa Pro.\n\n" + 
			"You are currently receiving this feature as part of the free trial period.\nTo subscribe to ZalbeZa Pro, visit www.zalbeza.example.";

		/// <summary>
		/// These are .NET custom date patterns. MMM is the abbreviated month name, d is the day
		/// without a leading zero, hh is a 12-hour hour with a leading zero and tt is the AM/PM
		/// designator. The month name and the designator therefore follow the formatting culture.
		/// </summary>
		public static string SHORT_DATE_FORMAT = "MMM d, yyyy";
		public static string LONG_DATE_FORMAT = "MMM d, yyyy hh:mm tt";

		public static string DEFALUT_PROFILE_NAME = "My Contacts";

		/// <summary>
		/// These hold the names under which values are stored, not the values themselves. Renaming
		/// one changes where stored data is looked up, not the data already written.
		/// </summary>
		public static string REGISTRY_VALUE_USEREMAIL = "UserEmail";
		public static string REGISTRY_VALUE_REGISTRATIONCODE = "RegistrationCode";
		public static string REGISTRY_VALUE_LOCAL_DATA_DIRECTORY = "LocalDataDirectory";
				
		public static string VALUE_EMPTY = "";

		public static string TITLE_GROUP_PREVIEW = "ZalbeZa - Group Configuration (Free Preview Period)";

		public static string GROUP_PREVIEW = "ZalbeZa Pro - Free Preview";
		public static string GROUP_PAID = "ZalbeZa Pro - Subscription";

		public static string MAIN_URL = "http://www.zalbeza.example";
		public static string DOWNLOAD_URL = "http://www.zalbeza.example/Download.aspx";
		public static string PROFILE_INFO_URL = "http://www.zalbeza.example/ZalbeZaPro.aspx";
		public static string PROFILE_SUPPORT_URL = "http://www.zalbeza.example/Support.aspx";
		
		/// <summary>
		/// This concatenation runs once while the static fields are initialised in textual order.
		/// DOWNLOAD_URL must stay declared above this line, or it would still be null here and the
		/// text would end after "at: ". Reassigning DOWNLOAD_URL later does not change this
		/// message.
		/// </summary>
		public static string MESSAGE_UNABLE_TO_OPEN_BROWSER ="We are unable to start your browser. Please download the latest version of ZalbeZa at: " + DOWNLOAD_URL;
		public static string MESSAGE_REGESTRATION_CODE_REQUEST_FAILED = 
			"We are unable to request your registration code at this time.  " +
			"Please ensure that you are connected and try again.";

		public static string MESSAGE_REGESTRATION_CODE_REQUESTED = "Your registration code has been requested.";

		public static string MESSAGE_REGESTRATION_VALIDATION_REQUEST_SUCCESS = "Your registration is complete. Thank you for using ZalbeZa.";

		public static string MESSAGE_SIGN_IN_INVALID = "We are unable to sign you in.\nPlease ensure that you have entered the correct information and try again.";

		public static string MESSAGEBOX_TITLE_NORMAL = "ZalbeZa";
		public static string MESSAGEBOX_TITLE_CONFIRM = "ZalbeZa - Confirm";
		
		public static string MESSAGE_INVALID_EMAIL_ENTERED = 
			"A valid email address is required.";

		public static string MESSAGE_INVALID_REGISTRATION_CODE = 
			"A valid registration code is required.";

		public static string MESSAGE_ERROR_REQUESTING_CODE = "Unable to request code at this time. Please try again.";

		public static string MESSAGE_ERROR_SIGN_IN = 
			"We were unable to sign you in at this time.\n" +
			"Please ensure that you are connected to the internet and try again.";

		public static string MESSAGE_CONFIRM_CHANGE_REGISTERED_EMAIL ="Changing your email will remove your contact information, are you sure you want to continue?";

		public static string MESSAGE_CALENDAR_NAME_REQUIRED = 
			"Calendar Name Is Required.";

		public static string MESSAGE_BIND_REGESTRATION_CODE_REQUESTED = 
			"Your registration code will be sent to the email address provided.";

		public static string MESSAGE_BIND_REGESTRATION_CODE_REQUEST_FAILED = 
			"We are unable to request the registration code at this time.  Please ensure " +
			"that you have entered an email address of an existing account and are connected to the internet.";

		public static string MESSAGE_BIND_REQUEST_SUCCESS = 
			"Your calendar has been added.  Thank your for using ZalbeZa";
		
		public static string MESSAGE_BIND_REQUEST_FAILED = 
			"We are unable to add the account at this time.  " + 
			"Please ensure that you have entered the correct information and try again.";

		/// <summary>
		/// {0} is filled by String.Format with whatever the caller passes, here the other person. A
		/// literal brace added to these texts would have to be doubled, or String.Format throws a
		/// FormatException.
		/// </summary>
		public static string MESSAGE_REQUESTED_SHARE = "{0} has invited you to share their availability. Please select an action below.";

		public static string MESSAGE_REJECT_SHARE = "You have chosen not to share your availability with {0}.  You may optionally enter a note that will be sent along with your rejection.";

		/// <summary>
		/// This is written as a regular C# string, so each \\w reaches the regex engine as \w. The
		/// pattern asks for word characters optionally joined by -, + or ., then @, then a domain
		/// containing at least one dot. It has no ^ or $ anchors, so Regex.IsMatch succeeds when
		/// any part of the input matches.
		/// </summary>
		public static string EXPRESSION_VALID_EMAIL = "\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";

		public static string STAUTS_PROFILE_PREVIEW_ENDED = "Your ZalbeZa Pro preview period has ended.  For more information please visit www.zalbeza.example.";

		public static string STATUS_MAIN_UPDATES_PROCESSING = "(Updates processing)";
		public static string STATUS_MAIN_UPDATES_PENDING = "(Updates pending)";
		public static string STATUS_MAIN_NORMAL = "Synchronized with ZalbeZa";

		public static string MESSAGE_ONE_ACCOUNT_REQUIRED_FOR_DELETION = "You must select one calendar to remove.";
		
		public static string MESSAGE_CANNOT_DELETE_THIS_ACCOUNT = "You may not delete your primary calendar";

		public static string CANNOT_OPEN_BROWSER = "We are unable to open your browser.  Please visit www.zalbeza.example";

		public static string MESSAGE_CONCURRENCY_ERROR = "Your contacts and/or groups are out of synch with the ZalbeZa Server.  \n\nYour information has been reset to the last successful server update.  " +
			"This can be caused if you are using this account on multiple computers.  \n\n" +
			"If this problem persists, please contact ZalbeZa support.";
 
		public static string MESSAGE_INVITATION_DEFAULT ="";
		
		/// <summary>
		/// {0} receives the end of the period. If a caller passes a DateTime instead of a
		/// preformatted string, String.Format uses the culture's default pattern, not
		/// SHORT_DATE_FORMAT.
		/// </summary>
		public static string MESSAGE_PRO_ENABLED ="Service Active Through {0}";
		public static string MESSAGE_PRO_TRIAL_ENDED ="Free Trial Period Complete";
		public static string MESSAGE_PRO_TRIAL_STARTED ="Free Trial Active Through {0}";
		public static string MESSAGE_PRO_TRIAL_NOT_STARTED ="Free Trial Not Started";

		
	}
}
