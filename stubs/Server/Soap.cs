/*
 * Stand-in for the SOAP 1.1 side of the program's web services: the server half of what the
 * proxies' SoapHttpClientProtocol does (document/literal, wrapped parameters). Reads a request's
 * envelope, its header and the wrapped parameters of its body, and writes the
 * <{Op}Response><{Op}Result> answer or a SOAP fault (an "Unauthorized" one is what the client
 * takes for a wrong account). Messages go through XmlSerializer over the program's own FreeBusyLib
 * classes, mapped as the proxies map them (XmlReflectionImporter with the service namespace).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ZalbeZa.StandIn
{
    public static class Soap
    {
        public const string EnvelopeNs = "http://schemas.xmlsoap.org/soap/envelope/";

        private static readonly Dictionary<string, XmlSerializer> _serializers = new Dictionary<string, XmlSerializer>();

        #region Reading

        /// <summary>
        /// Loads the posted envelope; null when the body is not XML.
        /// </summary>
        public static XmlDocument ReadEnvelope(HttpListenerContext ctx)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ctx.Request.InputStream);
                return doc;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        /// <summary>
        /// The operation's wrapper element: the first element inside soap:Body.
        /// </summary>
        public static XmlElement BodyElement(XmlDocument envelope)
        {
            XmlNode body = Child(envelope.DocumentElement, "Body", EnvelopeNs);
            return body == null ? null : FirstElement(body);
        }

        /// <summary>
        /// Reads the header of type T from soap:Header, or null when the request has none.
        /// </summary>
        public static T ReadHeader<T>(XmlDocument envelope, string ns) where T : class
        {
            XmlNode header = Child(envelope.DocumentElement, "Header", EnvelopeNs);
            if (header == null)
            {
                return null;
            }
            XmlSerializer serializer = Serializer("header:" + typeof(T).FullName, delegate { return new XmlSerializer(typeof(T), ns); });
            foreach (XmlNode node in header.ChildNodes)
            {
                if (node is XmlElement && serializer.CanDeserialize(new XmlNodeReader(node)))
                {
                    return (T)serializer.Deserialize(new XmlNodeReader(node));
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the wrapped parameters (name, type pairs in order) of the body element.
        /// </summary>
        public static object[] ReadParameters(XmlElement wrapper, string ns, params object[] namesAndTypes)
        {
            StringBuilder key = new StringBuilder("request:" + ns + wrapper.LocalName);
            XmlReflectionMember[] members = new XmlReflectionMember[namesAndTypes.Length / 2];
            for (int i = 0; i < members.Length; i++)
            {
                members[i] = new XmlReflectionMember();
                members[i].MemberName = (string)namesAndTypes[2 * i];
                members[i].MemberType = (Type)namesAndTypes[2 * i + 1];
                key.Append(":" + members[i].MemberName);
            }
            XmlSerializer serializer = Serializer(key.ToString(), delegate { return MembersSerializer(wrapper.LocalName, ns, members); });
            return (object[])serializer.Deserialize(new XmlNodeReader(wrapper));
        }

        #endregion

        #region Writing

        /// <summary>
        /// Writes <{op}Response xmlns=ns><{op}Result>result</{op}Result></{op}Response> in a SOAP 1.1 envelope.
        /// </summary>
        public static void WriteResult(HttpListenerContext ctx, string ns, string op, object result)
        {
            Type type = result.GetType();
            XmlReflectionMember member = new XmlReflectionMember();
            member.MemberName = op + "Result";
            member.MemberType = type;
            XmlSerializer serializer = Serializer("response:" + ns + op, delegate { return MembersSerializer(op + "Response", ns, new XmlReflectionMember[] { member }); });
            Write(ctx, 200, delegate (XmlWriter writer) { serializer.Serialize(writer, new object[] { result }); });
        }

        /// <summary>
        /// The answer to a wrong or missing account: a fault whose text, the client's exception
        /// message, contains "Unauthorized" (Mono's client drops the status text of an HTTP 401).
        /// </summary>
        public static void WriteUnauthorized(HttpListenerContext ctx)
        {
            WriteFault(ctx, "Client", "Unauthorized: wrong e-mail address or password.");
        }

        public static void WriteFault(HttpListenerContext ctx, string code, string message)
        {
            Write(ctx, 500, delegate (XmlWriter writer)
            {
                writer.WriteStartElement("soap", "Fault", EnvelopeNs);
                writer.WriteElementString("faultcode", "soap:" + code);
                writer.WriteElementString("faultstring", message);
                writer.WriteEndElement();
            });
        }

        #endregion

        #region Implementation

        private static void Write(HttpListenerContext ctx, int status, Action<XmlWriter> body)
        {
            MemoryStream buffer = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(buffer, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("soap", "Envelope", EnvelopeNs);
                writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
                writer.WriteStartElement("soap", "Body", EnvelopeNs);
                body(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            byte[] bytes = buffer.ToArray();
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            // No kept-alive connection outlives a server that a test stops.
            ctx.Response.KeepAlive = false;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static XmlSerializer MembersSerializer(string element, string ns, XmlReflectionMember[] members)
        {
            XmlReflectionImporter importer = new XmlReflectionImporter(ns);
            XmlMembersMapping mapping = importer.ImportMembersMapping(element, ns, members, true);
            return XmlSerializer.FromMappings(new XmlMapping[] { mapping })[0];
        }

        /// <summary>
        /// Builds each serializer once: XmlSerializer compiles code for every new mapping.
        /// </summary>
        private static XmlSerializer Serializer(string key, Func<XmlSerializer> create)
        {
            lock (_serializers)
            {
                XmlSerializer serializer;
                if (!_serializers.TryGetValue(key, out serializer))
                {
                    serializer = create();
                    _serializers[key] = serializer;
                }
                return serializer;
            }
        }

        private static XmlNode Child(XmlNode parent, string localName, string ns)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement && node.LocalName == localName && node.NamespaceURI == ns)
                {
                    return node;
                }
            }
            return null;
        }

        private static XmlElement FirstElement(XmlNode parent)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement)
                {
                    return (XmlElement)node;
                }
            }
            return null;
        }

        #endregion
    }
}
