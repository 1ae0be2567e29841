/*
 * A client proxy for a SOAP web service with two operations, diagnostics and activation requests,
 * each in a blocking form and as a Begin/End asynchronous pair. Every call goes through
 * SoapHttpClientProtocol, which sends the arguments as document/literal wrapped elements. The
 * result arrives as an object array whose first element is cast to the response type. The
 * constructor fixes the endpoint address, which callers can replace through Url before calling.
 */
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using FreeBusyLib.Data;
using FreeBusyLib.Service;

namespace FreeBusyLib.Proxy
{
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "FreeBusyServiceSoap", Namespace = "http://zalbeza.example/webservices/")]
    public class FreeBusyService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {

        /// <remarks/>
        public FreeBusyService()
        {
            this.Url = global::FreeBusyLib.Properties.Settings.Default.FreeBusyLib_Proxy_FreeBusyService;
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://zalbeza.example/webservices/GetDiagnostics", RequestNamespace = "http://zalbeza.example/webservices/", ResponseNamespace = "http://zalbeza.example/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DiagnosticsResponse GetDiagnostics()
        {
            // The name passed to Invoke must match a method of this class that carries the
            // SoapDocumentMethod attribute, because that attribute supplies the action and
            // namespaces; the Begin and End methods reuse it by passing the same name.
            object[] results = this.Invoke("GetDiagnostics", new object[0]);
            return ((DiagnosticsResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetDiagnostics(System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetDiagnostics", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public DiagnosticsResponse EndGetDiagnostics(System.IAsyncResult asyncResult)
        {
            // EndInvoke waits for the reply if the call has not yet finished, and it rethrows any
            // fault raised during the call.
            object[] results = this.EndInvoke(asyncResult);
            return ((DiagnosticsResponse)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://zalbeza.example/webservices/RequestActivation", RequestNamespace = "http://zalbeza.example/webservices/", ResponseNamespace = "http://zalbeza.example/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ActivationRequestResponse RequestActivation(string userName, string emailAddress)
        {
            // Arguments are sent in parameter order, userName and then emailAddress, as children
            // of the wrapped request element.
            object[] results = this.Invoke("RequestActivation", new object[] {
            userName,
            emailAddress});
            return ((ActivationRequestResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginRequestActivation(string userName, string emailAddress, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("RequestActivation", new object[] {
                    userName,
                    emailAddress}, callback, asyncState);
        }

        /// <remarks/>
        public ActivationRequestResponse EndRequestActivation(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((ActivationRequestResponse)(results[0]));
        }
    }
}
