/*
 * SOAP proxy of the versions web service, written in the form wsdl.exe generates (synchronous
 * call only). GetVersionsXml returns the whole text of the service's current Versions.xml, which
 * Updater compares with the local copy. SOAP 1.1, document/literal. The address comes from
 * Properties.Settings.VersionsServiceUrl.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace CYVETO.Diagnostics.WS
{
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "VersionsServiceSoap", Namespace = "http://www.vendor.example/Diagnostics/")]
	public partial class VersionsService : SoapHttpClientProtocol
	{
		public VersionsService()
		{
			this.Url = global::CYVETO.Diagnostics.Client.Properties.Settings.Default.VersionsServiceUrl;
		}

		[SoapDocumentMethod("http://www.vendor.example/Diagnostics/GetVersionsXml", RequestNamespace = "http://www.vendor.example/Diagnostics/", ResponseNamespace = "http://www.vendor.example/Diagnostics/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetVersionsXml()
		{
			object[] results = this.Invoke("GetVersionsXml", new object[0]);
			return ((string)(results[0]));
		}
	}
}
