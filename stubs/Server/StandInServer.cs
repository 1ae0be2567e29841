/*
 * Stand-in for the hosts of the program's web services: an HttpListener on a loopback prefix that
 * routes UpdateService.asmx and FreeBusyService.asmx to their handlers, /calendar/feeds/ to the
 * Google feed stand-in and /services/Soap/ to the Salesforce stand-in.
 *
 * The data folder holds: accounts.txt (accounts, see Accounts.cs), state.xml (everything the
 * server keeps), version.txt (the service version reported, default 4.1), message.txt (the
 * diagnostics message), banner.txt (the banner text), outbox/ (mails the server sends: one
 * <e-mail>.txt per activation request) and the Google/Salesforce stand-ins' files.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;

namespace ZalbeZa.StandIn
{
    public class StandInServer
    {
        private string _dataFolder;
        private HttpListener _listener;
        private Thread _thread;
        private AccountStore _accounts;
        private UpdateServiceHandler _updateService;
        private FreeBusyServiceHandler _freeBusyService;

        public StandInServer(string prefix, string dataFolder)
        {
            _dataFolder = dataFolder;
            _accounts = new AccountStore(dataFolder);
            _updateService = new UpdateServiceHandler(this, _accounts);
            _freeBusyService = new FreeBusyServiceHandler(this, _accounts);
            _listener = new HttpListener();
            _listener.Prefixes.Add(prefix);
        }

        #region Properties

        public string DataFolder
        {
            get { return _dataFolder; }
        }

        /// <summary>
        /// The service version from version.txt (default 4.1).
        /// </summary>
        public float ServiceVersion
        {
            get
            {
                string text = ReadDataFile("version.txt");
                return text == null ? 4.1F : float.Parse(text, CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Methods

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Listen);
            _thread.IsBackground = true;
            _thread.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>
        /// The trimmed text of a file in the data folder, or null when it is missing or empty.
        /// </summary>
        public string ReadDataFile(string name)
        {
            string path = Path.Combine(_dataFolder, name);
            if (!File.Exists(path))
            {
                return null;
            }
            string text = File.ReadAllText(path).Trim();
            return text.Length == 0 ? null : text;
        }

        #endregion

        #region Implementation

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = _listener.GetContext();
                }
                catch (Exception)
                {
                    // Stop closes the listener, which ends GetContext with an exception.
                    return;
                }
                ThreadPool.QueueUserWorkItem(Serve, ctx);
            }
        }

        private void Serve(object state)
        {
            HttpListenerContext ctx = (HttpListenerContext)state;
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path.StartsWith("/calendar/feeds/"))
                {
                    GoogleFeeds.Handle(ctx, _dataFolder);
                }
                else if (path.StartsWith("/services/Soap/"))
                {
                    Salesforce.Handle(ctx, _dataFolder);
                }
                else if (path.EndsWith("/UpdateService.asmx", StringComparison.OrdinalIgnoreCase))
                {
                    _updateService.Handle(ctx);
                }
                else if (path.EndsWith("/FreeBusyService.asmx", StringComparison.OrdinalIgnoreCase))
                {
                    _freeBusyService.Handle(ctx);
                }
                else
                {
                    ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try
                {
                    Soap.WriteFault(ctx, "Server", e.Message);
                }
                catch (Exception)
                {
                    // The answer was already under way; nothing more can be said.
                }
            }
        }

        #endregion
    }
}
