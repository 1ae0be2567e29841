/*
 * Stand-in for the Lotus Notes session automation object (ProgID "Notes.NotesSession"), written
 * from the calls that LotusNotesReader makes late-bound: the session's GetDatabase and UserName,
 * the database's IsOpen and GetView, the view's FTSearch, GetFirstDocument and GetNextDocument,
 * and the document's HasItem and GetItemValue (which, as in Notes, always answers an array).
 *
 * Databases are plain text files under the folder named by the appSettings key
 * "NotesDataDirectory" (a relative folder is taken from the program's folder): a database "mail/jdoe.nsf" on server "Mail01" is the file
 * <folder>/Mail01/mail/jdoe.nsf, and on a local replica (empty server) <folder>/mail/jdoe.nsf.
 * The file format:
 *   # a comment line
 *   [($Calendar)]              starts a view; the documents below belong to it
 *   AppointmentType=0          one item per line: Name=value, several values split by ';'
 *   StartDate=2024-01-08       a value yyyy-MM-dd, yyyy-MM-dd HH:mm or HH:mm is a date/time,
 *   StartTime=09:00            a number is a number (Notes numbers are doubles), the rest text
 *   RepeatInstanceDates=2024-01-08;2024-01-15
 *                              a blank line ends a document
 * An item a document lacks reads, as in Notes, as an array holding one empty string.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Notes
{
    [ProgId("Notes.NotesSession")]
    public class NotesSession
    {
        /// <summary>
        /// The signed-in user; the stand-in has no ID file and takes the system user's name.
        /// </summary>
        public string UserName
        {
            get { return Environment.UserName; }
        }

        /// <summary>
        /// Returns the database, which is open when its file exists; createonfail is not honoured.
        /// </summary>
        public NotesDatabase GetDatabase(string server, string dbfile, bool createonfail)
        {
            // Read from the program's config file itself: under Mono, once System.Web.Services has
            // been used, ConfigurationManager.AppSettings of a test assembly no longer sees it.
            KeyValueConfigurationElement setting = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["NotesDataDirectory"];
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, setting == null ? "" : setting.Value);
            string path = string.IsNullOrEmpty(server) ? Path.Combine(folder, dbfile) : Path.Combine(Path.Combine(folder, server), dbfile);
            return new NotesDatabase(path);
        }
    }

    public class NotesDatabase
    {
        private Dictionary<string, List<NotesDocument>> _views = new Dictionary<string, List<NotesDocument>>();
        private bool _isOpen;

        internal NotesDatabase(string path)
        {
            _isOpen = File.Exists(path);
            if (!_isOpen)
                return;
            List<NotesDocument> view = null;
            NotesDocument doc = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    view = new List<NotesDocument>();
                    _views[line.Substring(1, line.Length - 2)] = view;
                    doc = null;
                }
                else if (line.Length == 0)
                    doc = null;
                else if (view != null && line.IndexOf('=') > 0)
                {
                    if (doc == null)
                    {
                        doc = new NotesDocument();
                        view.Add(doc);
                    }
                    int eq = line.IndexOf('=');
                    doc.Items[line.Substring(0, eq).Trim()] = ParseValues(line.Substring(eq + 1));
                }
            }
        }

        public bool IsOpen
        {
            get { return _isOpen; }
        }

        public NotesView GetView(string name)
        {
            List<NotesDocument> docs;
            return _views.TryGetValue(name, out docs) ? new NotesView(docs) : null;
        }

        private static object[] ParseValues(string text)
        {
            string[] parts = text.Split(';');
            object[] values = new object[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                string s = parts[i].Trim();
                DateTime date;
                double number;
                if (DateTime.TryParseExact(s, new[] { "yyyy-MM-dd", "yyyy-MM-dd HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    values[i] = date;
                else if (DateTime.TryParseExact(s, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    values[i] = new DateTime(1899, 12, 30).Add(date.TimeOfDay);
                else if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    values[i] = number;
                else
                    values[i] = s;
            }
            return values;
        }
    }

    public class NotesView
    {
        private List<NotesDocument> _documents;

        internal NotesView(List<NotesDocument> documents)
        {
            _documents = documents;
        }

        /// <summary>
        /// Keeps only the documents that meet the query and returns how many they are. The query
        /// is conditions "[Item] op value" (op &lt;=, &gt;=, &lt;, &gt; or =; a value is a date in
        /// the current culture or a number) joined by AND and OR, with parentheses.
        /// </summary>
        public int FTSearch(string query, int maxDocs)
        {
            List<string> tokens = new List<string>();
            foreach (Match m in Regex.Matches(query, @"\(|\)|\bAND\b|\bOR\b|\[[^\]]+\]\s*(<=|>=|<|>|=)\s*[^()\s]+", RegexOptions.IgnoreCase))
                tokens.Add(m.Value);
            List<NotesDocument> found = new List<NotesDocument>();
            foreach (NotesDocument doc in _documents)
            {
                int pos = 0;
                if (Or(tokens, ref pos, doc) && (maxDocs == 0 || found.Count < maxDocs))
                    found.Add(doc);
            }
            _documents = found;
            return found.Count;
        }

        public NotesDocument GetFirstDocument()
        {
            return _documents.Count > 0 ? _documents[0] : null;
        }

        public NotesDocument GetNextDocument(object document)
        {
            int i = _documents.IndexOf((NotesDocument)document);
            return i >= 0 && i + 1 < _documents.Count ? _documents[i + 1] : null;
        }

        private static bool Or(List<string> tokens, ref int pos, NotesDocument doc)
        {
            bool result = And(tokens, ref pos, doc);
            while (pos < tokens.Count && tokens[pos].ToUpperInvariant() == "OR")
            {
                pos++;
                result = And(tokens, ref pos, doc) | result;
            }
            return result;
        }

        private static bool And(List<string> tokens, ref int pos, NotesDocument doc)
        {
            bool result = Term(tokens, ref pos, doc);
            while (pos < tokens.Count && tokens[pos].ToUpperInvariant() == "AND")
            {
                pos++;
                result = Term(tokens, ref pos, doc) & result;
            }
            return result;
        }

        private static bool Term(List<string> tokens, ref int pos, NotesDocument doc)
        {
            string token = tokens[pos++];
            if (token == "(")
            {
                bool result = Or(tokens, ref pos, doc);
                pos++; // ")"
                return result;
            }
            Match m = Regex.Match(token, @"\[([^\]]+)\]\s*(<=|>=|<|>|=)\s*(\S+)");
            object[] values = doc.GetItemValue(m.Groups[1].Value);
            int cmp;
            if (values[0] is DateTime)
                cmp = ((DateTime)values[0]).Date.CompareTo(DateTime.Parse(m.Groups[3].Value, CultureInfo.CurrentCulture).Date);
            else if (values[0] is double)
                cmp = ((double)values[0]).CompareTo(double.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture));
            else
                return false;
            switch (m.Groups[2].Value)
            {
                case "<=": return cmp <= 0;
                case ">=": return cmp >= 0;
                case "<": return cmp < 0;
                case ">": return cmp > 0;
                default: return cmp == 0;
            }
        }
    }

    public class NotesDocument
    {
        internal Dictionary<string, object[]> Items = new Dictionary<string, object[]>(StringComparer.OrdinalIgnoreCase);

        public bool HasItem(string name)
        {
            return Items.ContainsKey(name);
        }

        public object[] GetItemValue(string name)
        {
            object[] values;
            return Items.TryGetValue(name, out values) ? values : new object[] { "" };
        }
    }
}
