/*
 * Carries a server reply about user emails: the returned UserEmailCollection, the time the list
 * last changed on the server, how many minutes the client should wait before asking again, and a
 * status code for any error the service action hit. It has no logic; each property simply reads or
 * writes its field.
 */
using System;
using System.Xml.Serialization;

namespace FreeBusyLib.Data
{
  public class EmailResponse : IServiceResponse
  {
    private UserEmailCollection _userEmails;

    /// <summary>
    /// Property: Holds the date that the user list was last updated on the server.
    /// </summary>
    private DateTime _lastUserEmailUpdatedDate;

    /// <summary>
    /// Property: Holds the interval (in number of minutes) that the client application should wait before requesting an
    /// updated user roster from the server.
    /// </summary>
    private int _requestInterval;

    //Web Service Action has set with any errors that may have occurred.
    private ServiceStatusCode _status;


    #region Properties
    /// <summary>
    /// Property: Exposes the container object used to hold the collection of ContactEmail objects.
    /// </summary>
    public UserEmailCollection UserEmails
    {
      get { return _userEmails; }
      set { _userEmails = value; }
    }

    /// <summary>
    /// Property: Exposes the last date/time that the contact roster was updated on the server.
    /// </summary>
    public DateTime LastUserEmailUpdatedDate
    {
      get { return _lastUserEmailUpdatedDate; }
      set { _lastUserEmailUpdatedDate = value; }
    }

    /// <summary>
    /// Property: Exposes the interval (in number of minutes) that the client application should wait before requesting an
    /// updated user roster from the server.
    /// </summary>
    public int RequestInterval
    {
      // The value is in minutes; for example, 30 means the client waits half an hour after this
      // reply before requesting the list again.
      get { return _requestInterval; }
      set { _requestInterval = value; }
    }

    //Web Service Action has set with any errors that may have occurred. 
    public ServiceStatusCode Status
    {
      get { return _status; }
      set { _status = value; }
    }
    #endregion

  }
}
