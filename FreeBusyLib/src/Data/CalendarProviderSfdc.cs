/*
 * Reads busy times from an online CRM account's events (SalesForce.com, through the partner web
 * service proxy SfdcWebReference.SforceService) and caches them as free/busy data, the way the Google
 * provider does: GetFreeBusyData reloads only when the cache is empty or older than the caller's
 * minute limit. A load signs in with the stored user name and password, moves to the server address
 * and session the sign-in answers, and queries the events that overlap the default snapshot range;
 * every event not shown as free becomes a block. Test signs in with given credentials and turns a
 * failure into a user message. The password is kept DPAPI-encrypted and is decrypted on each read.
 */
using System;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml;

using FreeBusyLib.Service;
using FreeBusyLib.SfdcWebReference;

namespace FreeBusyLib.Data
{
    [Serializable]
    public class CalendarProviderSfdc : CalendarProvider
    {
        #region Construction

        public CalendarProviderSfdc()
        {
        }

        /// <summary>
        /// Copies only the credentials; the clone starts with no cache, so its first
        /// GetFreeBusyData call loads.
        /// </summary>
        public override CalendarProvider Clone()
        {
            CalendarProviderSfdc retVal = new CalendarProviderSfdc();
            retVal._userName = _userName;
            retVal._password = _password;
            return retVal;
        }

        #endregion

        #region Properties

        public DateTime LastUpdate
        {
            get
            {
                // A stored time in the future (clock set back) reads as MinValue, so the cache
                // counts as expired.
                if (_lastUpdated > DateTime.Now)
                    return DateTime.MinValue;
                return _lastUpdated;
            }
            set { _lastUpdated = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    this.Dirty = true;
                }
            }
        }

        public string Password
        {
            get
            {
                // _password holds the DPAPI-encrypted text; never set reads as empty.
                string pwd = string.Empty;
                if (_password != null)
                    pwd = DPAPI.Decrypt(_password);
                return pwd;
            }
            set
            {
                string enc = DPAPI.Encrypt(DPAPI.KeyType.UserKey, value);
                if (_password != enc)
                {
                    _password = enc;
                    this.Dirty = true;
                }
            }
        }

        #endregion

        #region CalendarProvider

        public override bool CanPublish()
        {
            return true;
        }

        // Amount of Cache Time in minutes
        public override FreeBusyData GetFreeBusyData(int cacheMinutes)
        {
            if (_dataCache == null || LastUpdate.AddMinutes(cacheMinutes) <= DateTime.Now)
            {
                FreeBusyData data = LoadSfdcData();
                if (data != null)
                    _dataCache = data;
                // LastUpdate advances even after a failed load, so the earlier cache (maybe null)
                // is returned until the next expiry.
                LastUpdate = DateTime.Now;
            }
            return _dataCache;
        }

        public override void ResetCacheTime()
        {
            LastUpdate = DateTime.MinValue;
        }

        #endregion

        #region Methods

        private FreeBusyData LoadSfdcData()
        {
            FreeBusyData fbd = new FreeBusyData();
            fbd.FreeBusyBlocks = new FreeBusyBlockCollection();
            try
            {
                SforceService service = Login(this.UserName, this.Password);

                fbd.SnapshotDate = DateTime.Now;
                fbd.DefaultStartStopTimes();

                QueryResult result = service.query(
                    "SELECT Id, StartDateTime, EndDateTime, ShowAs FROM Event WHERE StartDateTime < " +
                    SoqlTime(fbd.RangeStop) + " AND EndDateTime > " + SoqlTime(fbd.RangeStart));
                if (result.records != null)
                {
                    foreach (sObject record in result.records)
                    {
                        // Events shown as free do not block time.
                        if (Field(record, "ShowAs") == "Free")
                            continue;
                        FreeBusyBlock block = new FreeBusyBlock();
                        block.Start = XmlConvert.ToDateTime(Field(record, "StartDateTime"), XmlDateTimeSerializationMode.Local);
                        block.Stop = XmlConvert.ToDateTime(Field(record, "EndDateTime"), XmlDateTimeSerializationMode.Local);
                        fbd.FreeBusyBlocks.Add(block);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and gives null, so GetFreeBusyData keeps its earlier cache.
                new ExceptionLogger(e);
                return null;
            }
            return fbd;
        }

        /// <summary>
        /// Returns null when the sign-in succeeds and a user message otherwise. It uses only the
        /// arguments, not the stored settings.
        /// </summary>
        public string Test(string userName, string password)
        {
            try
            {
                Login(userName, password);
                return null;
            }
            catch (SoapException ex)
            {
                if (ex.Message.IndexOf("INVALID_LOGIN") >= 0)
                    return "Unable to read availability from SalesForce.com. Please ensure that your UserName and Password are correct.";
                return "Unable to read availability from SalesForce.com.  Please verify your settings and try again.";
            }
            catch (WebException)
            {
                return "Unable to read availability from SalesForce.com. Please ensure that you have a connection to the internet and try again.";
            }
            catch (Exception ex)
            {
                new ExceptionLogger(ex);
                return "Unable to read availability from SalesForce.com.  Please verify your settings and try again.";
            }
        }

        /// <summary>
        /// Signs in and returns a proxy pointed at the session's server, carrying its session id.
        /// </summary>
        private static SforceService Login(string userName, string password)
        {
            SforceService service = new SforceService();
            LoginResult login = service.login(userName, password);
            service.Url = login.serverUrl;
            service.SessionHeaderValue = new SessionHeader();
            service.SessionHeaderValue.sessionId = login.sessionId;
            return service;
        }

        private static string SoqlTime(DateTime time)
        {
            return time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
        }

        private static string Field(sObject record, string name)
        {
            if (record.Any != null)
            {
                foreach (XmlElement field in record.Any)
                {
                    if (field.LocalName == name)
                        return field.InnerText;
                }
            }
            return null;
        }

        #endregion

        #region Fields

        string _userName;
        string _password;
        DateTime _lastUpdated;
        FreeBusyData _dataCache;

        #endregion
    }
}
