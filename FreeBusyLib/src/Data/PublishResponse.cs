/*
 * Holds the status code and the request interval returned by a publish call, as plain get/set
 * properties.
 */
namespace FreeBusyLib.Data
{
	public class PublishResponse : IServiceResponse
	{
		private int _requestInterval;
		private ServiceStatusCode _status;

		public PublishResponse()
		{
		}

		public int RequestInterval
		{
			get { return _requestInterval; }
			set { _requestInterval = value; }
		}

		public ServiceStatusCode Status
		{
			get { return _status; }
			set { _status = value; }
		}
	}
}
