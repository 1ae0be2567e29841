/*
 * Stand-in for the Google calendar data feeds (GData v2 Atom), served by StandInServer for paths
 * starting with /calendar/feeds/. One account per file in the data folder:
 *
 *   <data>/google/<user>.xml, for instance <data>/google/alice@example.com.xml:
 *     <account password="secret" cookie="abc123">
 *       <event id="e1" title="Dentist" start="2026-12-18T09:00:00Z" end="2026-12-18T10:00:00Z" />
 *       <event id="e2" title="Lunch" start="2026-12-18T12:00:00+01:00" end="2026-12-18T13:00:00+01:00"
 *              transparency="transparent" />
 *     </account>
 *   start and end are XML date-times; transparency is "opaque" (the default) or "transparent";
 *   cookie (optional) is the secret of the account's private address.
 *
 * Feed addresses: /calendar/feeds/<user>/private/full needs the user's name and password (HTTP Basic,
 * 401 otherwise); <user> "default" is the account signed in. /calendar/feeds/<user>/private-<cookie>/full
 * needs no sign-in but the account's cookie. Anything else is 404. Query: start-min and start-max (the
 * events overlapping that range), start-index (from 1) and max-results (PageSize by default). Each
 * entry carries gd:transparency and gd:when; a rel="next" link leads to the next page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace ZalbeZa.StandIn
{
    /// <summary>
    /// Handle turns off keep-alive and closes the response even when HandleFeed throws. HandleFeed
    /// splits the path after the prefix into user, visibility and projection, then checks either
    /// the Basic credentials or the address cookie against the user's account file. It keeps that
    /// account's events that overlap the requested range, sorts them by start, and writes one page
    /// of them as an Atom feed with OpenSearch counts. A next link is written only while events
    /// remain after the page, and it repeats the same range.
    /// </summary>
    public static class GoogleFeeds
    {
        public const string PathPrefix = "/calendar/feeds/";
        public const int PageSize = 2;
        const string AtomNs = "http://www.w3.org/2005/Atom";
        const string GdNs = "http://schemas.google.com/g/2005";
        const string OpenSearchNs = "http://a9.com/-/spec/opensearchrss/1.0/";

        public static void Handle(HttpListenerContext ctx, string dataFolder)
        {
            // Each answer closes its connection, so that no client keeps one that a stopped
            // server (the tests start and stop servers) has shut.
            ctx.Response.KeepAlive = false;
            try
            {
                HandleFeed(ctx, dataFolder);
            }
            finally
            {
                ctx.Response.Close();
            }
        }

        static void HandleFeed(HttpListenerContext ctx, string dataFolder)
        {
            string[] parts = ctx.Request.Url.AbsolutePath.Substring(PathPrefix.Length).Split('/');
            // Only the full projection is served. The real Google Calendar feeds also offer other
            // projections, such as basic, which this stub answers with 404.
            if (parts.Length != 3 || parts[2] != "full")
            {
                Status(ctx, 404, "Not Found");
                return;
            }
            string user = Uri.UnescapeDataString(parts[0]);
            string visibility = parts[1];
            string signedUser, signedPassword;
            ReadBasic(ctx.Request, out signedUser, out signedPassword);

            XmlElement account;
            if (visibility == "private")
            {
                if (user == "default")
                    user = signedUser;
                account = user == null ? null : LoadAccount(dataFolder, user);
                if (account == null || signedUser != user || signedPassword != account.GetAttribute("password"))
                {
                    ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Google Calendar\"");
                    Status(ctx, 401, "Unauthorized");
                    return;
                }
            }
            else
            {
                account = LoadAccount(dataFolder, user);
                string cookie = account == null ? "" : account.GetAttribute("cookie");
                if (account == null || cookie.Length == 0 || visibility != "private-" + cookie)
                {
                    Status(ctx, 404, "Not Found");
                    return;
                }
            }

            var query = ctx.Request.QueryString;
            DateTime min = query["start-min"] != null ? ParseTime(query["start-min"]) : DateTime.MinValue;
            DateTime max = query["start-max"] != null ? ParseTime(query["start-max"]) : DateTime.MaxValue;
            int startIndex = query["start-index"] != null ? int.Parse(query["start-index"], CultureInfo.InvariantCulture) : 1;
            int maxResults = query["max-results"] != null ? int.Parse(query["max-results"], CultureInfo.InvariantCulture) : PageSize;

            // The events overlapping [min, max), earliest first.
            List<XmlElement> events = new List<XmlElement>();
            foreach (XmlElement e in account.SelectNodes("event"))
            {
                if (ParseTime(e.GetAttribute("end")) > min && ParseTime(e.GetAttribute("start")) < max)
                    events.Add(e);
            }
            events.Sort(delegate (XmlElement a, XmlElement b)
            {
                return ParseTime(a.GetAttribute("start")).CompareTo(ParseTime(b.GetAttribute("start")));
            });

            string feedUrl = ctx.Request.Url.GetLeftPart(UriPartial.Path);
            StringBuilder text = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (XmlWriter w = XmlWriter.Create(text, settings))
            {
                w.WriteStartElement("feed", AtomNs);
                w.WriteAttributeString("xmlns", "gd", null, GdNs);
                w.WriteAttributeString("xmlns", "openSearch", null, OpenSearchNs);
                w.WriteElementString("id", AtomNs, feedUrl);
                w.WriteElementString("updated", AtomNs, FormatTime(DateTime.UtcNow));
                w.WriteElementString("title", AtomNs, user);
                WriteLink(w, "self", ctx.Request.Url.AbsoluteUri);
                int last = Math.Min(events.Count, startIndex - 1 + maxResults);
                if (last < events.Count)
                {
                    StringBuilder next = new StringBuilder(feedUrl).Append("?start-index=").Append(last + 1)
                        .Append("&max-results=").Append(maxResults);
                    if (query["start-min"] != null)
                        next.Append("&start-min=").Append(Uri.EscapeDataString(query["start-min"]));
                    if (query["start-max"] != null)
                        next.Append("&start-max=").Append(Uri.EscapeDataString(query["start-max"]));
                    WriteLink(w, "next", next.ToString());
                }
                w.WriteElementString("totalResults", OpenSearchNs, events.Count.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("startIndex", OpenSearchNs, startIndex.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("itemsPerPage", OpenSearchNs, maxResults.ToString(CultureInfo.InvariantCulture));
                for (int i = startIndex - 1; i < last; i++)
                {
                    XmlElement e = events[i];
                    w.WriteStartElement("entry", AtomNs);
                    w.WriteElementString("id", AtomNs, feedUrl + "/" + e.GetAttribute("id"));
                    w.WriteElementString("title", AtomNs, e.GetAttribute("title"));
                    string transparency = e.GetAttribute("transparency");
                    w.WriteStartElement("transparency", GdNs);
                    w.WriteAttributeString("value", GdNs + "#event." + (transparency.Length == 0 ? "opaque" : transparency));
                    w.WriteEndElement();
                    w.WriteStartElement("when", GdNs);
                    w.WriteAttributeString("startTime", FormatTime(ParseTime(e.GetAttribute("start"))));
                    w.WriteAttributeString("endTime", FormatTime(ParseTime(e.GetAttribute("end"))));
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            byte[] body = new UTF8Encoding(false).GetBytes(text.ToString());
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = "application/atom+xml; charset=UTF-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// The account's element, or null when there is no such file.
        /// </summary>
        static XmlElement LoadAccount(string dataFolder, string user)
        {
            if (user.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || user.StartsWith("."))
                return null;
            string file = Path.Combine(Path.Combine(dataFolder, "google"), user + ".xml");
            if (!File.Exists(file))
                return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc.DocumentElement;
        }

        static void ReadBasic(HttpListenerRequest request, out string user, out string password)
        {
            user = null;
            password = null;
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic "))
                return;
            string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            int colon = pair.IndexOf(':');
            if (colon < 0)
                return;
            user = pair.Substring(0, colon);
            password = pair.Substring(colon + 1);
        }

        static void WriteLink(XmlWriter w, string rel, string href)
        {
            w.WriteStartElement("link", AtomNs);
            w.WriteAttributeString("rel", rel);
            w.WriteAttributeString("type", "application/atom+xml");
            w.WriteAttributeString("href", href);
            w.WriteEndElement();
        }

        static DateTime ParseTime(string text)
        {
            return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Utc);
        }

        static string FormatTime(DateTime utc)
        {
            return utc.ToString("yyyy-MM-dd'T'HH:mm:ss'.000Z'", CultureInfo.InvariantCulture);
        }

        static void Status(HttpListenerContext ctx, int code, string description)
        {
            ctx.Response.StatusCode = code;
            ctx.Response.StatusDescription = description;
            byte[] body = Encoding.UTF8.GetBytes(description);
            ctx.Response.ContentType = "text/plain";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
