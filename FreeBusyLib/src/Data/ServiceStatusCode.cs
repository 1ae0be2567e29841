/*
 * The status a web-service call answers with; it travels in SOAP by name and DiagnosticForm shows
 * the name to the user. The first value, 0, is also what an unfilled response reads.
 */
namespace FreeBusyLib.Data
{
    public enum ServiceStatusCode
    {
        OK,
        Err,
        InvalidUser,
        NetworkError,
        DataConcurrencyError,
        DefaultProfileBlockImmutable,
        UserProfileFeaturesDisabled
    }
}
