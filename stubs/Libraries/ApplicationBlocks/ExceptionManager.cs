/*
 * Stand-in for the Exception Management Application Block, written from its callers. The
 * program hands its unhandled exceptions to ExceptionManager, which publishes them: each is
 * appended as a dated entry (kind, exception type, message and stack trace, then the same for
 * every inner exception) to the log file Exceptions.log in the program's data folder
 * (ApplicationData/CYVETO/CYVETO Diagnostics), and written to standard error. Publishing never
 * throws; when the log file cannot be written, standard error says so too.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace Microsoft.ApplicationBlocks.ExceptionManagement
{
	public static class ExceptionManager
	{
		private static readonly object logLock = new object();

		/// <summary>
		/// The file the exceptions are appended to.
		/// </summary>
		private static string LogFilePath
		{
			get
			{
				return Path.Combine(Path.Combine(Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CYVETO"), "CYVETO Diagnostics"), "Exceptions.log");
			}
		}

		/// <summary>
		/// For AppDomain.UnhandledException: publishes e.ExceptionObject.
		/// </summary>
		public static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
		{
			string kind = "Unhandled exception" + (e.IsTerminating ? " (terminating)" : "");
			Publish(kind, sender, e.ExceptionObject);
		}

		/// <summary>
		/// For Application.ThreadException: publishes e.Exception.
		/// </summary>
		public static void ThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
		{
			Publish("Thread exception", sender, e.Exception);
		}

		private static void Publish(string kind, object sender, object exceptionObject)
		{
			string entry = FormatEntry(kind, sender, exceptionObject);
			string logError = null;
			try
			{
				lock (logLock)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
					File.AppendAllText(LogFilePath, entry, Encoding.UTF8);
				}
			}
			catch (Exception ex)
			{
				logError = ex.Message;
			}
			try
			{
				Console.Error.Write(entry);
				if (logError != null)
					Console.Error.WriteLine("(The exception could not be written to " + LogFilePath + ": " + logError + ")");
				Console.Error.Flush();
			}
			catch (IOException)
			{
				// Standard error is closed; the log file is the only record left.
			}
		}

		private static string FormatEntry(string kind, object sender, object exceptionObject)
		{
			StringBuilder text = new StringBuilder();
			text.AppendLine("==== " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + kind + " ====");
			if (sender != null)
				text.AppendLine("Sender: " + sender.GetType().FullName);
			Exception exception = exceptionObject as Exception;
			if (exception == null)
			{
				text.AppendLine("Object: " + (exceptionObject == null ? "(null)" : exceptionObject.GetType().FullName + ": " + exceptionObject));
			}
			int depth = 0;
			while (exception != null)
			{
				if (depth > 0)
					text.AppendLine("-- Inner exception " + depth + " --");
				text.AppendLine("Type: " + exception.GetType().FullName);
				text.AppendLine("Message: " + exception.Message);
				text.AppendLine("Stack trace:");
				text.AppendLine(exception.StackTrace == null ? "   (none)" : exception.StackTrace);
				exception = exception.InnerException;
				depth++;
			}
			text.AppendLine();
			return text.ToString();
		}
	}
}
