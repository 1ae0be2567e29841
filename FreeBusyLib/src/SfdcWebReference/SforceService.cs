/*
 * SOAP client for the online CRM partner web service (API 8.0, namespace urn:partner.soap.sforce.com),
 * built on SoapHttpClientProtocol like the other proxies. It carries only what
 * CalendarProviderSfdc calls: login, which answers the session's server address and id, and query,
 * which runs a SOQL query with the session id in SessionHeaderValue. Its address comes from the
 * web-reference setting FreeBusyLib_SfdcWebReference_SforceService. A fault from the service (for
 * instance a LoginFault) surfaces as a SoapException, a transport failure as a WebException.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;

namespace FreeBusyLib.SfdcWebReference
{
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "SoapBinding", Namespace = "urn:partner.soap.sforce.com")]
    public class SforceService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        /// <summary>
        /// Sent as the SessionHeader of every query; set it from the login result.
        /// </summary>
        public SessionHeader SessionHeaderValue;

        /// <remarks/>
        public SforceService()
        {
            this.Url = global::FreeBusyLib.Properties.Settings.Default.FreeBusyLib_SfdcWebReference_SforceService;
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace = "urn:partner.soap.sforce.com", ResponseNamespace = "urn:partner.soap.sforce.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public LoginResult login(string username, string password)
        {
            object[] results = this.Invoke("login", new object[] {
                        username,
                        password});
            return ((LoginResult)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace = "urn:partner.soap.sforce.com", ResponseNamespace = "urn:partner.soap.sforce.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("result")]
        public QueryResult query(string queryString)
        {
            object[] results = this.Invoke("query", new object[] {
                        queryString});
            return ((QueryResult)(results[0]));
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:partner.soap.sforce.com")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:partner.soap.sforce.com", IsNullable = false)]
    public class SessionHeader : System.Web.Services.Protocols.SoapHeader
    {
        /// <remarks/>
        public string sessionId;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:partner.soap.sforce.com")]
    public class LoginResult
    {
        /// <remarks/>
        public string serverUrl;

        /// <remarks/>
        public string sessionId;

        /// <remarks/>
        public string userId;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:partner.soap.sforce.com")]
    public class QueryResult
    {
        /// <remarks/>
        public bool done;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string queryLocator;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("records")]
        public sObject[] records;

        /// <remarks/>
        public int size;
    }

    /// <summary>
    /// A record of the partner API: its type and Id, and its other fields as plain elements.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:sobject.partner.soap.sforce.com")]
    public class sObject
    {
        /// <remarks/>
        public string type;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public string Id;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;
    }
}
