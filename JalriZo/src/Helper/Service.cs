/*
 * Sends requests to the bank's web interface with HttpClient, either as JSON through SendRequest
 * or as XML through SendRequesXML, and turns successful replies into typed objects. Each call
 * creates its own client on the fixed base address, adds the token header when one is given,
 * serializes the body if there is one, and blocks on Result until the reply arrives. A non-success
 * status becomes an Exception carrying only the reason phrase. The XML path strips namespaces from
 * both outgoing and incoming documents, and the declaration from replies, so the models can use
 * plain element names.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace JalriZo.Helper
{
    public class Service
    {
        /// <summary>
        /// Both senders resolve their relative method paths against this address. As a mutable
        /// static field, changing it redirects every later call.
        /// </summary>
        public static string BASE_URL = "https://dorvotro.procreditbank.ge/";
        public static string TOKEN_URL = "https://dorvotro.procreditbank.ge/Login/Token";

        #region POST Json Method
        public static T SendRequest<T>(string method, object obj, string token, RequestTypeEnum requestType)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.BaseAddress = new Uri(BASE_URL);

                // The token goes in a custom header named token. A null or empty token sends no
                // header.
                if (!string.IsNullOrEmpty(token))
                    httpClient.DefaultRequestHeaders.Add("token", token);

                ByteArrayContent content = null;
                // When obj is null, a POST is sent with no body.
                if (obj != null)
                {
                    string json = JsonConvert.SerializeObject(obj);
                    byte[] buffer = Encoding.UTF8.GetBytes(json);
                    content = new ByteArrayContent(buffer);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                }

                HttpResponseMessage response = null;
                // For a GET, any body built above is not sent.
                if (requestType == RequestTypeEnum.POST)
                    response = httpClient.PostAsync(method, content).Result;
                else if (requestType == RequestTypeEnum.GET)
                    response = httpClient.GetAsync(method).Result;

                if (response.IsSuccessStatusCode)
                {
                    string responseJson = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<T>(responseJson);
                }
                else
                    throw new Exception(response.ReasonPhrase);
            }
        }
        #endregion

        #region POST Xml Method
        public static T_OUT SendRequesXML<T_INP, T_OUT>(string method, object obj, string token, RequestTypeEnum requestType)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.BaseAddress = new Uri(BASE_URL);

                if (!string.IsNullOrEmpty(token))
                    httpClient.DefaultRequestHeaders.Add("token", token);

                ByteArrayContent content = null;
                if (obj != null)
                {
                    // obj is cast to T_INP, so an object of another type throws
                    // InvalidCastException before any request is made.
                    string xmlModel = ConvertToXML<T_INP>((T_INP)obj);
                    // The rebuilt root keeps none of its attributes, which drops the xmlns
                    // declarations that XmlSerializer writes there. XElement.ToString writes no
                    // declaration, so the body goes out without one.
                    xmlModel = RemoveAllNamespaces(xmlModel);
                    byte[] buffer = Encoding.UTF8.GetBytes(xmlModel);
                    content = new ByteArrayContent(buffer);
                    content.Headers.ContentType = new MediaTypeHeaderValue("text/xml");
                }

                HttpResponseMessage response = null;

                if (requestType == RequestTypeEnum.POST)
                    response = httpClient.PostAsync(method, content).Result;
                else if (requestType == RequestTypeEnum.GET)
                    response = httpClient.GetAsync(method).Result;

                if (response.IsSuccessStatusCode)
                {
                    // Namespaces are removed before deserializing, so the reply must be
                    // well-formed XML. Otherwise XElement.Parse throws here.
                    string responseXML = response.Content.ReadAsStringAsync().Result;
                    responseXML = RemoveAllNamespaces(responseXML);
                    responseXML = RemoveVersionNumber(responseXML);
                    return ConvertFromXML<T_OUT>(responseXML);
                }
                else
                    throw new Exception(response.ReasonPhrase);
            }
        }
        #endregion
        /// <summary>
        /// Reparses the text and returns it without its XML declaration. Malformed text makes
        /// XDocument.Parse throw.
        /// </summary>
        private static string RemoveVersionNumber(string xml)
        {
            XDocument doc = XDocument.Parse(xml);
            doc.Declaration = null;
            return doc.ToString();
        }

        #region ConvertFromXml
        /// <summary>
        /// Element names in the text must match T's mapping with no namespaces, which is why
        /// replies are stripped first.
        /// </summary>
        private static T ConvertFromXML<T>(string data)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            StringReader reader = new StringReader(data);

            return (T)serializer.Deserialize(reader);
        }
        #endregion

        #region ConvertToXml
        /// <summary>
        /// The output carries a utf-16 declaration and serializer namespaces, and
        /// RemoveAllNamespaces later discards both.
        /// </summary>
        private static string ConvertToXML<T>(T model)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            string xml = "";
            using (var sww = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sww))
                {
                    serializer.Serialize(writer, model);
                    xml = sww.ToString(); // Your XML
                }
            }
            return xml;
        }
        #endregion

        #region XML NameSpaces .Net Helper Methods

        private static string RemoveAllNamespaces(string xmlDocument)
        {
            XElement xmlDocumentWithoutNs = RemoveAllNamespaces(XElement.Parse(xmlDocument));
            return xmlDocumentWithoutNs.ToString();
        }

        /// <summary>
        /// Rebuilds the tree with local names only. A leaf keeps its text and copies its
        /// attributes. An element with children is rebuilt from those children alone, so its
        /// attributes and any text between the children are lost. Example: &lt;a:Root xmlns:a="u"
        /// id="1"&gt;&lt;a:Item k="x"&gt;5&lt;/a:Item&gt;&lt;/a:Root&gt; becomes
        /// &lt;Root&gt;&lt;Item k="x"&gt;5&lt;/Item&gt;&lt;/Root&gt;.
        /// </summary>
        private static XElement RemoveAllNamespaces(XElement xmlDocument)
        {
            if (!xmlDocument.HasElements)
            {
                XElement xElement = new XElement(xmlDocument.Name.LocalName);
                xElement.Value = xmlDocument.Value;

                foreach (XAttribute attribute in xmlDocument.Attributes())
                    xElement.Add(attribute);

                return xElement;
            }
            return new XElement(xmlDocument.Name.LocalName, xmlDocument.Elements().Select(el => RemoveAllNamespaces(el)));
        }

        #endregion
    }
}
