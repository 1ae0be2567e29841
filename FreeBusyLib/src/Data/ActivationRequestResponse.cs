/*
 * Carries a web service reply to an activation request: a status code and a request interval, both
 * plain settable values that keep their defaults until assigned.
 */
namespace FreeBusyLib.Data
{
	public class ActivationRequestResponse : IServiceResponse
	{
		public ActivationRequestResponse()
		{}
		
		#region Properties	
		public int RequestInterval
		{
			get { return _requestInterval ; }	
			set { _requestInterval = value; }
		}		
		#endregion
		
		#region Status Property
		/// <summary>
		/// Indicates the status of the inquiry.
		/// </summary>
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
		
		#endregion
		
		#region Private Members	
		private int _requestInterval;
		private ServiceStatusCode	_status;
		#endregion
	}
}
