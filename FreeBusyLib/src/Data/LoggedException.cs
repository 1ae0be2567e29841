/*
 * Pairs a caught exception with the local time it was recorded, taken from DateTime.Now when the
 * object is constructed; both values can be replaced later through their setters.
 */
using System;

namespace FreeBusyLib.Data
{
	/// <summary>
	/// LoggedExceptions Objects are readonly logged exceptions
	/// </summary>
	[Serializable]

	public class LoggedException
	{
		private System.Exception _exceptions;
		private DateTime _timeStamp;
	
		public LoggedException(System.Exception ex) 	
		{
			this.Exception = ex;
			this.TimeStamp = DateTime.Now;
		}

		public System.Exception Exception
		{
			get
			{
				return _exceptions;
			}
			set
			{
				_exceptions = value;
			}
		}
		
		public DateTime TimeStamp
		{
			get
			{
				return _timeStamp;
			}
			set
			{
				_timeStamp = value;
			}
		}
	}
}
