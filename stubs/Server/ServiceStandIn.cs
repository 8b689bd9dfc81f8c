/*
 * Stand-in for the vendor's web service: the HTTP and SOAP side. An HttpListener on
 * http://127.0.0.1:<port>/ takes SOAP 1.1 document/literal POSTs to /DiagnosticsWebService.asmx
 * and /VersionsService.asmx. The method is the name of the first element in soap:Body, its
 * parameters are that element's children. Each call is handed to ServiceData and the answer is
 * written back as <Method>Response/<Method>Result; a DataSet result is its inline schema followed
 * by its diffgram, as the .NET SOAP serializer expects. An unknown method, a malformed request or
 * a failing call is answered with a soap:Fault and HTTP 500. Requests are served one at a time on
 * a single listener thread.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace CYVETO.ServiceStandIn
{
	public class ServiceStandIn : IDisposable
	{
		public const string ServiceNamespace = "http://www.vendor.example/Diagnostics/";
		private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
		private const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
		private const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";

		private readonly int port;
		private readonly string versionsPath;
		private readonly ServiceData data;
		private HttpListener listener;
		private Thread listenerThread;

		public ServiceStandIn(int port, string versionsPath, string dataFolder)
		{
			this.port = port;
			this.versionsPath = versionsPath;
			this.data = new ServiceData(dataFolder);
		}

		/// <summary>
		/// The root address, e.g. "http://127.0.0.1:8765/"; the services are
		/// DiagnosticsWebService.asmx and VersionsService.asmx below it.
		/// </summary>
		public string BaseUrl
		{
			get { return String.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/", port); }
		}

		/// <summary>
		/// Binds the port before returning, so a caller can send requests straight away.
		/// </summary>
		public void Start()
		{
			if (listener != null)
				return;
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			listenerThread = new Thread(new ThreadStart(Listen));
			listenerThread.IsBackground = true;
			listenerThread.Name = "Service stand-in listener";
			listenerThread.Start();
		}

		public void Stop()
		{
			if (listener == null)
				return;
			HttpListener stopping = listener;
			listener = null;
			stopping.Close();
			listenerThread.Join(5000);
			listenerThread = null;
		}

		public void Dispose()
		{
			Stop();
		}

		private void Listen()
		{
			HttpListener current = listener;
			while (current != null && current.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = current.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				catch (InvalidOperationException)
				{
					return;
				}
				Serve(context);
			}
		}

		private void Serve(HttpListenerContext context)
		{
			try
			{
				XmlDocument request = new XmlDocument();
				request.XmlResolver = null;
				XmlElement call;
				try
				{
					request.Load(context.Request.InputStream);
					call = FindCall(request);
				}
				catch (XmlException ex)
				{
					WriteFault(context.Response, "soap:Client", "The request is not a SOAP 1.1 message: " + ex.Message);
					return;
				}
				if (call == null || call.NamespaceURI != ServiceNamespace)
				{
					WriteFault(context.Response, "soap:Client", "The request holds no call in namespace " + ServiceNamespace + ".");
					return;
				}

				string service = Path.GetFileName(context.Request.Url.AbsolutePath);
				string method = call.LocalName;
				XmlDocument response = CreateResponse(method);
				XmlElement result = response.CreateElement(method + "Result", ServiceNamespace);
				bool known;
				try
				{
					known = Invoke(service, method, call, result);
				}
				catch (FormatException ex)
				{
					WriteFault(context.Response, "soap:Client", "Bad parameter for " + method + ": " + ex.Message);
					return;
				}
				catch (Exception ex)
				{
					WriteFault(context.Response, "soap:Server", "Server was unable to process request. ---> " + ex.Message);
					return;
				}
				if (!known)
				{
					WriteFault(context.Response, "soap:Client", "Server did not recognize the value of HTTP Header SOAPAction: "
						+ context.Request.Headers["SOAPAction"] + " (method " + method + " of " + service + ").");
					return;
				}
				// A void method answers with an empty <Method>Response element.
				if (result.HasChildNodes)
					response.DocumentElement.FirstChild.FirstChild.AppendChild(result);
				WriteXml(context.Response, 200, response);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("Service stand-in: " + ex);
				try
				{
					context.Response.Abort();
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Runs one call and writes its return value into result. Returns false when the service
		/// has no such method.
		/// </summary>
		private bool Invoke(string service, string method, XmlElement call, XmlElement result)
		{
			if (String.Compare(service, "VersionsService.asmx", true, CultureInfo.InvariantCulture) == 0)
			{
				if (method != "GetVersionsXml")
					return false;
				// Read at every call, so replacing the file serves the new data.
				SetValue(result, File.ReadAllText(versionsPath));
				return true;
			}
			if (String.Compare(service, "DiagnosticsWebService.asmx", true, CultureInfo.InvariantCulture) != 0)
				return false;

			switch (method)
			{
				case "BraroVanNewReport":
					SetValue(result, data.NewReport(Text(call, "contactId"), Text(call, "computer"), Text(call, "good"),
						Text(call, "bad"), Text(call, "unrec"), Text(call, "reportXml")));
					return true;
				case "BraroVanUploadUsageReport":
					data.UploadUsageReport(Text(call, "computer"), Text(call, "reportXml"), Bool(call, "isUsageReport"));
					return true;
				case "BraroVanGetUsageReport":
					SetDataSet(result, data.GetUsageReport());
					return true;
				case "BraroVanGetVoteAgreePercent":
					SetDataSet(result, data.GetVoteAgreePercent());
					return true;
				case "AddUnrecognizedVersionLog":
					data.AddUnrecognizedVersionLog(Text(call, "filePath"), Text(call, "comments"), Text(call, "fileVersion"),
						Text(call, "productVersion"), Text(call, "productName"), Text(call, "fileDefinitionName"),
						Text(call, "internalName"), Text(call, "versionXmlAdd"), Text(call, "sendUserName"),
						Text(call, "sendComputerName"), Date(call, "sendDate"));
					return true;
				case "BraroVanLogin":
					SetValue(result, data.Login(Text(call, "email"), Text(call, "password")));
					return true;
				case "BraroVanGetContactName":
					SetValue(result, data.GetContactName(Int(call, "contactId")));
					return true;
				case "BraroVanGetReportHistory":
					SetDataSet(result, data.GetReportHistory(Int(call, "contactId")));
					return true;
				case "BraroVanVote":
					SetValue(result, data.Vote(Int(call, "contactId"), Int(call, "productId"), Text(call, "version"),
						Bool(call, "good"), Bool(call, "showName")));
					return true;
				default:
					return false;
			}
		}

		#region Request parsing
		private static XmlElement FindCall(XmlDocument request)
		{
			XmlElement envelope = request.DocumentElement;
			if (envelope == null || envelope.LocalName != "Envelope" || envelope.NamespaceURI != SoapNamespace)
				throw new XmlException("the root element is not soap:Envelope");
			foreach (XmlNode node in envelope.ChildNodes)
			{
				if (node is XmlElement && node.LocalName == "Body" && node.NamespaceURI == SoapNamespace)
				{
					foreach (XmlNode child in node.ChildNodes)
					{
						if (child is XmlElement)
							return (XmlElement)child;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The text of a parameter element, or null when it is left out or xsi:nil, which is how
		/// the proxy sends a null string.
		/// </summary>
		private static string Text(XmlElement call, string name)
		{
			foreach (XmlNode node in call.ChildNodes)
			{
				if (node is XmlElement && node.LocalName == name)
				{
					XmlElement element = (XmlElement)node;
					if (element.GetAttribute("nil", XsiNamespace) == "true")
						return null;
					return element.InnerText;
				}
			}
			return null;
		}

		private static int Int(XmlElement call, string name)
		{
			string text = Text(call, name);
			if (text == null)
				throw new FormatException(name + " is missing");
			return XmlConvert.ToInt32(text);
		}

		private static bool Bool(XmlElement call, string name)
		{
			string text = Text(call, name);
			if (text == null)
				throw new FormatException(name + " is missing");
			return XmlConvert.ToBoolean(text);
		}

		private static DateTime Date(XmlElement call, string name)
		{
			string text = Text(call, name);
			if (text == null)
				throw new FormatException(name + " is missing");
			return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
		}
		#endregion Request parsing

		#region Response writing
		private static XmlDocument CreateResponse(string method)
		{
			XmlDocument response = new XmlDocument();
			response.AppendChild(response.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlElement envelope = response.CreateElement("soap", "Envelope", SoapNamespace);
			envelope.SetAttribute("xmlns:xsi", XsiNamespace);
			envelope.SetAttribute("xmlns:xsd", XsdNamespace);
			response.AppendChild(envelope);
			XmlElement body = response.CreateElement("soap", "Body", SoapNamespace);
			envelope.AppendChild(body);
			body.AppendChild(response.CreateElement(method + "Response", ServiceNamespace));
			return response;
		}

		private static void SetValue(XmlElement result, bool value)
		{
			result.InnerText = XmlConvert.ToString(value);
		}

		private static void SetValue(XmlElement result, int value)
		{
			result.InnerText = XmlConvert.ToString(value);
		}

		/// <summary>
		/// A null string is left out, which the proxy reads back as null.
		/// </summary>
		private static void SetValue(XmlElement result, string value)
		{
			// An empty string still gets a (blank) text node, so the element is written.
			if (value != null)
				result.AppendChild(result.OwnerDocument.CreateTextNode(value));
		}

		/// <summary>
		/// Writes the schema first and the diffgram after it, the layout the proxy's
		/// XmlSerializer reads a DataSet from. Each is written as a document of its own and its
		/// root element copied in.
		/// </summary>
		private static void SetDataSet(XmlElement result, DataSet dataSet)
		{
			StringWriter schema = new StringWriter(CultureInfo.InvariantCulture);
			dataSet.WriteXmlSchema(schema);
			StringWriter diffgram = new StringWriter(CultureInfo.InvariantCulture);
			dataSet.WriteXml(diffgram, XmlWriteMode.DiffGram);

			foreach (string part in new string[] { schema.ToString(), diffgram.ToString() })
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml(part);
				result.AppendChild(result.OwnerDocument.ImportNode(document.DocumentElement, true));
			}
		}

		private static void WriteFault(HttpListenerResponse response, string code, string message)
		{
			XmlDocument fault = new XmlDocument();
			fault.AppendChild(fault.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlElement envelope = fault.CreateElement("soap", "Envelope", SoapNamespace);
			fault.AppendChild(envelope);
			XmlElement body = fault.CreateElement("soap", "Body", SoapNamespace);
			envelope.AppendChild(body);
			XmlElement faultElement = fault.CreateElement("soap", "Fault", SoapNamespace);
			body.AppendChild(faultElement);
			XmlElement faultCode = fault.CreateElement("faultcode");
			faultCode.InnerText = code;
			faultElement.AppendChild(faultCode);
			XmlElement faultString = fault.CreateElement("faultstring");
			faultString.InnerText = message;
			faultElement.AppendChild(faultString);
			faultElement.AppendChild(fault.CreateElement("detail"));
			WriteXml(response, 500, fault);
		}

		private static void WriteXml(HttpListenerResponse response, int status, XmlDocument document)
		{
			MemoryStream stream = new MemoryStream();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = new UTF8Encoding(false);
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				document.Save(writer);
			}
			response.StatusCode = status;
			response.ContentType = "text/xml; charset=utf-8";
			response.ContentLength64 = stream.Length;
			response.OutputStream.Write(stream.GetBuffer(), 0, (int)stream.Length);
			response.OutputStream.Close();
		}
		#endregion Response writing
	}
}
