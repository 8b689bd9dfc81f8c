/*
 * Uploads the good, outdated and unrecognised file counts and the active report to the diagnostics
 * web service on a background thread while reporting progress. Run starts the upload, then polls
 * the shared finish flag that the upload thread sets from the service's reply, and gives up after
 * a fixed number of polls.
 */
using System;
using DiagnosticsCore = CYVETO.Diagnostics;
using CYVETO.Framework.WindowsUI.Threading;

namespace CYVETO.Diagnostics.Client
{
	internal class UploadReport : CYVETO.Framework.WindowsUI.Threading.ProgressWorker
	{
		private int m_Good;
		private int m_Bad;
		private int m_Unrec;

		public bool finish;
		private delegate void Upload();

		public UploadReport(int good, int bad, int unrec)
		{
			m_Good = good;
			m_Bad = bad;
			m_Unrec = unrec;
		}

		public void UploadNow()
		{
			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(UploadRpt));
			thread.Start();
		}

		private void UploadRpt()
		{
			try
			{
				CYVETO.Diagnostics.Client.HistoryReport.DiagnosticsWebService diagWS = new CYVETO.Diagnostics.Client.HistoryReport.DiagnosticsWebService();
				// Any exception is swallowed and leaves finish false, so Run ends by timing out.
				finish = diagWS.BraroVanNewReport(Startup.CYVETOContactID.ToString(), Environment.MachineName + "/" + Environment.UserDomainName, m_Good.ToString(), m_Bad.ToString(), m_Unrec.ToString(), Context.activeReport);
			}
			catch { }
		}

		public override bool Run()
		{
			OnProgressChanged(new CYVETO.Framework.WindowsUI.Threading.ProgressChangedEventArgs("Start upload.", 0));

			Upload upload = new Upload(UploadNow);
			IAsyncResult ar = upload.BeginInvoke(null, null);

			upload.EndInvoke(ar);

			int pollCount = 0;
			// Polls every 100 ms, at most 25 times: pollCount=0 reports 4% and pollCount=24 reports
			// 100%, then pollCount reaches 25 and Run returns false, so a reply slower than about 2.5
			// seconds counts as failure.
			while (finish == false)
			{
				System.Threading.Thread.Sleep(100);
				OnProgressChanged(new CYVETO.Framework.WindowsUI.Threading.ProgressChangedEventArgs("Uploading...", (pollCount * 4) + 4));

				pollCount = pollCount + 1;
				if (pollCount == 25)
				{
					return false;
				}
			}
			return true;
		}
	}
}
