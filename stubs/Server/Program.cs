/*
 * Stand-in for the vendor's web service: the command-line entry of a small HttpListener server
 * that answers the SOAP 1.1 calls of the program's DiagnosticsWebService and VersionsService
 * proxies on http://127.0.0.1:<port>/. Usage: CYVETOServiceStandIn.exe <port> <Versions.xml path>
 * [data folder]. Without a data folder the stored reports, votes and log entries live in
 * "CYVETOServiceStandIn" under the temp folder. The server runs until the process is stopped
 * (Ctrl+C or a signal); every change is already saved when it is made.
 */
using System;
using System.IO;
using System.Threading;

namespace CYVETO.ServiceStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("Usage: CYVETOServiceStandIn.exe <port> <Versions.xml path> [data folder]");
				return 2;
			}

			int port;
			if (!Int32.TryParse(args[0], out port) || port <= 0 || port > 65535)
			{
				Console.Error.WriteLine("Not a port number: " + args[0]);
				return 2;
			}

			string versionsPath = Path.GetFullPath(args[1]);
			string dataFolder = args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "CYVETOServiceStandIn");

			ManualResetEvent stopRequested = new ManualResetEvent(false);
			Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
			{
				e.Cancel = true;
				stopRequested.Set();
			};

			using (ServiceStandIn server = new ServiceStandIn(port, versionsPath, dataFolder))
			{
				server.Start();
				Console.WriteLine("CYVETO service stand-in listening on {0}", server.BaseUrl);
				Console.WriteLine("Versions file: {0}", versionsPath);
				Console.WriteLine("Data folder: {0}", Path.GetFullPath(dataFolder));
				stopRequested.WaitOne();
				server.Stop();
			}
			return 0;
		}
	}
}
