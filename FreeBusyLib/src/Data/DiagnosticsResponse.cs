/*
 * Carries a server's diagnostics reply as plain settable values: a message, the server's clock
 * time, the service version as a float, a request interval and a status code. The properties do no
 * checking, so each value is whatever the code that fills it assigns.
 */
using System;
using System.Xml.Serialization;
using FreeBusyLib.Service;

namespace FreeBusyLib.Data
{
	/// <summary>
	/// Summary description for Diagnostics Response.
	/// </summary>
	public class DiagnosticsResponse : IServiceResponse
	{
		private string _message;
		private DateTime _serverTime;
		private float _serviceVersion;
		private int _requestInterval;
		private ServiceStatusCode _status;

		public DiagnosticsResponse()
		{
		}

		public string Message
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
			}
		}

		public DateTime ServerTime
		{
			get
			{
				return _serverTime;
			}
			set
			{
				_serverTime = value;
			}
		}

		public float ServiceVersion
		{
			get
			{
				return _serviceVersion;
			}
			set
			{
				_serviceVersion = value;
			}
		}

		public int RequestInterval
		{
			get
			{
				return _requestInterval;
			}
			set
			{
				_requestInterval = value;
			}
		}

		public ServiceStatusCode Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
			}
		}

	}
}
