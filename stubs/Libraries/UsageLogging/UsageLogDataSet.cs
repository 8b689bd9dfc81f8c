/*
 * Stand-in for the CYVETO usage logging library's typed data set, written from its callers. The
 * data set holds one table, BraroVan, with a row per use of the program: LogID, UserName,
 * Version and DateCreated. Logger records the rows of such a table.
 */
using System;
using System.Data;

namespace CYVETO.Framework.UsageLogging
{
	public class UsageLogDataSet : DataSet
	{
		private BraroVanDataTable tableBraroVan;

		public UsageLogDataSet()
		{
			this.DataSetName = "UsageLogDataSet";
			tableBraroVan = new BraroVanDataTable();
			this.Tables.Add(tableBraroVan);
		}

		public BraroVanDataTable BraroVan
		{
			get { return tableBraroVan; }
		}

		public class BraroVanDataTable : DataTable
		{
			public BraroVanDataTable()
			{
				this.TableName = "BraroVan";
				this.Columns.Add("LogID", typeof(int));
				this.Columns.Add("UserName", typeof(string));
				this.Columns.Add("Version", typeof(string));
				this.Columns.Add("DateCreated", typeof(DateTime));
			}

			public BraroVanRow NewBraroVanRow()
			{
				return (BraroVanRow)this.NewRow();
			}

			public void AddBraroVanRow(BraroVanRow row)
			{
				this.Rows.Add(row);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new BraroVanRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(BraroVanRow);
			}
		}

		public class BraroVanRow : DataRow
		{
			internal BraroVanRow(DataRowBuilder builder)
				: base(builder)
			{
			}

			public int LogID
			{
				get { return (int)this["LogID"]; }
				set { this["LogID"] = value; }
			}

			public string UserName
			{
				get { return (string)this["UserName"]; }
				set { this["UserName"] = value; }
			}

			public string Version
			{
				get { return (string)this["Version"]; }
				set { this["Version"] = value; }
			}

			public DateTime DateCreated
			{
				get { return (DateTime)this["DateCreated"]; }
				set { this["DateCreated"] = value; }
			}
		}
	}
}
