/*
 * SOAP client for the update web service, built on SoapHttpClientProtocol. Each operation comes as
 * a blocking method plus a Begin/End pair. Each one passes the operation name and an argument
 * array to the base Invoke or BeginInvoke/EndInvoke, then casts element 0 of the returned array to
 * its response type. Messages are document/literal with wrapped parameters. The blocking methods
 * are marked to send AuthHeaderValue as a SOAP header, so callers assign it, and optionally Url,
 * before calling. XmlInclude registers BaseContainer with the serializer so that type is known
 * when messages are built.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;
using FreeBusyLib.Data;

namespace FreeBusyLib.Proxy
{
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "UpdateServiceSoap", Namespace = "http://zalbeza.com/webservices/")]
    [XmlIncludeAttribute(typeof(BaseContainer))]
    public class UpdateService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {

        /// <summary>
        /// Whatever object this field holds when a call starts is serialized into that call's SOAP
        /// header; the SoapHeader attributes name this field by its name, so renaming it breaks
        /// them.
        /// </summary>
        public AuthHeader AuthHeaderValue;

        /// <remarks/>
        public UpdateService()
        {
           
            // Sets the default endpoint over HTTPS; Url is a settable base-class property, so an
            // instance can be pointed elsewhere before any call.
            this.Url = global::FreeBusyLib.Properties.Settings.Default.FreeBusyLib_Proxy_UpdateService;
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://zalbeza.com/webservices/ActivateUser", RequestNamespace = "http://zalbeza.com/webservices/", ResponseNamespace = "http://zalbeza.com/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserActivateResponse ActivateUser()
        {
            // Invoke serializes the arguments, posts the request and returns the deserialized
            // return values, with the response object at index 0; a SOAP fault or transport
            // failure surfaces as an exception rather than a null result.
            object[] results = this.Invoke("ActivateUser", new object[0]);
            return ((UserActivateResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginActivateUser(System.AsyncCallback callback, object asyncState)
        {
            // BeginInvoke finds the operation by the name "ActivateUser", so it uses the
            // description built from ActivateUser's attributes, header included, and returns at
            // once; the callback fires when the response arrives.
            return this.BeginInvoke("ActivateUser", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public UserActivateResponse EndActivateUser(System.IAsyncResult asyncResult)
        {
            // EndInvoke must get the IAsyncResult from the matching Begin call; it blocks until
            // the response is in and rethrows any failure from the request.
            object[] results = this.EndInvoke(asyncResult);
            return ((UserActivateResponse)(results[0]));
        }
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://zalbeza.com/webservices/CheckHeartbeat", RequestNamespace = "http://zalbeza.com/webservices/", ResponseNamespace = "http://zalbeza.com/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public HeartbeatResponse CheckHeartbeat()
        {
            object[] results = this.Invoke("CheckHeartbeat", new object[0]);
            return ((HeartbeatResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginCheckHeartbeat(System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("CheckHeartbeat", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public HeartbeatResponse EndCheckHeartbeat(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((HeartbeatResponse)(results[0]));
        }
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://zalbeza.com/webservices/UpdateContacts", RequestNamespace = "http://zalbeza.com/webservices/", ResponseNamespace = "http://zalbeza.com/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ContactResponse UpdateContacts(Profile[] profiles)
        {
            // With wrapped parameters the argument is written inside the operation element under
            // its parameter name, so the name profiles is part of the message the service reads.
            object[] results = this.Invoke("UpdateContacts", new object[] {
                        profiles});
            return ((ContactResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginUpdateContacts(Profile[] profiles, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("UpdateContacts", new object[] {
                        profiles}, callback, asyncState);
        }

        /// <remarks/>
        public ContactResponse EndUpdateContacts(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((ContactResponse)(results[0]));
        }
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://zalbeza.com/webservices/UpdateCalendars", RequestNamespace = "http://zalbeza.com/webservices/", ResponseNamespace = "http://zalbeza.com/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalendarResponse UpdateCalendars(UserCalendar[] calendars)
        {
            // Sends the whole calendars array in one request; each UserCalendar is written through
            // its public fields, and value elements appear only where their Specified flag is set.
            object[] results = this.Invoke("UpdateCalendars", new object[] {
                        calendars});
            return ((CalendarResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginUpdateCalendars(UserCalendar[] calendars, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("UpdateCalendars", new object[] {
                        calendars}, callback, asyncState);
        }

        /// <remarks/>
        public CalendarResponse EndUpdateCalendars(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((CalendarResponse)(results[0]));
        }
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://zalbeza.com/webservices/UpdateUserEmail", RequestNamespace = "http://zalbeza.com/webservices/", ResponseNamespace = "http://zalbeza.com/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EmailResponse UpdateUserEmail(UserEmail userEmail)
        {
            // Sends a single UserEmail; null strings and value fields whose Specified flag is
            // false are left out of the request.
            object[] results = this.Invoke("UpdateUserEmail", new object[] {
                        userEmail});
            return ((EmailResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginUpdateUserEmail(UserEmail userEmail, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("UpdateUserEmail", new object[] {
                        userEmail}, callback, asyncState);
        }

        /// <remarks/>
        public EmailResponse EndUpdateUserEmail(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((EmailResponse)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://zalbeza.com/webservices/GetBanner", RequestNamespace = "http://zalbeza.com/webservices/", ResponseNamespace = "http://zalbeza.com/webservices/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BannerResponse GetBanner()
        {
            // Takes no arguments, like ActivateUser and CheckHeartbeat, so an empty array is
            // passed and the header is the only caller-supplied content.
            object[] results = this.Invoke("GetBanner", new object[0]);
            return ((BannerResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetBanner(System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetBanner", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public BannerResponse EndGetBanner(System.IAsyncResult asyncResult)
        {
            // Same End pattern as above; it must be paired with the IAsyncResult from
            // BeginGetBanner.
            object[] results = this.EndInvoke(asyncResult);
            return ((BannerResponse)(results[0]));
        }
    }
}
