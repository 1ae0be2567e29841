/*
 * Stand-in for the program's public FreeBusyService web service (Proxy/FreeBusyService.cs,
 * namespace http://zalbeza.example/webservices/, no header): GetDiagnostics answers the message
 * from message.txt, the server time and the service version; RequestActivation makes the account
 * for an e-mail address (if it has none) and mails its password, i.e. writes it to
 * <dataFolder>/outbox/<e-mail>.txt.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Xml;
using FreeBusyLib.Data;

namespace ZalbeZa.StandIn
{
    /// <summary>
    /// Handle reads the SOAP envelope and dispatches on the body element's local name, answering a
    /// Client fault when there is no body or the operation is unknown. RequestActivation rejects an
    /// address with nothing before '@' or with characters not allowed in a file name, then, under
    /// the store's lock, finds the account or creates and saves a new one, and writes the outbox
    /// file last, so a repeated request rewrites the same file with the stored password.
    /// </summary>
    public class FreeBusyServiceHandler
    {
        public const string Ns = "http://zalbeza.example/webservices/";
        private const int RequestInterval = 30;

        private StandInServer _server;
        private AccountStore _store;

        public FreeBusyServiceHandler(StandInServer server, AccountStore store)
        {
            _server = server;
            _store = store;
        }

        public void Handle(HttpListenerContext ctx)
        {
            XmlDocument envelope = Soap.ReadEnvelope(ctx);
            XmlElement body = envelope == null ? null : Soap.BodyElement(envelope);
            if (body == null)
            {
                Soap.WriteFault(ctx, "Client", "No SOAP body.");
                return;
            }
            switch (body.LocalName)
            {
                case "GetDiagnostics":
                    Soap.WriteResult(ctx, Ns, body.LocalName, GetDiagnostics());
                    break;
                case "RequestActivation":
                    object[] args = Soap.ReadParameters(body, Ns, "userName", typeof(string), "emailAddress", typeof(string));
                    Soap.WriteResult(ctx, Ns, body.LocalName, RequestActivation((string)args[0], (string)args[1]));
                    break;
                default:
                    Soap.WriteFault(ctx, "Client", "Unknown operation " + body.LocalName);
                    break;
            }
        }

        #region Operations

        private DiagnosticsResponse GetDiagnostics()
        {
            DiagnosticsResponse response = new DiagnosticsResponse();
            response.Message = _server.ReadDataFile("message.txt") ?? "The ZalbeZa service is running.";
            response.ServerTime = DateTime.Now;
            response.ServiceVersion = _server.ServiceVersion;
            response.RequestInterval = RequestInterval;
            response.Status = ServiceStatusCode.OK;
            return response;
        }

        /// <summary>
        /// A new address gets an account with a fresh password; a known one gets its password again.
        /// </summary>
        private ActivationRequestResponse RequestActivation(string userName, string emailAddress)
        {
            ActivationRequestResponse response = new ActivationRequestResponse();
            response.RequestInterval = RequestInterval;
            if (emailAddress == null || emailAddress.IndexOf('@') < 1 || emailAddress.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                response.Status = ServiceStatusCode.Err;
                return response;
            }
            lock (_store.Lock)
            {
                Account account = _store.Find(emailAddress);
                if (account == null)
                {
                    account = _store.Create(emailAddress, NewPassword(), userName);
                    _store.Save();
                }
                string outbox = Path.Combine(_server.DataFolder, "outbox");
                Directory.CreateDirectory(outbox);
                File.WriteAllText(Path.Combine(outbox, account.Email + ".txt"),
                    "To: " + account.Email + "\r\nSubject: Your ZalbeZa password\r\n\r\nPassword: " + account.Password + "\r\n");
            }
            response.Status = ServiceStatusCode.OK;
            return response;
        }

        #endregion

        private static string NewPassword()
        {
            byte[] bytes = new byte[6];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes).Replace('+', 'x').Replace('/', 'y');
        }
    }
}
