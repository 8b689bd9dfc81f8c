/*
 * Typed DataSet behind the report grid of PageReport, in the shape of a designer-generated one
 * but holding only what the page uses: table DataTable1 with one row per reported program (icon,
 * alert and next-step codes, name, versions, happy-vote share, links, location and product id),
 * its typed row, and the Clone/CreateInstance overrides that keep copies of the table typed.
 */
using System;
using System.Data;

namespace CYVETO.Diagnostics.Client
{
	public class ReportDataSet : DataSet
	{
		private DataTable1DataTable tableDataTable1;

		public ReportDataSet()
		{
			this.BeginInit();
			this.DataSetName = "ReportDataSet";
			this.tableDataTable1 = new DataTable1DataTable();
			this.Tables.Add(this.tableDataTable1);
			this.EndInit();
		}

		public DataTable1DataTable DataTable1
		{
			get { return this.tableDataTable1; }
		}

		/// <summary>
		/// One row per program of the report. Every column is text except VotePercent, the share
		/// of "good" votes from 0 to 1 drawn by the bar column.
		/// </summary>
		public class DataTable1DataTable : DataTable
		{
			private DataColumn columnIcon;
			private DataColumn columnRow_Number;
			private DataColumn columnAlert;
			private DataColumn columnSoftware;
			private DataColumn columnYour_Version;
			private DataColumn columnLatest_Version;
			private DataColumn columnVotePercent;
			private DataColumn columnVote;
			private DataColumn columnUpdate_URL;
			private DataColumn columnNext;
			private DataColumn columnLocation;
			private DataColumn columnProductID;

			public DataTable1DataTable()
			{
				this.TableName = "DataTable1";
				this.BeginInit();
				this.InitClass();
				this.EndInit();
			}

			public DataColumn IconColumn { get { return this.columnIcon; } }
			public DataColumn Row_NumberColumn { get { return this.columnRow_Number; } }
			public DataColumn AlertColumn { get { return this.columnAlert; } }
			public DataColumn SoftwareColumn { get { return this.columnSoftware; } }
			public DataColumn Your_VersionColumn { get { return this.columnYour_Version; } }
			public DataColumn Latest_VersionColumn { get { return this.columnLatest_Version; } }
			public DataColumn Update_URLColumn { get { return this.columnUpdate_URL; } }
			public DataColumn NextColumn { get { return this.columnNext; } }
			public DataColumn LocationColumn { get { return this.columnLocation; } }
			public DataColumn ProductIDColumn { get { return this.columnProductID; } }

			public DataTable1Row NewDataTable1Row()
			{
				return (DataTable1Row)this.NewRow();
			}

			public void AddDataTable1Row(DataTable1Row row)
			{
				this.Rows.Add(row);
			}

			/// <summary>
			/// A copy of the schema that is again a DataTable1DataTable, so rows imported into it
			/// stay typed.
			/// </summary>
			public override DataTable Clone()
			{
				DataTable1DataTable cln = (DataTable1DataTable)base.Clone();
				cln.InitVars();
				return cln;
			}

			protected override DataTable CreateInstance()
			{
				return new DataTable1DataTable();
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new DataTable1Row(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(DataTable1Row);
			}

			/// <summary>
			/// Picks the columns up again by name after the base class has rebuilt the schema.
			/// </summary>
			internal void InitVars()
			{
				this.columnIcon = this.Columns["Icon"];
				this.columnRow_Number = this.Columns["Row Number"];
				this.columnAlert = this.Columns["Alert"];
				this.columnSoftware = this.Columns["Software"];
				this.columnYour_Version = this.Columns["Your Version"];
				this.columnLatest_Version = this.Columns["Latest Version"];
				this.columnVotePercent = this.Columns["VotePercent"];
				this.columnVote = this.Columns["Vote"];
				this.columnUpdate_URL = this.Columns["Update URL"];
				this.columnNext = this.Columns["Next"];
				this.columnLocation = this.Columns["Location"];
				this.columnProductID = this.Columns["ProductID"];
			}

			private void InitClass()
			{
				this.columnIcon = AddColumn("Icon", typeof(string));
				this.columnRow_Number = AddColumn("Row Number", typeof(string));
				this.columnAlert = AddColumn("Alert", typeof(string));
				this.columnSoftware = AddColumn("Software", typeof(string));
				this.columnYour_Version = AddColumn("Your Version", typeof(string));
				this.columnLatest_Version = AddColumn("Latest Version", typeof(string));
				this.columnVotePercent = AddColumn("VotePercent", typeof(double));
				this.columnVote = AddColumn("Vote", typeof(string));
				// Each new row offers the Vote link; setRows clears it (DBNull) on unrecognised rows.
				this.columnVote.DefaultValue = "Vote";
				this.columnUpdate_URL = AddColumn("Update URL", typeof(string));
				this.columnNext = AddColumn("Next", typeof(string));
				this.columnLocation = AddColumn("Location", typeof(string));
				this.columnProductID = AddColumn("ProductID", typeof(string));
			}

			private DataColumn AddColumn(string name, Type type)
			{
				DataColumn column = new DataColumn(name, type, null, MappingType.Element);
				this.Columns.Add(column);
				return column;
			}
		}

		public class DataTable1Row : DataRow
		{
			private DataTable1DataTable tableDataTable1;

			internal DataTable1Row(DataRowBuilder rb) : base(rb)
			{
				this.tableDataTable1 = (DataTable1DataTable)this.Table;
			}

			public string Icon
			{
				get { return GetText(this.tableDataTable1.IconColumn); }
				set { this[this.tableDataTable1.IconColumn] = value; }
			}

			public string Row_Number
			{
				get { return GetText(this.tableDataTable1.Row_NumberColumn); }
				set { this[this.tableDataTable1.Row_NumberColumn] = value; }
			}

			public string Alert
			{
				get { return GetText(this.tableDataTable1.AlertColumn); }
				set { this[this.tableDataTable1.AlertColumn] = value; }
			}

			public string Software
			{
				get { return GetText(this.tableDataTable1.SoftwareColumn); }
				set { this[this.tableDataTable1.SoftwareColumn] = value; }
			}

			public string Your_Version
			{
				get { return GetText(this.tableDataTable1.Your_VersionColumn); }
				set { this[this.tableDataTable1.Your_VersionColumn] = value; }
			}

			public string Latest_Version
			{
				get { return GetText(this.tableDataTable1.Latest_VersionColumn); }
				set { this[this.tableDataTable1.Latest_VersionColumn] = value; }
			}

			public string Update_URL
			{
				get { return GetText(this.tableDataTable1.Update_URLColumn); }
				set { this[this.tableDataTable1.Update_URLColumn] = value; }
			}

			public string Next
			{
				get { return GetText(this.tableDataTable1.NextColumn); }
				set { this[this.tableDataTable1.NextColumn] = value; }
			}

			public string Location
			{
				get { return GetText(this.tableDataTable1.LocationColumn); }
				set { this[this.tableDataTable1.LocationColumn] = value; }
			}

			public string ProductID
			{
				get { return GetText(this.tableDataTable1.ProductIDColumn); }
				set { this[this.tableDataTable1.ProductIDColumn] = value; }
			}

			/// <summary>
			/// The column's text, or null while it holds DBNull.
			/// </summary>
			private string GetText(DataColumn column)
			{
				return this.IsNull(column) ? null : (string)this[column];
			}
		}
	}
}
