/*
 * What every web-service response shares: the interval, in seconds, the server asks the client
 * to wait before the next call, and the status of the call.
 */
using System;

namespace FreeBusyLib.Data
{
    public interface IServiceResponse
    {
        Int32 RequestInterval { get; set; }
        ServiceStatusCode Status { get; set; }
    }
}
