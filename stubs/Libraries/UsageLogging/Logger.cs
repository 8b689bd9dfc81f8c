/*
 * Stand-in for the CYVETO usage logging library's logger, written from its callers. The library
 * sends usage rows to its maker's usage-log service, which cannot be reached; this plain
 * stand-in records them where they can be read back instead. LogAsync takes a snapshot of the
 * table's rows and, on a background thread, appends them to the XML file UsageLog.xml in the
 * program's data folder (ApplicationData/CYVETO/CYVETO Diagnostics), one element per row named
 * after the table with a child element per column, under the root element UsageLog. It then
 * raises LogCompleted on that thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;

namespace CYVETO.Framework.UsageLogging
{
	/// <summary>
	/// Raised by Logger.LogAsync when it has finished.
	/// </summary>
	public class LogCompletedEventArgs : EventArgs
	{
	}

	public class Logger
	{
		public delegate void LogCompletedEventHandler(object sender, LogCompletedEventArgs args);

		private const string ROOT_ELEMENT = "UsageLog";
		private const string FILE_NAME = "UsageLog.xml";

		// Writers of this process take turns on the file.
		private static readonly object fileLock = new object();

		private readonly DataTable table;

		/// <summary>
		/// Raised on the logging thread when LogAsync has finished.
		/// </summary>
		public event LogCompletedEventHandler LogCompleted;

		public Logger(DataTable table)
		{
			if (table == null)
				throw new ArgumentNullException("table");
			this.table = table;
		}

		/// <summary>
		/// Starts recording the table's current rows (deleted rows left out) and returns at once.
		/// </summary>
		public void LogAsync()
		{
			string tableName = string.IsNullOrEmpty(table.TableName) ? "Row" : XmlConvert.EncodeLocalName(table.TableName);
			List<KeyValuePair<string, string>[]> rows = new List<KeyValuePair<string, string>[]>();
			foreach (DataRow row in table.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
					continue;
				List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
				foreach (DataColumn column in table.Columns)
				{
					object value = row[column];
					if (value == null || value == DBNull.Value)
						continue;
					values.Add(new KeyValuePair<string, string>(XmlConvert.EncodeLocalName(column.ColumnName), ToXmlText(value)));
				}
				rows.Add(values.ToArray());
			}

			Thread thread = new Thread(delegate() { WriteRows(tableName, rows); });
			thread.Name = "Usage logger";
			// Not a background thread: a closing program still finishes the write it started.
			thread.IsBackground = false;
			thread.Start();
		}

		private static string ToXmlText(object value)
		{
			if (value is DateTime)
				return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
			if (value is bool)
				return XmlConvert.ToString((bool)value);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private void WriteRows(string tableName, List<KeyValuePair<string, string>[]> rows)
		{
			try
			{
				string folder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CYVETO"), "CYVETO Diagnostics");
				string path = Path.Combine(folder, FILE_NAME);
				lock (fileLock)
				{
					Directory.CreateDirectory(folder);
					XmlDocument doc = new XmlDocument();
					if (File.Exists(path))
						doc.Load(path);
					else
						doc.AppendChild(doc.CreateElement(ROOT_ELEMENT));
					foreach (KeyValuePair<string, string>[] values in rows)
					{
						XmlElement entry = doc.CreateElement(tableName);
						foreach (KeyValuePair<string, string> value in values)
						{
							XmlElement field = doc.CreateElement(value.Key);
							field.InnerText = value.Value;
							entry.AppendChild(field);
						}
						doc.DocumentElement.AppendChild(entry);
					}
					doc.Save(path);
				}
			}
			catch (Exception)
			{
				// The rows are lost; the program goes on.
			}
			LogCompletedEventHandler handler = LogCompleted;
			if (handler != null)
				handler(this, new LogCompletedEventArgs());
		}
	}
}
