/*
 * Shared helpers of the client. SendMailWithCC sends one plain or HTML mail, with optional copy
 * and blind-copy recipients, through the given SMTP host on port 25.
 */
using System;
using System.Net.Mail;

namespace CYVETO.Diagnostics.Client.CYVETOPublicFunction
{
	public class PublicFunction
	{
		/// <summary>
		/// to, cc and bcc may each hold several addresses separated by commas or semicolons; empty
		/// cc and bcc are left out. attachments are not sent. Send errors reach the caller.
		/// </summary>
		public void SendMailWithCC(string subject, string body, string from, string to, string cc, string bcc,
			bool isHtml, string[] attachments, string smtpHost)
		{
			using (MailMessage message = new MailMessage())
			{
				message.From = new MailAddress(from);
				AddAddresses(message.To, to);
				AddAddresses(message.CC, cc);
				AddAddresses(message.Bcc, bcc);
				message.Subject = subject;
				message.Body = body;
				message.IsBodyHtml = isHtml;
				using (SmtpClient client = new SmtpClient(smtpHost, 25))
				{
					client.Send(message);
				}
			}
		}

		private static void AddAddresses(MailAddressCollection collection, string addresses)
		{
			if (addresses == null)
			{
				return;
			}
			foreach (string address in addresses.Split(new char[] { ',', ';' }))
			{
				if (address.Trim().Length > 0)
				{
					collection.Add(address.Trim());
				}
			}
		}
	}
}
