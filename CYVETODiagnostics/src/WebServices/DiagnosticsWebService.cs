/*
 * SOAP proxy of the diagnostics web service, written in the form wsdl.exe generates
 * (synchronous calls only). The service takes uploaded reports and usage reports, records
 * unrecognised-version log entries, signs contacts in, lists a contact's report history, takes
 * votes, and returns the adoption figures and the vote agree percentages. SOAP 1.1,
 * document/literal, wrapped parameters. The address comes from
 * Properties.Settings.DiagnosticsWebServiceUrl.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace CYVETO.Diagnostics.Client.HistoryReport
{
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "DiagnosticsWebServiceSoap", Namespace = "http://www.vendor.example/Diagnostics/")]
	public partial class DiagnosticsWebService : SoapHttpClientProtocol
	{
		public DiagnosticsWebService()
		{
			this.Url = global::CYVETO.Diagnostics.Client.Properties.Settings.Default.DiagnosticsWebServiceUrl;
		}

		/// <summary>
		/// Stores a report with its good, outdated and unrecognised counts under the contact; true
		/// when the service accepted it.
		/// </summary>
		[SoapDocumentMethod("http://www.vendor.example/Diagnostics/BraroVanNewReport", RequestNamespace = "http://www.vendor.example/Diagnostics/", ResponseNamespace = "http://www.vendor.example/Diagnostics/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool BraroVanNewReport(string contactId, string computer, string good, string bad, string unrec, string reportXml)
		{
			object[] results = this.Invoke("BraroVanNewReport", new object[] {
						contactId,
						computer,
						good,
						bad,
						unrec,
						reportXml});
			return ((bool)(results[0]));
		}

		/// <summary>
		/// Sends the computer's last report for the adoption figures; a later upload from the same
		/// computer replaces its earlier one.
		/// </summary>
		[SoapDocumentMethod("http://www.vendor.example/Diagnostics/BraroVanUploadUsageReport", RequestNamespace = "http://www.vendor.example/Diagnostics/", ResponseNamespace = "http://www.vendor.example/Diagnostics/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void BraroVanUploadUsageReport(string computer, string reportXml, bool isUsageReport)
		{
			this.Invoke("BraroVanUploadUsageReport", new object[] {
						computer,
						reportXml,
						isUsageReport});
		}

		/// <summary>
		/// One table: ProductID, ProductName, GroupID, Count (computers with the product) and
		/// HealthCount (those at the latest version).
		/// </summary>
		[SoapDocumentMethod("http://www.vendor.example/Diagnostics/BraroVanGetUsageReport", RequestNamespace = "http://www.vendor.example/Diagnostics/", ResponseNamespace = "http://www.vendor.example/Diagnostics/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataSet BraroVanGetUsageReport()
		{
			object[] results = this.Invoke("BraroVanGetUsageReport", new object[0]);
			return ((DataSet)(results[0]));
		}

		/// <summary>
		/// One table: ProductID, VersionNumber, VoteCount and AgreePercent (0 to 100), in that
		/// column order.
		/// </summary>
		[SoapDocumentMethod("http://www.vendor.example/Diagnostics/BraroVanGetVoteAgreePercent", RequestNamespace = "http://www.vendor.example/Diagnostics/", ResponseNamespace = "http://www.vendor.example/Diagnostics/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataSet BraroVanGetVoteAgreePercent()
		{
			object[] results = this.Invoke("BraroVanGetVoteAgreePercent", new object[0]);
			return ((DataSet)(results[0]));
		}

		[SoapDocumentMethod("http://www.vendor.example/Diagnostics/AddUnrecognizedVersionLog", RequestNamespace = "http://www.vendor.example/Diagnostics/", ResponseNamespace = "http://www.vendor.example/Diagnostics/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void AddUnrecognizedVersionLog(string filePath, string comments, string fileVersion, string productVersion, string productName, string fileDefinitionName, string internalName, string versionXmlAdd, string sendUserName, string sendComputerName, DateTime sendDate)
		{
			this.Invoke("AddUnrecognizedVersionLog", new object[] {
						filePath,
						comments,
						fileVersion,
						productVersion,
						productName,
						fileDefinitionName,
						internalName,
						versionXmlAdd,
						sendUserName,
						sendComputerName,
						sendDate});
		}

		/// <summary>
		/// The contact id of the e-mail address and password, or -1 when they are refused.
		/// </summary>
		[SoapDocumentMethod("http://www.vendor.example/Diagnostics/BraroVanLogin", RequestNamespace = "http://www.vendor.example/Diagnostics/", ResponseNamespace = "http://www.vendor.example/Diagnostics/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public int BraroVanLogin(string email, string password)
		{
			object[] results = this.Invoke("BraroVanLogin", new object[] {
						email,
						password});
			return ((int)(results[0]));
		}

		[SoapDocumentMethod("http://www.vendor.example/Diagnostics/BraroVanGetContactName", RequestNamespace = "http://www.vendor.example/Diagnostics/", ResponseNamespace = "http://www.vendor.example/Diagnostics/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string BraroVanGetContactName(int contactId)
		{
			object[] results = this.Invoke("BraroVanGetContactName", new object[] {
						contactId});
			return ((string)(results[0]));
		}

		/// <summary>
		/// One table of the contact's uploaded reports, newest first: ReportDate, Computer, Good,
		/// Bad and Unrecognized.
		/// </summary>
		[SoapDocumentMethod("http://www.vendor.example/Diagnostics/BraroVanGetReportHistory", RequestNamespace = "http://www.vendor.example/Diagnostics/", ResponseNamespace = "http://www.vendor.example/Diagnostics/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataSet BraroVanGetReportHistory(int contactId)
		{
			object[] results = this.Invoke("BraroVanGetReportHistory", new object[] {
						contactId});
			return ((DataSet)(results[0]));
		}

		/// <summary>
		/// Records the contact's good or bad vote for a product version; a later vote on the same
		/// version replaces the earlier one.
		/// </summary>
		[SoapDocumentMethod("http://www.vendor.example/Diagnostics/BraroVanVote", RequestNamespace = "http://www.vendor.example/Diagnostics/", ResponseNamespace = "http://www.vendor.example/Diagnostics/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool BraroVanVote(int contactId, int productId, string version, bool good, bool showName)
		{
			object[] results = this.Invoke("BraroVanVote", new object[] {
						contactId,
						productId,
						version,
						good,
						showName});
			return ((bool)(results[0]));
		}
	}
}
