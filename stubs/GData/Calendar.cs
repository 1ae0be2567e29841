/*
 * Stand-in for the Google GData client library (namespace Google.GData.Calendar), written from its
 * one caller, CalendarProviderGoogle: the calendar service, its event query, and the event feed with
 * its entries. Query fetches the Atom feed over HTTP, with the query's time range as start-min and
 * start-max (UTC), and reads each entry's gd:transparency and gd:when; the feed's rel="next" link
 * is the next page. With credentials set, every request carries them as HTTP Basic. Requests for
 * the host www.google.com go to the base address in the app setting "GoogleHost" when it is set
 * (the loopback stand-in server). A failed request throws GDataRequestException around the
 * WebException.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

using Google.GData.Client;
using Google.GData.Extensions;

namespace Google.GData.Calendar
{
    public class CalendarService
    {
        public const string AtomNamespace = "http://www.w3.org/2005/Atom";
        public const string GDataNamespace = "http://schemas.google.com/g/2005";

        private string _applicationName;
        private string _userName;
        private string _password;

        public CalendarService(string applicationName)
        {
            _applicationName = applicationName;
        }

        public void setUserCredentials(string userName, string password)
        {
            _userName = userName;
            _password = password;
        }

        /// <summary>
        /// Fetches one page of the feed. A URI that already carries start-min (a next link) is
        /// fetched as it is; otherwise the query's range is added.
        /// </summary>
        public EventFeed Query(EventQuery query)
        {
            Uri uri = Redirect(query.Uri);
            string url = uri.AbsoluteUri;
            if (uri.Query.IndexOf("start-min=") < 0)
            {
                url += (uri.Query.Length == 0 ? "?" : "&") +
                    "start-min=" + FormatTime(query.StartTime) + "&start-max=" + FormatTime(query.EndTime);
            }

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = _applicationName;
            if (_userName != null)
            {
                string pair = _userName + ":" + (_password == null ? "" : _password);
                request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(pair));
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(stream);
                    return new EventFeed(doc);
                }
            }
            catch (WebException e)
            {
                HttpWebResponse failed = e.Response as HttpWebResponse;
                if (failed != null && failed.StatusCode == HttpStatusCode.Unauthorized)
                    throw new GDataRequestException("Error authenticating (check the user name and password)", e);
                // Mono words a refused connection as "ConnectFailure"; the text callers look for is
                // the one the .NET Framework gives.
                if (e.Status == WebExceptionStatus.ConnectFailure)
                    e = new WebException("Unable to connect to the remote server", e, e.Status, null);
                throw new GDataRequestException("Execution of request failed: " + url, e);
            }
        }

        private static Uri Redirect(Uri uri)
        {
            // Read from the program's config file itself: under Mono, once System.Web.Services has
            // been used (any SOAP call), ConfigurationManager.AppSettings of a test assembly no longer
            // sees that assembly's config.
            KeyValueConfigurationElement host = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["GoogleHost"];
            if (host == null || host.Value.Length == 0 || uri.Host != "www.google.com")
                return uri;
            Uri target = new Uri(host.Value);
            UriBuilder builder = new UriBuilder(uri);
            builder.Scheme = target.Scheme;
            builder.Host = target.Host;
            builder.Port = target.Port;
            return builder.Uri;
        }

        private static string FormatTime(DateTime time)
        {
            return time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
        }
    }

    public class EventQuery
    {
        private Uri _uri;
        private DateTime _startTime;
        private DateTime _endTime;

        public EventQuery()
        {
        }

        public Uri Uri
        {
            get { return _uri; }
            set { _uri = value; }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
    }

    public class EventFeed
    {
        private List<EventEntry> _entries = new List<EventEntry>();
        private string _nextChunk;

        public EventFeed(XmlDocument doc)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("a", CalendarService.AtomNamespace);
            ns.AddNamespace("gd", CalendarService.GDataNamespace);
            foreach (XmlElement entry in doc.DocumentElement.SelectNodes("a:entry", ns))
                _entries.Add(new EventEntry(entry, ns));
            XmlElement next = (XmlElement)doc.DocumentElement.SelectSingleNode("a:link[@rel='next']", ns);
            if (next != null)
                _nextChunk = next.GetAttribute("href");
        }

        public List<EventEntry> Entries
        {
            get { return _entries; }
        }

        /// <summary>
        /// The address of the next page, or null on the last one.
        /// </summary>
        public string NextChunk
        {
            get { return _nextChunk; }
        }
    }

    public class EventEntry
    {
        public class Transparency
        {
            private string _value;

            public Transparency(string value)
            {
                _value = value;
            }

            public string Value
            {
                get { return _value; }
            }
        }

        private Transparency _transparency;
        private List<When> _times = new List<When>();

        public EventEntry(XmlElement entry, XmlNamespaceManager ns)
        {
            // An entry without gd:transparency has none (null), as in the library.
            XmlElement transparency = (XmlElement)entry.SelectSingleNode("gd:transparency", ns);
            if (transparency != null)
                _transparency = new Transparency(transparency.GetAttribute("value"));
            foreach (XmlElement when in entry.SelectNodes("gd:when", ns))
            {
                _times.Add(new When(
                    XmlConvert.ToDateTime(when.GetAttribute("startTime"), XmlDateTimeSerializationMode.Local),
                    XmlConvert.ToDateTime(when.GetAttribute("endTime"), XmlDateTimeSerializationMode.Local)));
            }
        }

        public Transparency EventTransparency
        {
            get { return _transparency; }
        }

        public List<When> Times
        {
            get { return _times; }
        }
    }
}
