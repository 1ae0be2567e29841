/*
 * Namespaces that existing files import but take no type from.
 */
namespace FreeBusyLib.Util.Serialization.Google { }
namespace FreeBusyLib.Report { }
namespace FreeBusyLib.Service.FreeBusyWS { }
