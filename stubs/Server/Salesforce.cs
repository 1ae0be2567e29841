/*
 * Stand-in for the online CRM partner web service (SalesForce.com SOAP API 8.0, namespace
 * urn:partner.soap.sforce.com), served by StandInServer for paths starting with /services/Soap/.
 * It answers two calls: login (the user name and password are checked against the account file; a
 * LoginFault otherwise), which returns a session id and a server address on this same server, and
 * query with that session (INVALID_SESSION_ID otherwise), which reads the account's events. Of SOQL it
 * understands "SELECT <fields> FROM Event [WHERE <cond> AND ...]" where each condition compares
 * StartDateTime or EndDateTime (<, <=, >, >=, =) with a date-time literal. One account per file:
 *
 *   <data>/sfdc/<user>.xml, for instance <data>/sfdc/bob@example.com.xml:
 *     <account password="secret">
 *       <event id="00U000000000001" subject="Call" start="2026-12-18T09:00:00Z" end="2026-12-18T10:00:00Z" />
 *       <event id="00U000000000002" subject="Note" start="2026-12-18T11:00:00Z" end="2026-12-18T11:30:00Z"
 *              showAs="Free" />
 *     </account>
 *   start and end are XML date-times; showAs is Busy (the default), OutOfOffice or Free.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace ZalbeZa.StandIn
{
    public static class Salesforce
    {
        public const string PathPrefix = "/services/Soap/";
        const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        const string PartnerNs = "urn:partner.soap.sforce.com";
        const string SObjectNs = "urn:sobject.partner.soap.sforce.com";
        const string FaultNs = "urn:fault.partner.soap.sforce.com";
        const string XsiNs = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// Open sessions: session id to user name.
        /// </summary>
        static readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();

        /// <summary>
        /// The Event fields a query may select, with the attribute of the data file each one reads.
        /// </summary>
        static readonly Dictionary<string, string> _eventFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Id", "id" }, { "Subject", "subject" }, { "StartDateTime", "start" }, { "EndDateTime", "end" }, { "ShowAs", "showAs" }
        };

        public static void Handle(HttpListenerContext ctx, string dataFolder)
        {
            // Each answer closes its connection, so that no client keeps one that a stopped
            // server (the tests start and stop servers) has shut.
            ctx.Response.KeepAlive = false;
            try
            {
                XmlDocument envelope = new XmlDocument();
                envelope.Load(ctx.Request.InputStream);
                XmlNamespaceManager ns = new XmlNamespaceManager(envelope.NameTable);
                ns.AddNamespace("s", SoapNs);
                ns.AddNamespace("p", PartnerNs);
                XmlElement call = (XmlElement)envelope.SelectSingleNode("/s:Envelope/s:Body/*", ns);
                if (call != null && call.NamespaceURI == PartnerNs && call.LocalName == "login")
                    Login(ctx, dataFolder, call, ns);
                else if (call != null && call.NamespaceURI == PartnerNs && call.LocalName == "query")
                    Query(ctx, dataFolder, envelope, call, ns);
                else
                    Fault(ctx, "UnexpectedErrorFault", "UNKNOWN_EXCEPTION", "Unknown call");
            }
            finally
            {
                ctx.Response.Close();
            }
        }

        static void Login(HttpListenerContext ctx, string dataFolder, XmlElement call, XmlNamespaceManager ns)
        {
            string user = Text(call, "p:username", ns);
            string password = Text(call, "p:password", ns);
            XmlElement account = LoadAccount(dataFolder, user);
            if (account == null || password != account.GetAttribute("password"))
            {
                Fault(ctx, "LoginFault", "INVALID_LOGIN", "Invalid username, password, security token; or user locked out.");
                return;
            }
            string sessionId = Guid.NewGuid().ToString("N");
            // Sessions stay valid until the process ends, because nothing ever removes an entry
            // here. The real service ends a session after a period without use.
            lock (_sessions)
                _sessions[sessionId] = user;
            string serverUrl = ctx.Request.Url.GetLeftPart(UriPartial.Authority) + PathPrefix + "u/8.0/00D000000000001";
            Respond(ctx, "loginResponse", delegate (XmlWriter w)
            {
                // The real loginResult has more fields than these three, such as userInfo.
                w.WriteElementString("serverUrl", PartnerNs, serverUrl);
                w.WriteElementString("sessionId", PartnerNs, sessionId);
                w.WriteElementString("userId", PartnerNs, "005" + user.GetHashCode().ToString("X8"));
            });
        }

        static void Query(HttpListenerContext ctx, string dataFolder, XmlDocument envelope, XmlElement call, XmlNamespaceManager ns)
        {
            string sessionId = Text(envelope.DocumentElement, "s:Header/p:SessionHeader/p:sessionId", ns);
            string user = null;
            lock (_sessions)
            {
                if (sessionId != null)
                    _sessions.TryGetValue(sessionId, out user);
            }
            XmlElement account = user == null ? null : LoadAccount(dataFolder, user);
            if (account == null)
            {
                Fault(ctx, "UnexpectedErrorFault", "INVALID_SESSION_ID", "Invalid Session ID found in SessionHeader: Illegal Session");
                return;
            }

            string soql = Text(call, "p:queryString", ns) ?? "";
            // This stub answers MALFORMED_QUERY to any statement outside this shape, such as one
            // with ORDER BY, LIMIT, OR, a subquery or an object other than Event. The real service
            // accepts such queries.
            Match statement = Regex.Match(soql, @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+?))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!statement.Success || !statement.Groups[2].Value.Equals("Event", StringComparison.OrdinalIgnoreCase))
            {
                Fault(ctx, "MalformedQueryFault", "MALFORMED_QUERY", "Only SELECT ... FROM Event [WHERE ...] is understood");
                return;
            }
            List<string> fields = new List<string>();
            foreach (string field in statement.Groups[1].Value.Split(','))
            {
                string name = field.Trim();
                if (!_eventFields.ContainsKey(name))
                {
                    Fault(ctx, "InvalidFieldFault", "INVALID_FIELD", "No such column '" + name + "' on entity 'Event'");
                    return;
                }
                fields.Add(name);
            }
            List<Match> conditions = new List<Match>();
            if (statement.Groups[3].Success)
            {
                foreach (string condition in Regex.Split(statement.Groups[3].Value, @"\s+AND\s+", RegexOptions.IgnoreCase))
                {
                    // This stub answers MALFORMED_QUERY to a condition on any other field,
                    // although real SOQL allows one. A literal that is not an XML date-time, such
                    // as TODAY, gives no query fault here. Instead, ParseTime throws out of Handle
                    // as soon as an event is compared.
                    Match m = Regex.Match(condition.Trim(), @"^(StartDateTime|EndDateTime)\s*(<=|>=|<|>|=)\s*(\S+)$", RegexOptions.IgnoreCase);
                    if (!m.Success)
                    {
                        Fault(ctx, "MalformedQueryFault", "MALFORMED_QUERY", "Cannot read the condition '" + condition.Trim() + "'");
                        return;
                    }
                    conditions.Add(m);
                }
            }

            List<XmlElement> records = new List<XmlElement>();
            foreach (XmlElement e in account.SelectNodes("event"))
            {
                bool match = true;
                foreach (Match m in conditions)
                {
                    string attribute = _eventFields[m.Groups[1].Value];
                    int order = ParseTime(e.GetAttribute(attribute)).CompareTo(ParseTime(m.Groups[3].Value));
                    switch (m.Groups[2].Value)
                    {
                        case "<": match &= order < 0; break;
                        case "<=": match &= order <= 0; break;
                        case ">": match &= order > 0; break;
                        case ">=": match &= order >= 0; break;
                        default: match &= order == 0; break;
                    }
                }
                if (match)
                    records.Add(e);
            }

            Respond(ctx, "queryResponse", delegate (XmlWriter w)
            {
                // This stub returns every matching record in one answer, with done set to true and
                // a nil queryLocator. The real service splits large results into batches, which
                // the client fetches with queryMore.
                w.WriteElementString("done", PartnerNs, "true");
                w.WriteStartElement("queryLocator", PartnerNs);
                w.WriteAttributeString("nil", XsiNs, "true");
                w.WriteEndElement();
                foreach (XmlElement e in records)
                {
                    w.WriteStartElement("records", PartnerNs);
                    w.WriteElementString("type", SObjectNs, "Event");
                    w.WriteElementString("Id", SObjectNs, e.GetAttribute("id"));
                    foreach (string field in fields)
                    {
                        if (field.Equals("Id", StringComparison.OrdinalIgnoreCase))
                            continue;
                        string value = e.GetAttribute(_eventFields[field]);
                        if (field.EndsWith("DateTime", StringComparison.OrdinalIgnoreCase))
                            value = ParseTime(value).ToString("yyyy-MM-dd'T'HH:mm:ss'.000Z'", CultureInfo.InvariantCulture);
                        else if (field.Equals("ShowAs", StringComparison.OrdinalIgnoreCase) && value.Length == 0)
                            value = "Busy";
                        w.WriteElementString(field, SObjectNs, value);
                    }
                    w.WriteEndElement();
                }
                w.WriteElementString("size", PartnerNs, records.Count.ToString(CultureInfo.InvariantCulture));
            });
        }

        /// <summary>
        /// The account's element, or null when there is no such file.
        /// </summary>
        static XmlElement LoadAccount(string dataFolder, string user)
        {
            if (user == null || user.Length == 0 || user.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || user.StartsWith("."))
                return null;
            string file = Path.Combine(Path.Combine(dataFolder, "sfdc"), user + ".xml");
            if (!File.Exists(file))
                return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc.DocumentElement;
        }

        static string Text(XmlNode node, string xpath, XmlNamespaceManager ns)
        {
            XmlNode found = node.SelectSingleNode(xpath, ns);
            return found == null ? null : found.InnerText;
        }

        static DateTime ParseTime(string text)
        {
            return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Utc);
        }

        delegate void ResultWriter(XmlWriter w);

        /// <summary>
        /// Writes &lt;op xmlns=partner&gt;&lt;result&gt;...&lt;/result&gt;&lt;/op&gt; in a SOAP 1.1 envelope.
        /// </summary>
        static void Respond(HttpListenerContext ctx, string op, ResultWriter writeResult)
        {
            Send(ctx, 200, delegate (XmlWriter w)
            {
                w.WriteStartElement(op, PartnerNs);
                w.WriteStartElement("result", PartnerNs);
                writeResult(w);
                w.WriteEndElement();
                w.WriteEndElement();
            });
        }

        static void Fault(HttpListenerContext ctx, string faultType, string code, string message)
        {
            Send(ctx, 500, delegate (XmlWriter w)
            {
                w.WriteStartElement("Fault", SoapNs);
                w.WriteElementString("faultcode", "sf:" + code);
                w.WriteElementString("faultstring", code + ": " + message);
                w.WriteStartElement("detail");
                w.WriteStartElement("sf", faultType, FaultNs);
                w.WriteElementString("exceptionCode", FaultNs, code);
                w.WriteElementString("exceptionMessage", FaultNs, message);
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
            });
        }

        static void Send(HttpListenerContext ctx, int status, ResultWriter writeBody)
        {
            StringBuilder text = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (XmlWriter w = XmlWriter.Create(text, settings))
            {
                w.WriteStartElement("soapenv", "Envelope", SoapNs);
                w.WriteAttributeString("xmlns", "sf", null, FaultNs);
                w.WriteAttributeString("xmlns", "xsi", null, XsiNs);
                w.WriteStartElement("Body", SoapNs);
                writeBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            byte[] body = new UTF8Encoding(false).GetBytes(text.ToString());
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
