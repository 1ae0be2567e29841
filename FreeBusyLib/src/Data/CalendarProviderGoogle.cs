/*
 * Reads busy times from a Google calendar feed and caches them as free/busy data. GetFreeBusyData
 * reloads through LoadGoogleData only when the cache is empty or older than the caller's minute
 * limit. LoadGoogleData either signs in with the stored user name and password against the default
 * private feed or reads a feed path the user supplied. It then pages through every event in the
 * default range and turns each opaque event time into a block. Test tries the same connection with
 * given settings and turns any failure into a user message. The password is kept encrypted and is
 * decrypted on each read.
 */
using System;

using System.Xml.Serialization;
using FreeBusyLib.Util.Serialization;
using FreeBusyLib.Util.Serialization.Google;

using Google.GData.Client;
using Google.GData.Calendar;
using Google.GData.Extensions;

using FreeBusyLib.Data;
using FreeBusyLib.Service;

using FreeBusyLib.Util;
using FreeBusyLib.Util.Calendar;
using TimeZoneInfo = FreeBusyLib.Util.Calendar.TimeZoneInfo;

namespace FreeBusyLib.Data
{
  [Serializable]
  public class CalendarProviderGoogle : CalendarProvider
  {
    /// <summary>
    /// Copies only the connection settings. The clone starts with no cache and a MinValue
    /// last-update time, so its first GetFreeBusyData call reloads.
    /// </summary>
    public override CalendarProvider Clone()
    {
      CalendarProviderGoogle cpgNew = new CalendarProviderGoogle();
      cpgNew._googlePath = _googlePath;
      cpgNew._password = _password;
      cpgNew._userName = _userName;
      cpgNew._simpleMode = _simpleMode;
      return cpgNew;
    }

    public DateTime LastUpdate
    {
      get
      {
        // A stored time in the future, for instance after the clock was set back, reads as
        // MinValue, so the cache counts as expired instead of staying valid until that time.
        if (_lastUpdated > DateTime.Now)
          return DateTime.MinValue;
        else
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
        // _password holds the DPAPI-encrypted text; a null field, meaning the password was never
        // set, reads as an empty string.
        string pwd = string.Empty;
        if (_password != null)
          pwd = DPAPI.Decrypt(_password);
        return pwd;
      }
      set
      {
        // The new value is encrypted first and compared in encrypted form, and Dirty is set only
        // when that text differs.
        string enc = DPAPI.Encrypt(DPAPI.KeyType.UserKey, value);
        if (_password != enc)
        {
          _password = enc;
          this.Dirty = true;
        }
      }
    }

    public string GooglePath
    {
      get { return _googlePath; }
      set
      {
        if (_googlePath != value)
        {
          _googlePath = value;
          this.Dirty = true;
        }
      }
    }

    public bool SimpleMode
    {
      get { return _simpleMode; }
      set
      {
        if (_simpleMode != value)
        {
          _simpleMode = value;
          this.Dirty = true;
        }
      }
    }


    public override bool CanPublish()
    {
      return true;
    }

    // Amount of Cache Time in minutes
    public override FreeBusyData GetFreeBusyData(int cacheMinutes)
    {
      // Example: with cacheMinutes 15 and the last load at 10:00, a call at 10:15 reloads and a
      // call at 10:14 returns the cache.
      if (_dataCache == null || LastUpdate.AddMinutes(cacheMinutes) <= DateTime.Now)
      {
        if (_simpleMode)
        {
          FreeBusyData data = LoadGoogleData();
          if (data != null)
            _dataCache = data;
        }
        else
        {
          FreeBusyData data = LoadGoogleData();
          if (data != null)
            _dataCache = data;
        }
        // LastUpdate advances even when the load returned null, so the previous cache, which may
        // be null, is returned until the next expiry.
        LastUpdate = DateTime.Now;
      }
      return _dataCache;
    }

    private FreeBusyData LoadGoogleData()
    {
      FreeBusyData fbd = new FreeBusyData();
      fbd.FreeBusyBlocks = new FreeBusyBlockCollection();
      try
      {
        // The offset is read once before the query and applied to every block whose start falls
        // between DstOffsetBugStart and DstOffsetBugEnd.
        int offset = TimeZoneInfo.GetDstOffsetBugMinutes();
        EventQuery query = new EventQuery();
        CalendarService service = new CalendarService("ZalbeZa");
        if (_simpleMode)
        {
          // Simple mode ignores GooglePath and reads the signed-in user's default private feed.
          query.Uri = new Uri(DEFAULT_URI);
          service.setUserCredentials(this.UserName, this.Password);
        }
        else
        {
          // Paths saved to the user database from previous versions
          // of the ZalbeZa client contained an extra path element
          // of "/basic" which the Google calendar API does not like.
          // Check for this by seeing if the path ends with "/basic".
          // If so, strip off the extra element.
          string path = GooglePath;
          // Example: a path ending in /private/basic becomes one ending in /private/full; any
          // other path is used unchanged.
          if (path.EndsWith("/basic"))
          {
            path = path.Substring(0, path.LastIndexOf("/basic"));
            path = path + "/full";
          }

          query.Uri = new Uri(path);
        }

        fbd.SnapshotDate = DateTime.Now;
        // DefaultStartStopTimes fills RangeStart and RangeStop, which then bound the query.
        fbd.DefaultStartStopTimes();

        query.StartTime = fbd.RangeStart;
        query.EndTime = fbd.RangeStop;
        EventFeed feed = service.Query(query);
        // Pages are followed through NextChunk until a page comes back with no entries or has no
        // further link.
        while (feed != null && feed.Entries.Count > 0)
        {
          foreach (EventEntry entry in feed.Entries)
          {
            // Only opaque events count as busy; events marked transparent are skipped.
            if (entry.EventTransparency.Value == "http://schemas.google.com/g/2005#event.opaque")
            {
              if (entry.Times.Count > 0)
              {
                // An entry with several When times produces one block for each time.
                foreach (When when in entry.Times)
                {
                  FreeBusyBlock block = new FreeBusyBlock();
                  fbd.FreeBusyBlocks.Add(block);
                  block.Start = when.StartTime;
                  block.Stop = when.EndTime;

                  // Fix 3331: Microsoft will not correctly set HasDST() to false until
                  // Nov 2007.  For any event scheduled between April 7 - Oct 28 2007,
                  // we check for DST and make the appropriate adjustment.
                  if (block.Start.Date >= TimeZoneInfo.DstOffsetBugStart.Date &&
                      block.Start.Date <= TimeZoneInfo.DstOffsetBugEnd)
                  {
                    block.Start = block.Start.AddMinutes(offset);
                    block.Stop = block.Stop.AddMinutes(offset);
                  }
                }
              }
            }
          }

          if (feed.NextChunk != null)
          {
            query.Uri = new Uri(feed.NextChunk);
            feed = service.Query(query);
          }
          else
          {
            feed = null;
            break;
          }
        }
      }
      catch (Exception e)
      {
        // Any failure, from sign-in to reading entries, is logged and gives null, so
        // GetFreeBusyData keeps its earlier cache.
        new ExceptionLogger(e);
        return null;
      }

      return fbd;
    }

    /// <summary>
    /// Returns null on success and a user message otherwise. It uses only the arguments, not the
    /// stored settings, and queries today plus six days.
    /// </summary>
    public string Test(string userName, string password, string url, bool simpleMode)
    {
      try
      {
        EventQuery query = new EventQuery();
        CalendarService service = new CalendarService("ZalbeZa");
        if (simpleMode)
        {
          query.Uri = new Uri(DEFAULT_URI);
          service.setUserCredentials(userName, password);
        }
        else
        {
          // Paths saved to the user database from previous versions
          // of the ZalbeZa client contained an extra path element
          // of "/basic" which the Google calendar API does not like.
          // Check for this by seeing if the path ends with "/basic".
          // If so, strip off the extra element.
          string path = url;
          if (path.EndsWith("/basic"))
          {
            path = path.Substring(0, path.LastIndexOf("/basic"));
            path = path + "/full";
          }

          query.Uri = new Uri(path);
        }

        // Determine if the current user settings have
        // available calendar information.

        query.StartTime = DateTime.Today;
        query.EndTime = DateTime.Today.AddDays(6);
        service.Query(query);

        return null;
      }
      catch (Exception ex)
      {
        // Generate appropriate message based on the exception details.
        if (ex.ToString().IndexOf("Invalid URI") > 0 ||
            (ex.InnerException != null && ex.InnerException.ToString().IndexOf("(404) Not Found") > 0))
        {
          // Provided URI is invalid or incorrect.
          return "Unable to read availability from Google. Please ensure that your URL is correct and try again.";
        }
        else
        {
          // The checks run in order, so an error that mentions both a 404 and a timeout gets the
          // URL message.
          if (ex.InnerException != null && (ex.InnerException.ToString().IndexOf("The operation has timed-out") > 0 ||
            ex.InnerException.ToString().IndexOf("Unable to connect") > 0))
          {
            // Either the user's connection is having problems or
            // Google's site is experiencing some high volume and
            // connectivity failed.
            return "Unable to read availability from Google. Please ensure that you have a connection to the internet and try again.";
          }
          else
          {
            if (ex.ToString().IndexOf("authenticat") > 0)
            {
              // Invalid credentials entered.
              return "Unable to read availability from Google. Please ensure that your UserName and Password are correct.";
            }
            else
            {
              // Unable to locate freebusy document.
              return "Unable to read availability from Google.  Please verify your settings and try again.";
            }
          }
        }
      }
    }

    /// <summary>
    /// MinValue plus any cache time lies in the past, so the next GetFreeBusyData call reloads.
    /// </summary>
    public override void ResetCacheTime()
    {
      LastUpdate = DateTime.MinValue;
    }

    /// <summary>
    /// Used only in simple mode, together with the stored credentials.
    /// </summary>
    public const string DEFAULT_URI = "http://www.google.com/calendar/feeds/default/private/full";

    string _userName;
    string _password;
    string _googlePath;
    bool _simpleMode;

    /// <summary>
    /// Backs LastUpdate. It starts at MinValue, and together with the null _dataCache this makes
    /// the first GetFreeBusyData call load.
    /// </summary>
    DateTime _lastUpdated;
    FreeBusyData _dataCache;
  }
}
