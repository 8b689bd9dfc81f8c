/*
 * Presents the results of a software version scan on a wizard page and keeps the saved report in
 * step with it. LoadReport parses report XML into DataTable1, classifies each entry as good, bad
 * or unrecognized, and fills the summary labels and status. doubleSort rebinds the grid to a
 * sorted copy, and setRows adds row numbers plus adoption and vote figures once TmrGetVotePercent
 * sees Startup.dsAdoption and Startup.dsvotePercent loaded. ProductsFilter and QuickScan rewrite
 * LastReport.xml before a reload. Grid handlers build upgrade links, open folders and pages, copy
 * rows and run vote and login dialogs, while the static uploadfinish flag stops a second automatic
 * upload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Web.Services;
using System.Windows.Forms;
using System.Xml;

using CYVETO.Framework.UsageLogging;
using CYVETO.Framework.WindowsUI;
using CYVETO.Framework.WindowsUI.Controls;
using CYVETO.Framework.WindowsUI.Threading;
using CYVETO.Framework.WindowsUI.WizardForms;
using FuelAdvance.Components.Windows.Wizards;
using CYVETO.Framework.Utilities;
using Common;
using BraroVanLib;

namespace CYVETO.Diagnostics.Client
{
	public class PageReport : ContentWizardPage
	{
		#region Designer Fields
		private MenuItem copyMenuItem;
		private ContextMenu reportGridContextMenu;
		private ImageList imgListTickOrCross;
		private ImageList imageListWarning;
		private System.Windows.Forms.ToolTip myToolTip;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Item last seen under the pointer by reportGrid_CellMouseMove; tipTimer_Tick reads its
		/// image index and subitems 2 and 3 to choose and fill the tooltip text.
		/// </summary>
		ListViewItem _lastItem = null;
        private Label lblUnrec;
        private Label lblBad;
        private Label lblGood;
        private ImageList imageListBigTickOrCross;
        private Label lblStatus;
        private Label label3;
        private Label label4;
        private PictureBox pictureBox1;
		private DataGridView reportGrid;
        private DataGridViewImageColumn Icon;
        private DataGridViewTextBoxColumn RowNumber;
        private DataGridViewImageColumn Alert;
        private DataGridViewTextBoxColumn YourSoftware;
        private DataGridViewTextBoxColumn YourVersion;
        private DataGridViewTextBoxColumn LatestVersion;
        private DataGridBarChartColumn Adoption;
        private DataGridBarChartColumn AdoptionAll;
        private DataGridBarChartColumn VotePercentBar;
        private DataGridViewLinkColumn Vote;
        private DataGridViewLinkColumn UpdateURL;
        private DataGridViewImageColumn Next;
        private DataGridViewTextBoxColumn Location;
        private DataGridViewTextBoxColumn ProductID;
        private DataGridViewTextBoxColumn Space;
        private BindingSource dataTable1BindingSource;
        private ReportDataSet reportDataSet;
        private StatusControl scMessage;
        private ImageList imgListGoButton;
        private Button btn_QuickScan;
        /// <summary>
        /// Good, bad and unrecognized counts from the most recent LoadReport; UploadReport passes
        /// all three to the upload task, so an upload reflects the last load or quick scan.
        /// </summary>
        private int ugood;
        private int ubad;
		private int uunrec;
		private Button btn_UploadReport;
        /// <summary>
        /// Polls until both Startup.dsvotePercent and Startup.dsAdoption exist, then runs setRows
        /// once and stops itself; it is enabled on load and again after a vote. No Interval is set,
        /// so the Windows Forms default of 100 milliseconds applies.
        /// </summary>
        internal Timer TmrGetVotePercent;
		/// <summary>
		/// Version text of the first grid row whose ProductID parses to 5 or less, set after each
		/// load. It is never left null, because LoadReport turns a null result into an empty
		/// string, and its leading characters pick the status message.
		/// </summary>
		public string windowsversion = "";
		private CheckBox chkShowOtherColumns;
		private CheckBox chkShowProblem;
        private Timer tipTimer;
        #endregion
        private LinkLabel linkLabel1;

		/// <summary>
		/// Rows whose latest value is "Yes" or "Unrecognized", including rows that also need a
		/// product upgrade; LoadReport hides the Next column only when this equals the row count
		/// and LatestNeedUpgradeSoftwareCount is zero.
		/// </summary>
		private int LatestSoftwareCount;
		/// <summary>
		/// Entries that are current but have a newer product recorded in Startup.alUpgrade; any
		/// such entry keeps the Next column visible.
		/// </summary>
		private int LatestNeedUpgradeSoftwareCount;
		/// <summary>
		/// Set once Your Software has given up the adoption columns' width.
		/// </summary>
		private bool adoptionWidthTaken;
		/// <summary>
		/// False while the Load handler and QuickScan rebuild the grid, so reportGrid_Sorted does
		/// not reapply the problem-only filter to half-built rows.
		/// </summary>
		private bool isFormLoaded;
		/// <summary>
		/// Set to true at the end of the Load handler.
		/// </summary>
		public bool getOK;
		/// <summary>
		/// Static, so it is shared by every instance and lasts for the process. Once an upload has
		/// been started or confirmed, the Load handler and ShowVoteForm skip the automatic upload
		/// and LoadReport leaves the upload button disabled.
		/// </summary>
		private static bool uploadfinish = false;

		#region Constants
		/// <summary>
		/// Element and attribute names of the saved report. Every Program element read by
		/// LoadReport, ProductsFilter and QuickScan must carry each attribute these methods index
		/// directly, or the missing one throws a NullReferenceException.
		/// </summary>
		private const string XML_PATH_EXECUTABLE_PROGRAM_ROOT = "//Environment/Executables";
		private const string XML_NODE_PROGRAM = "Program";
		private const string XML_ATTRIBUTE_NAME = "friendlyName";
		private const string XML_ATTRIBUTE_LOCAL = "localVersion";
		private const string XML_ATTRIBUTE_LOCAL_NAME = "localName";
		private const string XML_ATTRIBUTE_PRODUCT_ID = "productID";
		private const string XML_ATTRIBUTE_LATEST = "latestVersion";
		private const string XML_ATTRIBUTE_UNRECOGNIZED = "unrecognized";
		private const string XML_ATTRIBUTE_PATH = "path";
		private const string XML_ATTRIBUTE_FILE = "file";
		private const string XML_ATTRIBUTE_ALERT = "alert";
		private const string XML_ATTRIBUTE_UPDATE = "update";
		private const string XML_ATTRIBUTE_GROUP = "group";
		private const string XML_ATTRIBUTE_LATEST_ID = "latestProductID";
		private const string XML_ATTRIBUTE_LATEST_UPDATE = "latestProductUpdate";
		private const string XML_ATTRIBUTE_LATEST_NAME = "latestProductName";
		private const string XML_ATTRIBUTE_LATEST_VERSION = "latestProductVersion";

		/// <summary>
		/// Positions in the Columns collection as added by InitializeComponent: 1 is RowNumber and
		/// 4 is YourVersion. Reordering that AddRange call shifts these cells. DisplayIndex changes
		/// do not, because Cells is indexed by column position.
		/// </summary>
		private const int COL_ROW_NUMBER_INDEX = 1;
		private const int COL_YOUR_VERSION_INDEX = 4;
		private const string COL_PRODUCT_ID = "ProductID";
		private const string COL_UPDATE_URL = "UpdateURL";
		private const string COL_ALERT = "Alert";
		private const string COL_LOCATION = "Location";
		/// <summary>
		/// Compared with a column's HeaderText, while COL_LOCATION is compared with its Name; both
		/// equal "Location" in the designer.
		/// </summary>
		private const string COL_LOCATION_COLUMN_HEADING = "Location";
		/// <summary>
		/// Matched against HeaderText in the click and hover handlers, so renaming the Download URL
		/// or Next headers in the designer stops those links from responding.
		/// </summary>
		private const string COL_UPDATE_URL_CAPTION = "Download URL";
		private const string COL_NEXT_CAPTION = "Next";
		#endregion

		/// <summary>
		/// Write-only switch for showing or hiding the Quick Scan button.
		/// </summary>
		public bool IsQuickScanVisible
		{
			set
			{
				this.btn_QuickScan.Visible = value;
			}
		}
        
        /// <summary>
        /// Designer layout: fifteen grid columns in a fixed order that the index constants rely on,
        /// the grid bound through dataTable1BindingSource to DataTable1, and all grid, timer, menu
        /// and wizard events wired. Label texts hold {0} and {1} placeholders that LoadReport
        /// fills. The image lists are ordered so the ImageIndex, WarningImageIndex and GoImageIndex
        /// enums index them. Icon uses programmatic sorting, so doubleSort handles its header click
        /// instead of the grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CYVETO.Diagnostics.Client.PageReport));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.reportGridContextMenu = new System.Windows.Forms.ContextMenu();
            this.copyMenuItem = new System.Windows.Forms.MenuItem();
            this.imgListTickOrCross = new System.Windows.Forms.ImageList(this.components);
            this.imageListWarning = new System.Windows.Forms.ImageList(this.components);
            this.myToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.tipTimer = new System.Windows.Forms.Timer(this.components);
            this.imageListBigTickOrCross = new System.Windows.Forms.ImageList(this.components);
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.reportGrid = new System.Windows.Forms.DataGridView();
            this.dataTable1BindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.reportDataSet = new CYVETO.Diagnostics.Client.ReportDataSet();
            this.scMessage = new CYVETO.Framework.WindowsUI.StatusControl();
            this.imgListGoButton = new System.Windows.Forms.ImageList(this.components);
            this.btn_QuickScan = new System.Windows.Forms.Button();
            this.btn_UploadReport = new System.Windows.Forms.Button();
            this.TmrGetVotePercent = new System.Windows.Forms.Timer(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblUnrec = new System.Windows.Forms.Label();
            this.lblBad = new System.Windows.Forms.Label();
            this.lblGood = new System.Windows.Forms.Label();
            this.chkShowOtherColumns = new System.Windows.Forms.CheckBox();
            this.chkShowProblem = new System.Windows.Forms.CheckBox();
            this.Icon = new System.Windows.Forms.DataGridViewImageColumn();
            this.RowNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Alert = new System.Windows.Forms.DataGridViewImageColumn();
            this.YourSoftware = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.YourVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LatestVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Adoption = new CYVETO.Framework.WindowsUI.Controls.DataGridBarChartColumn();
            this.AdoptionAll = new CYVETO.Framework.WindowsUI.Controls.DataGridBarChartColumn();
            this.VotePercentBar = new CYVETO.Framework.WindowsUI.Controls.DataGridBarChartColumn();
            this.Vote = new System.Windows.Forms.DataGridViewLinkColumn();
            this.UpdateURL = new System.Windows.Forms.DataGridViewLinkColumn();
            this.Next = new System.Windows.Forms.DataGridViewImageColumn();
            this.Location = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProductID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Space = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.reportGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1BindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // reportGridContextMenu
            // 
            this.reportGridContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.copyMenuItem});
            this.reportGridContextMenu.Popup += new System.EventHandler(this.reportGridContextMenu_Popup);
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.Index = 0;
            this.copyMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.copyMenuItem.Text = "&Copy";
            this.copyMenuItem.Click += new System.EventHandler(this.copyMenuItem_Click);
            // 
            // imgListTickOrCross
            // 
            this.imgListTickOrCross.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListTickOrCross.ImageStream")));
            this.imgListTickOrCross.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListTickOrCross.Images.SetKeyName(0, "information16.png");
            this.imgListTickOrCross.Images.SetKeyName(1, "fail16.png");
            this.imgListTickOrCross.Images.SetKeyName(2, "pass16.png");
            this.imgListTickOrCross.Images.SetKeyName(3, "unknown16.png");
            // 
            // imageListWarning
            // 
            this.imageListWarning.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListWarning.ImageStream")));
            this.imageListWarning.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListWarning.Images.SetKeyName(0, "");
            this.imageListWarning.Images.SetKeyName(1, "");
            this.imageListWarning.Images.SetKeyName(2, "");
            this.imageListWarning.Images.SetKeyName(3, "");
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel1.ForeColor = System.Drawing.Color.Navy;
            this.linkLabel1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabel1.ImageIndex = 3;
            this.linkLabel1.ImageList = this.imgListTickOrCross;
            this.linkLabel1.LinkArea = new System.Windows.Forms.LinkArea(22, 9);
            this.linkLabel1.Location = new System.Drawing.Point(433, 421);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(175, 17);
            this.linkLabel1.TabIndex = 24;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "      {0} Unrecognized (submitted)";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.myToolTip.SetToolTip(this.linkLabel1, "There have been submitted for investigation");
            this.linkLabel1.UseCompatibleTextRendering = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // tipTimer
            // 
            this.tipTimer.Tick += new System.EventHandler(this.tipTimer_Tick);
            // 
            // imageListBigTickOrCross
            // 
            this.imageListBigTickOrCross.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBigTickOrCross.ImageStream")));
            this.imageListBigTickOrCross.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListBigTickOrCross.Images.SetKeyName(0, "pass32.png");
            this.imageListBigTickOrCross.Images.SetKeyName(1, "fail32.png");
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(168, 56);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(336, 23);
            this.label3.TabIndex = 17;
            this.label3.Text = "Here are the results of your last scan.";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(168, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(336, 23);
            this.label4.TabIndex = 16;
            this.label4.Text = "Results";
            // 
            // reportGrid
            // 
            this.reportGrid.AllowUserToAddRows = false;
            this.reportGrid.AllowUserToDeleteRows = false;
            this.reportGrid.AllowUserToResizeRows = false;
            this.reportGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.reportGrid.AutoGenerateColumns = false;
            this.reportGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.reportGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.reportGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.reportGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.reportGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.reportGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Icon,
            this.RowNumber,
            this.Alert,
            this.YourSoftware,
            this.YourVersion,
            this.LatestVersion,
            this.Adoption,
            this.AdoptionAll,
            this.VotePercentBar,
            this.Vote,
            this.UpdateURL,
            this.Next,
            this.Location,
            this.ProductID,
            this.Space});
            this.reportGrid.ContextMenu = this.reportGridContextMenu;
            this.reportGrid.DataSource = this.dataTable1BindingSource;
            this.reportGrid.Location = new System.Drawing.Point(24, 128);
            this.reportGrid.Name = "reportGrid";
            this.reportGrid.RowHeadersVisible = false;
            this.reportGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.reportGrid.Size = new System.Drawing.Size(584, 242);
            this.reportGrid.TabIndex = 7;
            this.reportGrid.Sorted += new System.EventHandler(this.reportGrid_Sorted);
            this.reportGrid.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.reportGrid_CellMouseLeave);
            this.reportGrid.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.reportGrid_RowEnter);
            this.reportGrid.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.reportGrid_CellContentDoubleClick);
            this.reportGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.reportGrid_CellFormatting);
            this.reportGrid.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.reportGrid_RowLeave);
            this.reportGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.reportGrid_MouseUp);
            this.reportGrid.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.reportGrid_CellMouseEnter);
            this.reportGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.reportGrid_CellClick);
            this.reportGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.reportGrid_CellContentClick);
            // 
            // dataTable1BindingSource
            // 
            this.dataTable1BindingSource.DataMember = "DataTable1";
            this.dataTable1BindingSource.DataSource = this.reportDataSet;
            // 
            // reportDataSet
            // 
            this.reportDataSet.DataSetName = "ReportDataSet";
            this.reportDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // scMessage
            // 
            this.scMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.scMessage.ButtonAlign = CYVETO.Framework.WindowsUI.VerticalAlignment.Top;
            this.scMessage.ButtonEnabled = true;
            this.scMessage.ButtonText = "&Configure";
            this.scMessage.ForceToSuccess = false;
            this.scMessage.Location = new System.Drawing.Point(27, 387);
            this.scMessage.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.scMessage.Name = "scMessage";
            this.scMessage.Size = new System.Drawing.Size(396, 54);
            this.scMessage.StatusIconAlign = CYVETO.Framework.WindowsUI.VerticalAlignment.Top;
            this.scMessage.StatusIconSize = CYVETO.Framework.WindowsUI.StatusControl.StatusIconSizes.Medium_16_32_48;
            this.scMessage.TabIndex = 19;
            // 
            // imgListGoButton
            // 
            this.imgListGoButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListGoButton.ImageStream")));
            this.imgListGoButton.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListGoButton.Images.SetKeyName(0, "Upgrade.gif");
            this.imgListGoButton.Images.SetKeyName(1, "Upgrade2.gif");
            this.imgListGoButton.Images.SetKeyName(2, "NullImage.gif");
            // 
            // btn_QuickScan
            // 
            this.btn_QuickScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_QuickScan.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btn_QuickScan.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_QuickScan.Location = new System.Drawing.Point(510, 37);
            this.btn_QuickScan.Name = "btn_QuickScan";
            this.btn_QuickScan.Size = new System.Drawing.Size(99, 23);
            this.btn_QuickScan.TabIndex = 20;
            this.btn_QuickScan.Text = "&Quick Scan";
            this.btn_QuickScan.UseVisualStyleBackColor = false;
            this.btn_QuickScan.Click += new System.EventHandler(this.btn_QuickScan_Click);
            // 
            // btn_UploadReport
            // 
            this.btn_UploadReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_UploadReport.Enabled = false;
            this.btn_UploadReport.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btn_UploadReport.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_UploadReport.Location = new System.Drawing.Point(510, 66);
            this.btn_UploadReport.Name = "btn_UploadReport";
            this.btn_UploadReport.Size = new System.Drawing.Size(99, 23);
            this.btn_UploadReport.TabIndex = 21;
            this.btn_UploadReport.Text = "&Upload Report";
            this.btn_UploadReport.UseVisualStyleBackColor = false;
            this.btn_UploadReport.Click += new System.EventHandler(this.btn_UploadReport_Click);
            // 
            // TmrGetVotePercent
            // 
            this.TmrGetVotePercent.Tick += new System.EventHandler(this.TmrGetVotePercent_Tick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(24, 16);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(80, 64);
            this.pictureBox1.TabIndex = 15;
            this.pictureBox1.TabStop = false;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblStatus.ForeColor = System.Drawing.Color.Green;
            this.lblStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblStatus.ImageIndex = 0;
            this.lblStatus.ImageList = this.imageListBigTickOrCross;
            this.lblStatus.Location = new System.Drawing.Point(24, 388);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(399, 32);
            this.lblStatus.TabIndex = 11;
            this.lblStatus.Text = "          {0}\r\n          {1}";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblUnrec
            // 
            this.lblUnrec.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblUnrec.Enabled = false;
            this.lblUnrec.ForeColor = System.Drawing.Color.Navy;
            this.lblUnrec.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUnrec.ImageIndex = 3;
            this.lblUnrec.ImageList = this.imgListTickOrCross;
            this.lblUnrec.Location = new System.Drawing.Point(444, 421);
            this.lblUnrec.Name = "lblUnrec";
            this.lblUnrec.Size = new System.Drawing.Size(144, 16);
            this.lblUnrec.TabIndex = 10;
            this.lblUnrec.Text = "      {0} Unrecognized {1}";
            this.lblUnrec.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblBad
            // 
            this.lblBad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBad.ForeColor = System.Drawing.Color.Red;
            this.lblBad.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBad.ImageIndex = 1;
            this.lblBad.ImageList = this.imgListTickOrCross;
            this.lblBad.Location = new System.Drawing.Point(433, 405);
            this.lblBad.Name = "lblBad";
            this.lblBad.Size = new System.Drawing.Size(144, 16);
            this.lblBad.TabIndex = 9;
            this.lblBad.Text = "      {0} Bad";
            this.lblBad.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblGood
            // 
            this.lblGood.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGood.BackColor = System.Drawing.Color.White;
            this.lblGood.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblGood.ForeColor = System.Drawing.Color.Green;
            this.lblGood.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblGood.ImageIndex = 2;
            this.lblGood.ImageList = this.imgListTickOrCross;
            this.lblGood.Location = new System.Drawing.Point(433, 389);
            this.lblGood.Name = "lblGood";
            this.lblGood.Size = new System.Drawing.Size(144, 16);
            this.lblGood.TabIndex = 8;
            this.lblGood.Text = "      {0} Good";
            this.lblGood.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkShowOtherColumns
            // 
            this.chkShowOtherColumns.AutoSize = true;
            this.chkShowOtherColumns.Location = new System.Drawing.Point(27, 105);
            this.chkShowOtherColumns.Name = "chkShowOtherColumns";
            this.chkShowOtherColumns.Size = new System.Drawing.Size(142, 17);
            this.chkShowOtherColumns.TabIndex = 22;
            this.chkShowOtherColumns.Text = "&Show additional columns";
            this.chkShowOtherColumns.UseVisualStyleBackColor = true;
            this.chkShowOtherColumns.CheckedChanged += new System.EventHandler(this.chkShowOtherColumns_CheckedChanged);
            // 
            // chkShowProblem
            // 
            this.chkShowProblem.AutoSize = true;
            this.chkShowProblem.Location = new System.Drawing.Point(190, 105);
            this.chkShowProblem.Name = "chkShowProblem";
            this.chkShowProblem.Size = new System.Drawing.Size(123, 17);
            this.chkShowProblem.TabIndex = 23;
            this.chkShowProblem.Text = "&Only Show Problems";
            this.chkShowProblem.UseVisualStyleBackColor = true;
            this.chkShowProblem.Visible = false;
            this.chkShowProblem.CheckedChanged += new System.EventHandler(this.chkShowProblem_CheckedChanged);
            // 
            // Icon
            // 
            this.Icon.DataPropertyName = "Icon";
            this.Icon.HeaderText = "";
            this.Icon.MinimumWidth = 22;
            this.Icon.Name = "Icon";
            this.Icon.ReadOnly = true;
            this.Icon.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            this.Icon.Width = 22;
            // 
            // RowNumber
            // 
            this.RowNumber.DataPropertyName = "Row Number";
            this.RowNumber.HeaderText = "#";
            this.RowNumber.MinimumWidth = 20;
            this.RowNumber.Name = "RowNumber";
            this.RowNumber.ReadOnly = true;
            this.RowNumber.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.RowNumber.Width = 20;
            // 
            // Alert
            // 
            this.Alert.DataPropertyName = "Alert";
            this.Alert.HeaderText = "!";
            this.Alert.MinimumWidth = 18;
            this.Alert.Name = "Alert";
            this.Alert.ReadOnly = true;
            this.Alert.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Alert.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Alert.Width = 18;
            // 
            // YourSoftware
            // 
            this.YourSoftware.DataPropertyName = "Software";
            this.YourSoftware.HeaderText = "Your Software";
            this.YourSoftware.MinimumWidth = 150;
            this.YourSoftware.Name = "YourSoftware";
            this.YourSoftware.ReadOnly = true;
            this.YourSoftware.Width = 300;
            // 
            // YourVersion
            // 
            this.YourVersion.DataPropertyName = "Your Version";
            this.YourVersion.HeaderText = "Your Version";
            this.YourVersion.MinimumWidth = 100;
            this.YourVersion.Name = "YourVersion";
            this.YourVersion.ReadOnly = true;
            this.YourVersion.Visible = false;
            // 
            // LatestVersion
            // 
            this.LatestVersion.DataPropertyName = "Latest Version";
            this.LatestVersion.HeaderText = "Latest Version";
            this.LatestVersion.MinimumWidth = 100;
            this.LatestVersion.Name = "LatestVersion";
            this.LatestVersion.ReadOnly = true;
            // 
            // Adoption
            // 
            this.Adoption.BorderColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle1.Format = "P0";
            dataGridViewCellStyle1.NullValue = null;
            this.Adoption.DefaultCellStyle = dataGridViewCellStyle1;
            this.Adoption.FillFromColor = System.Drawing.Color.Gainsboro;
            this.Adoption.FillToColor = System.Drawing.Color.Gainsboro;
            this.Adoption.HeaderText = "Adoption % (Current Version)";
            this.Adoption.MinimumWidth = 60;
            this.Adoption.Name = "Adoption";
            this.Adoption.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Adoption.ToolTipText = "The % of Diagnostics users who have this installed latest version on their PC";
            // 
            // AdoptionAll
            // 
            this.AdoptionAll.BorderColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle2.Format = "P0";
            this.AdoptionAll.DefaultCellStyle = dataGridViewCellStyle2;
            this.AdoptionAll.FillFromColor = System.Drawing.Color.Gainsboro;
            this.AdoptionAll.FillToColor = System.Drawing.Color.Gainsboro;
            this.AdoptionAll.HeaderText = "Adoption % (All Versions)";
            this.AdoptionAll.MinimumWidth = 60;
            this.AdoptionAll.Name = "AdoptionAll";
            this.AdoptionAll.ToolTipText = "The % of Diagnostics users who have this installed latest product on their PC";
            // 
            // VotePercentBar
            // 
            this.VotePercentBar.BorderColor = System.Drawing.Color.Gainsboro;
            this.VotePercentBar.DataPropertyName = "VotePercent";
            dataGridViewCellStyle3.Format = "p0";
            dataGridViewCellStyle3.NullValue = null;
            this.VotePercentBar.DefaultCellStyle = dataGridViewCellStyle3;
            this.VotePercentBar.FillFromColor = System.Drawing.Color.Gainsboro;
            this.VotePercentBar.FillToColor = System.Drawing.Color.Gainsboro;
            this.VotePercentBar.HeaderText = "Happy %";
            this.VotePercentBar.MinimumWidth = 60;
            this.VotePercentBar.Name = "VotePercentBar";
            this.VotePercentBar.ToolTipText = "The bottom 20% of products are considered unhappy and are red.";
            this.VotePercentBar.Width = 70;
            // 
            // Vote
            // 
            this.Vote.DataPropertyName = "Vote";
            this.Vote.HeaderText = "Vote";
            this.Vote.MinimumWidth = 40;
            this.Vote.Name = "Vote";
            this.Vote.ReadOnly = true;
            this.Vote.ToolTipText = "Click to vote.";
            this.Vote.Visible = false;
            this.Vote.Width = 40;
            // 
            // UpdateURL
            // 
            this.UpdateURL.DataPropertyName = "Update URL";
            this.UpdateURL.HeaderText = "Download URL";
            this.UpdateURL.LinkColor = System.Drawing.Color.Blue;
            this.UpdateURL.Name = "UpdateURL";
            this.UpdateURL.ReadOnly = true;
            this.UpdateURL.Visible = false;
            this.UpdateURL.Width = 245;
            // 
            // Next
            // 
            this.Next.DataPropertyName = "Next";
            this.Next.HeaderText = "Next";
            this.Next.MinimumWidth = 64;
            this.Next.Name = "Next";
            this.Next.ReadOnly = true;
            this.Next.Width = 64;
            // 
            // Location
            // 
            this.Location.DataPropertyName = "Location";
            this.Location.HeaderText = "Location";
            this.Location.MinimumWidth = 200;
            this.Location.Name = "Location";
            this.Location.ReadOnly = true;
            this.Location.Visible = false;
            this.Location.Width = 300;
            // 
            // ProductID
            // 
            this.ProductID.DataPropertyName = "ProductID";
            this.ProductID.HeaderText = "ProductID";
            this.ProductID.Name = "ProductID";
            this.ProductID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ProductID.Visible = false;
            // 
            // Space
            // 
            this.Space.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Space.HeaderText = "";
            this.Space.Name = "Space";
            this.Space.ReadOnly = true;
            // 
            // PageReport
            // 
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.chkShowProblem);
            this.Controls.Add(this.chkShowOtherColumns);
            this.Controls.Add(this.btn_UploadReport);
            this.Controls.Add(this.btn_QuickScan);
            this.Controls.Add(this.scMessage);
            this.Controls.Add(this.reportGrid);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblUnrec);
            this.Controls.Add(this.lblBad);
            this.Controls.Add(this.lblGood);
            this.Name = "PageReport";
            this.Resizable = true;
            this.Load += new System.EventHandler(this.PageReport_Load);
            this.BackClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageReport_BackClicked);
            this.CancelClicked += new System.ComponentModel.CancelEventHandler(this.PageReport_CancelClicked);
            this.NextClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageReport_NextClicked);
            ((System.ComponentModel.ISupportInitialize)(this.reportGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1BindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.reportDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


		#region Constructor

		/// <summary>
		/// Hooks column header clicks here, after the designer wiring, so a click on the Icon
		/// header runs doubleSort and other headers renumber the rows.
		/// </summary>
		public PageReport()
		{
			InitializeComponent();

			this.reportGrid.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(reportGrid_ColumnHeaderMouseClick);
		}

		#endregion

		/// <summary>
		/// Walks rows in their current order and returns the Your Version text of the first row
		/// whose ProductID parses to 5 or less. TryParse leaves 0 when the cell is empty, so a row
		/// without a product id also matches: with rows of ids 120, blank and 3, the blank row
		/// wins. Returns null when no row qualifies.
		/// </summary>
		private string GetWindowsVersion()
		{
			for (int i = 0; i < this.reportGrid.Rows.Count; i++)
			{
				int prodID = 0;
				int.TryParse(this.reportGrid.Rows[i].Cells["ProductID"].Value.ToString(), out prodID);
				if(prodID <= 5)
				{
					return reportGrid.Rows[i].Cells["YourVersion"].Value.ToString();
				}
			}
			return null;
		}

        #region Events

        private void PageReport_Load(object sender, EventArgs e)
        {
			// Held false while the grid is rebuilt and sorted below, so reportGrid_Sorted does not
			// run the problem filter during setup.
			this.isFormLoaded = false;
            scMessage.StatusIconSize = CYVETO.Framework.WindowsUI.StatusControl.StatusIconSizes.Large_32_40_64;
            this.scMessage.StatusIconAlign = CYVETO.Framework.WindowsUI.VerticalAlignment.Center;
            // Starts polling for the adoption and vote data that setRows needs.
            this.TmrGetVotePercent.Enabled = true;
			// ProductsFilter only rewrites LastReport.xml. doubleSort casts reportGrid.DataSource
			// to a DataTable or DataView and reads its first row, so LoadReport must already have
			// bound a non-empty table.
			ProductsFilter();	
			// Runs the usage report upload on its own thread; the page neither waits for it nor
			// sees its outcome. It starts once ProductsFilter has saved LastReport.xml, which it reads.
			new System.Threading.Thread(
                new System.Threading.ThreadStart(CYVETO.Diagnostics.Client.Startup.UploadUsageReport)).Start();
			doubleSort(true);
                              
			// Pins the adoption, happy and vote columns after Latest Version in display order.
			this.reportGrid.Columns["Adoption"].DisplayIndex = 6;
			this.reportGrid.Columns["AdoptionAll"].DisplayIndex = 7;
			this.reportGrid.Columns["VotePercentBar"].DisplayIndex = 8;
			this.reportGrid.Columns["Vote"].DisplayIndex = 9;          

			// upload the report if not yet uploaded and contact ID > 0, otherwise, allow to do it manually
			if (Startup.CYVETOContactID > 0)
			{
				// With a known contact the upload happens automatically in the background, at most
				// once per process because uploadfinish is static; without one the button stays
				// the manual route.
				btn_UploadReport.Visible = false;
				if (!PageReport.uploadfinish)
				{
					this.UploadReport(false);
				}
			}
			else
			{
				btn_UploadReport.Enabled = true;
			}

			// Sends a usage log entry only when Startup.bolSendUsageInfo allows it.
			if (Startup.bolSendUsageInfo)
			{
				SendCYVETOUsageLog();
			}

			this.getOK = true;
			this.isFormLoaded = true;

			// Highlights the first row; SetHighLightLine does nothing on an empty grid.
			SetHighLightLine(0);
		}

		/// <summary>
		/// Selects the row at rowIndex when the grid has rows; with FullRowSelect this highlights
		/// the whole row. rowIndex must be in range whenever rows exist.
		/// </summary>
		private void SetHighLightLine(int rowIndex)
        {
			// only select the row the first time
			if (reportGrid!=null && reportGrid.Rows!=null && reportGrid.Rows.Count>0)
			{
				reportGrid.Rows[rowIndex].Selected = true;
			}
		}

		private void SendCYVETOUsageLog()
		{
			UsageLogDataSet usageLogDataSet = new UsageLogDataSet();
			
			UsageLogDataSet.BraroVanRow appUsageLog = usageLogDataSet.BraroVan.NewBraroVanRow();

			appUsageLog.LogID = 1;
			appUsageLog.UserName = System.Environment.MachineName + "\\" + System.Environment.UserDomainName + "\\" + System.Environment.UserName;
			appUsageLog.Version = System.Windows.Forms.Application.ProductVersion;
			appUsageLog.DateCreated = System.DateTime.Now;
			
			usageLogDataSet.BraroVan.AddBraroVanRow(appUsageLog);

			Logger usageLogger = new Logger(usageLogDataSet.BraroVan);
			usageLogger.LogCompleted += new Logger.LogCompletedEventHandler(usageLogger_LogCompleted);
			usageLogger.LogAsync();
		}

        void usageLogger_LogCompleted(object sender, LogCompletedEventArgs args)
        {
        }

		// Loads the report from the data
		internal void LoadReport(string reportXml)
        {
			// Collapses duplicate product entries in LastReport.xml first; it reads and saves the
			// file, not the reportXml passed in.
			this.ProductsFilter();
			ReportDataSet.DataTable1DataTable dataTable = this.reportDataSet.DataTable1;
			XmlDocument doc = new XmlDocument();
			// A null resolver stops the parser from fetching external DTDs or entities.
			doc.XmlResolver = null;
         
			// Paired with ResumeLayout(true) after the grid is rebound.
			this.reportGrid.SuspendLayout();
         
			// Cleared before parsing so a reload replaces rows instead of appending to them.
			dataTable.Clear();
        

			// Empty input leaves the table empty and returns before the counts, labels, status or
			// upload button are touched.
			if (reportXml.Length == 0)
			{
				this.reportGrid.ResumeLayout(true);
				return; // no versions specified for the plugin framework
			}
			
			// Malformed XML throws here, after the table has already been cleared.
			doc.LoadXml(reportXml);
			int installed = 0;
			int installedGood = 0;
			int installedBad = 0;
			int installedUnrecognized = 0;
			LatestSoftwareCount = 0;
			LatestNeedUpgradeSoftwareCount = 0;
         
			// Clear the alUpgrade list - ready to be populated
			Startup.alUpgrade.Clear();
         
			// Each child of the last top-level node is one section: Executables adds a row per
			// Program, MDAC and OS add one row each, and any other name is ignored.
			foreach (XmlNode node in doc.LastChild.ChildNodes)
			{
				switch (node.Name)
				{
					case "Executables":                     
						foreach (XmlNode software in node.ChildNodes)
						{
							// Counts every child of Executables, including nodes that are not
							// Program elements.
							installed++;
							if (software.Name == PageReport.XML_NODE_PROGRAM)
							{
								// friendlyName, localVersion, productID, latestVersion, update and
								// path are indexed directly and must be present; alert and
								// unrecognized are optional.
								string appname = software.Attributes[PageReport.XML_ATTRIBUTE_NAME].InnerText;
								string appversion = software.Attributes[PageReport.XML_ATTRIBUTE_LOCAL].InnerText;
								string productID = software.Attributes[PageReport.XML_ATTRIBUTE_PRODUCT_ID].InnerText;
								int appversionIndex;
								// Keeps only the text before the first space, so "4.2.1 beta"
								// becomes "4.2.1". A version that starts with a space is left
								// whole, because the index is 0.
								appversionIndex = appversion.IndexOf(" ");
								if (appversionIndex > 0)
								{
									appversion = appversion.Remove(appversionIndex);
								}

								string latest = software.Attributes[PageReport.XML_ATTRIBUTE_LATEST].InnerText;                   
								string appUpgrade = software.Attributes[PageReport.XML_ATTRIBUTE_UPDATE].InnerText;
								// The unrecognized attribute counts by its presence alone,
								// whatever its value.
								bool blnUnrec = software.Attributes[PageReport.XML_ATTRIBUTE_UNRECOGNIZED] != null;
								bool islatest = software.Attributes[PageReport.XML_ATTRIBUTE_LATEST].InnerText == "Yes";
								string localFile = software.Attributes[PageReport.XML_ATTRIBUTE_PATH].InnerText;
								string alertValue = "0";
								if(software.Attributes[PageReport.XML_ATTRIBUTE_ALERT] != null)
								{
									alertValue = software.Attributes[PageReport.XML_ATTRIBUTE_ALERT].InnerText;
								}                 

								// A blank friendly name falls back to the file name without
								// extension, so file "tool.exe" shows as "tool".
								if (appname.Trim().Length == 0)
								{
									appname = Path.GetFileNameWithoutExtension(software.Attributes[PageReport.XML_ATTRIBUTE_FILE].InnerText);
								}
	                  
								// Icon codes are 2 for a current version, 1 for an out-of-date
								// recognized one and 3 for unrecognized. The unrecognized check
								// runs last and wins, so an entry with latestVersion "Yes" and an
								// unrecognized attribute counts as both good and unrecognized and
								// shows the unrecognized icon.
								int imageIndex = 0;
								if (islatest)
								{
									installedGood++;
									imageIndex = System.Convert.ToInt32(PageReport.ImageIndex.ImageGood);

								}
								else if (!(islatest) && !blnUnrec)
								{
									installedBad++;
									imageIndex = System.Convert.ToInt32(PageReport.ImageIndex.ImageBad);
								}
	                                          
								if (blnUnrec)
								{
									installedUnrecognized++;
									imageIndex = System.Convert.ToInt32(PageReport.ImageIndex.ImageUnrec);
								}
	               
								if (alertValue.Equals("1"))
								{
									System.Convert.ToInt32(PageReport.WarningImageIndex.ImageWarning);
								}
								else if (alertValue.Equals("2"))
								{
									System.Convert.ToInt32(PageReport.WarningImageIndex.ImageAboutRed);
								}
								else if (alertValue.Equals("3"))
								{
									System.Convert.ToInt32(PageReport.WarningImageIndex.ImageAboutGreen);
								}
								else
								{
									System.Convert.ToInt32(PageReport.WarningImageIndex.ImageOk);
								}

								#region using dataset & dataview

								// Row numbers start as 0 and are replaced in display order by
								// setRows.
								int rownumber = 0;
								ReportDataSet.DataTable1Row dr = dataTable.NewDataTable1Row();
							
								// Codes are stored as strings; reportGrid_CellFormatting turns
								// them into images when painting, and doubleSort sorts on the
								// text.
								dr.Icon = imageIndex.ToString();
							
								// Raw alert code "0" to "3", mapped to an image in
								// reportGrid_CellFormatting and read by the hover and click
								// handlers.
								dr.Alert = alertValue; 
							
								dr.Row_Number = rownumber.ToString();
							
								dr.Software = appname;
								dr.Your_Version = appversion;
								dr.Latest_Version = latest;
								dr.ProductID = productID;
								dr.Update_URL = appUpgrade;
								dr.Location = localFile;

								// Next code "3" shows the blank image and turns off the upgrade
								// click and hover link. Code "1" shows the go button, which
								// RowEnter and RowLeave switch between "1" and "2".
								if (latest == "Yes" || latest=="Unrecognized")
								{
									dr.Next = "3";	
	                  
									LatestSoftwareCount++;
								}
								else
								{
									dr.Next = "1";	
								}

								// If a newer product exists, add to arraylist of upgradable files
								if (latest == "Yes" && alertValue.Equals("1") && software.Attributes[PageReport.XML_ATTRIBUTE_LATEST_ID] != null)
								{
									// Applies only to current versions with alert "1" and a
									// latestProductID. The entry is keyed by the old product id,
									// which the hover and click handlers use to swap in the newer
									// product's id and version. The row gets the go button even
									// though it counts as current.
									ProfilerFileToBeUpgraded upgradableFile = new ProfilerFileToBeUpgraded();
									upgradableFile.OldProductID = productID;
									upgradableFile.ProductID = software.Attributes[PageReport.XML_ATTRIBUTE_LATEST_ID].InnerText;
									upgradableFile.UpdateURL = software.Attributes[PageReport.XML_ATTRIBUTE_LATEST_UPDATE].InnerText;
									upgradableFile.ProductName = software.Attributes[PageReport.XML_ATTRIBUTE_LATEST_NAME].InnerText;
									upgradableFile.ProductVersion = software.Attributes[PageReport.XML_ATTRIBUTE_LATEST_VERSION].InnerText;
									Startup.alUpgrade.Add(upgradableFile);
									LatestNeedUpgradeSoftwareCount++;
									dr.Next = "1";
									dr.Update_URL = software.Attributes[PageReport.XML_ATTRIBUTE_LATEST_UPDATE].InnerText + "\n You are the new guy?";
								}
								// A current kernel32.dll row is placed first because doubleSort
								// looks for it at index 0 with Icon "2".
								if (islatest && localFile.EndsWith("\\windows\\system32\\kernel32.dll", StringComparison.OrdinalIgnoreCase))
								{
									dataTable.Rows.InsertAt(dr,0);
								}
								else
								{
									dataTable.AddDataTable1Row(dr);
								}



								#endregion
							}
						}
	               
						break;
                  
					// A version starting with "2.8" counts as good and anything else as bad; the
					// Latest Version cell then reads "Yes" or "2.8" respectively.
					case "MDAC":
						installed++;
						int intM_imageIndex = 0;
						string strM_issueText = "";                  
	                  
						if (node.InnerText.StartsWith("2.8"))
						{
							installedGood++;
							intM_imageIndex = System.Convert.ToInt32(PageReport.ImageIndex.ImageGood);
							strM_issueText = "  ";
						}
						else
						{
							installedBad++;                     
							strM_issueText = " ";
							intM_imageIndex = System.Convert.ToInt32(PageReport.ImageIndex.ImageBad);
						}

						ListViewItem liMdac = new ListViewItem(strM_issueText, intM_imageIndex);                  
						int intMdac_imageIndex = System.Convert.ToInt32(PageReport.WarningImageIndex.ImageOk); 
						int rownumber_MDAC = 0;
						string latestinfo = "";
					
						liMdac.SubItems.Add(rownumber_MDAC.ToString());
						liMdac.SubItems.Add("Microsoft Data Access Components (MDAC)");
						liMdac.SubItems.Add( node.InnerText );
						if (!node.InnerText.StartsWith("2.8"))
						{							
							liMdac.SubItems.Add("2.8");
							latestinfo = "2.8";
						}
						else
						{
							liMdac.SubItems.Add("Yes");
							latestinfo = "Yes";
						}
						liMdac.SubItems.Add("http://msdn.microsoft.com/data/mdac/downloads/default.aspx");
                     
						ReportDataSet.DataTable1Row dr_mdac = dataTable.NewDataTable1Row();
					
						dr_mdac.Icon = intM_imageIndex.ToString();
						// Alert is the ok code "0" and ProductID is left unset, so upgrade links
						// for this row fall back to its Update URL.
						dr_mdac.Alert = intMdac_imageIndex.ToString();
						dr_mdac.Row_Number = rownumber_MDAC.ToString();
					
						dr_mdac.Software = "Microsoft Data Access Components (MDAC)";
						dr_mdac.Your_Version = node.InnerText;
						dr_mdac.Latest_Version = latestinfo;
						dr_mdac.Update_URL = "http://msdn.microsoft.com/data/mdac/downloads/default.aspx";

						dr_mdac.Location = "";

						// latestinfo is "Yes" only in the good case, so only a good MDAC row
						// counts toward LatestSoftwareCount and gets the blank Next image.
						if (latestinfo == "Yes" || latestinfo=="Unrecognized")
						{
							LatestSoftwareCount++;		
							dr_mdac.Next = "3";
						}
						else
						{
							dr_mdac.Next = "1";
						}                  
						dataTable.AddDataTable1Row(dr_mdac);
						break;
                  
					case "OS":
						installed++;						
						// For Operating System sub items...
						string osName = node.InnerText;
						string currentOsVersion = System.Environment.OSVersion.Version.ToString();
						int rownumber_os = 0;                  
						ReportDataSet.DataTable1Row dr_os = dataTable.NewDataTable1Row();
						dr_os.Alert = "0";
						dr_os.Row_Number = rownumber_os.ToString();
						dr_os.Software = osName;
						dr_os.Your_Version = node.InnerText;
						dr_os.Latest_Version = currentOsVersion;
						dr_os.Update_URL = "http://update.microsoft.com/microsoftupdate/";
						if (currentOsVersion == "Yes" || currentOsVersion=="Unrecognized")
						{
							LatestSoftwareCount++;						
						}
						dr_os.Location = "";
						dataTable.AddDataTable1Row(dr_os);
						break;
				}
			}

            // finished populating report
		
			reportGrid.DataSource = dataTable;
				// we do this now as reportGrid.Columns[x].Visible wont work until the datasource is set
				if (this.reportGrid.Rows.Count ==LatestSoftwareCount && this.LatestNeedUpgradeSoftwareCount==0)
				{
					// Hides Next only when every row counts as current and no product upgrades
					// exist. For example, 10 rows with LatestSoftwareCount 10 but one upgrade keep
					// the column. The hidden column's width is added to Your Software.
					this.reportGrid.Columns["Next"].Visible = false;
					this.reportGrid.Columns["YourSoftware"].Width+=this.reportGrid.Columns["Next"].Width;
				}
              
				lblGood.Text = string.Format("      {0} Good", installedGood.ToString());
				this.ugood = installedGood;
				// Must follow the rebind above, because GetWindowsVersion reads grid rows, not the
				// table.
				this.windowsversion = GetWindowsVersion();
				if(this.windowsversion==null)
				{
					this.windowsversion = string.Empty;
				}
				// Success status only when nothing is bad. Otherwise the message depends on how
				// windowsversion starts: "6", then "5.2" or "5.0", then "5.1" or "4", with a
				// default. An empty windowsversion matches none of these and gets the default.
				if (installedBad==0)
				{	
					this.scMessage.State = StatusControlStates.Success;	
					this.scMessage.StatusMessage="WOW all green ticks! Your system is fresh - no action required";
				}
				else
				{
					this.scMessage.State = StatusControlStates.Error;
					if(windowsversion.IndexOf("6")==0)
					{
						scMessage.StatusMessage = "Your system needs freshening up - action all the red crosses by clicking on the 'Upgrade' link";
					}
					else if(windowsversion.IndexOf("5.2")==0 || windowsversion.IndexOf("5.0")==0)
					{
						scMessage.StatusMessage = "Your system needs freshening up - action all the red crosses by clicking on the 'Upgrade' link. Upgrade to Windows Server 2008 along with a green tick.";
					}
					else if(windowsversion.IndexOf("5.1")==0 || windowsversion.IndexOf("4")==0)
					{
						scMessage.StatusMessage = "Your system needs freshening up - action all the red crosses by clicking on the 'Upgrade' link. Upgrade to Vista along with a green tick.";
					}
					else
					{
						scMessage.StatusMessage = "Your system needs freshening up - action all the red crosses by clicking on the 'Upgrade' link";
					}
				}

				lblBad.Text = string.Format("      {0} Bad", installedBad.ToString());
				this.ubad = installedBad;

				// The explanatory tooltip is shown only when there are unrecognized entries; the
				// link stays enabled either way.
				if (installedUnrecognized>0)
				{
					linkLabel1.Enabled = true;
					this.myToolTip.SetToolTip(linkLabel1,"These have been submitted for investigation.");
				}
				else
				{
					linkLabel1.Enabled = true;	
					this.myToolTip.SetToolTip(linkLabel1, string.Empty);
				}             
	              
				linkLabel1.Text = string.Format("      {0} Unrecognized (submitted)", installedUnrecognized.ToString());
				this.uunrec = installedUnrecognized;
								
				this.reportGrid.ResumeLayout(true);
				this.reportGrid.Refresh();
				
				// The manual upload button stays enabled until an upload has been recorded for
				// this process.
				if (!PageReport.uploadfinish)
				{
					this.btn_UploadReport.Enabled = true;
				}
				else
				{
					this.btn_UploadReport.Enabled = false;
				}
		}

		/// <summary>
		/// Copy is enabled only while at least one cell is selected.
		/// </summary>
		private void reportGridContextMenu_Popup(object sender, EventArgs e)
		{
			copyMenuItem.Enabled = reportGrid.SelectedCells.Count != 0;
		}

		/// <summary>
		/// Builds a tab-separated text block for each selected row and puts it on the clipboard.
		/// Rows are walked from the last SelectedRows index down to 0 and numbered upward, so with
		/// two rows SelectedRows[1] becomes "Row 1" and SelectedRows[0] becomes "Row 2".
		/// </summary>
		private void copyMenuItem_Click(object sender, EventArgs e)
		{
			Clipboard.Clear();
			string data = "";
			for(int i = this.reportGrid.SelectedRows.Count; i>0; i--)
			{
				data = data + "Row " +(this.reportGrid.SelectedRows.Count-i+1).ToString()+":";
				data +=Environment.NewLine;
				data += "Software:\t";
				data += reportGrid.SelectedRows[i-1].Cells["YourSoftware"].Value.ToString();
				data +=Environment.NewLine;
				data += "Your Version:\t";
				data += reportGrid.SelectedRows[i-1].Cells["YourVersion"].Value.ToString();
				data +=Environment.NewLine;
				data += "Latest Version:\t";
				data += reportGrid.SelectedRows[i-1].Cells["LatestVersion"].Value.ToString();
				data +=Environment.NewLine;				
				// The Update URL line uses the same link as the Next column:
				// Configuration.UpgradeUrl with {0} as the product id and {1} as the version from
				// ReturnVersion. It is replaced by the row's own Update URL when the row has no
				// product id and that URL is non-empty.
				string upgradeurl = Configuration.UpgradeUrl;
				Console.WriteLine("\n**** " + upgradeurl);
				// Index 4 is YourVersion; the raw cell value is normalized by ReturnVersion before
				// formatting.
				string yourversion = System.Convert.ToString(reportGrid.SelectedRows[i-1].Cells[PageReport.COL_YOUR_VERSION_INDEX].Value);
				string prodID = System.Convert.ToString(reportGrid.SelectedRows[i-1].Cells[PageReport.COL_PRODUCT_ID].Value);

				yourversion = this.ReturnVersion(yourversion,prodID);
				upgradeurl = string.Format(upgradeurl,prodID,yourversion);

				if(prodID==string.Empty)
				{
					string value= reportGrid.SelectedRows[i-1].Cells[PageReport.COL_UPDATE_URL].Value.ToString();
					if(value != string.Empty)
					{
						upgradeurl = value;
					}
				}
				
				data +="Update URL:\t";
				data += upgradeurl;
				data +=Environment.NewLine;
				data +="Location:\t";
				data += reportGrid.SelectedRows[i-1].Cells["Location"].Value.ToString();
				data +=Environment.NewLine;
				// A blank line separates rows only when more than one is copied.
				if(this.reportGrid.SelectedRows.Count>1)
				{data += Environment.NewLine;}
			}
			try
			{
				// The true argument keeps the text on the clipboard after the application exits;
				// errors such as another process holding the clipboard are swallowed.
				Clipboard.SetDataObject(data,true);
			}
			catch
			{
				//do nothing as it is not important
			}
		}

		/// <summary>
		/// Restarts the tooltip delay when the pointer reaches a different item: the tooltip is
		/// hidden, tipTimer_Tick is attached again and the timer is enabled. A null item stops
		/// both, and the item is remembered for tipTimer_Tick.
		/// </summary>
		private void reportGrid_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
		{	
			ListViewItem item = (ListViewItem)reportGrid.Rows[e.RowIndex].DataBoundItem;
			if(item == null)
			{
				myToolTip.Active = false;
				tipTimer.Enabled = false;
			}
         else if (item != this._lastItem)
         {
            myToolTip.Active = false;
            tipTimer.Tick += new EventHandler(tipTimer_Tick);
            tipTimer.Enabled = true;
         }
         this._lastItem = item;
		}

		/// <summary>
		/// Fires once per delay and picks a message by the last item's image index, treating -1 as
		/// 0. It fills {0} and {1} with subitems 2 and 3, so index 1 gives the Bad message with the
		/// software name. It then stops the timer and detaches one subscription of itself.
		/// </summary>
		void tipTimer_Tick(object sender, EventArgs e)
		{			
			myToolTip.Active = true;
			string[] tooltipmsgs = { "System Info - You are running {0} - {1}", 
									"Bad - {0} is not up-to-date. Click the link provided to download the latest version." ,
									"Good - {0} is up-to-date.",
									"Unrecognized Version - This has been submitted for investigation."};

			int tipIndex = _lastItem.ImageIndex;
			if(tipIndex == -1)
			{
				tipIndex = 0;
			}
			this.myToolTip.SetToolTip(this.reportGrid, string.Format(tooltipmsgs[tipIndex],_lastItem.SubItems[2].Text,_lastItem.SubItems[3].Text));

			tipTimer.Enabled = false;
			tipTimer.Tick -= tipTimer_Tick;
		}

		/// <summary>
		/// Column 0 toggles the custom icon sort. Every header except column 1, the row number,
		/// triggers setRows so numbers and figures follow the new order.
		/// </summary>
		private void reportGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if(e.ColumnIndex==0)
			{
				this.doubleSort(false);
			}
			if(e.ColumnIndex!=PageReport.COL_ROW_NUMBER_INDEX)
			{
				setRows();
			}
		}

		/// <summary>
		/// Rebinds the grid to a sorted copy of its table: bad, good, then unrecognized by the
		/// string Icon code, then by Software, or with the icon groups reversed. init true always
		/// sorts ascending; otherwise the Icon header glyph decides, so each click flips direction.
		/// A current kernel32.dll row at index 0 is sorted separately and placed at the head of the
		/// good group. Requires a bound table with at least one row.
		/// </summary>
		public void doubleSort(bool init)
		{
			bool descending;
			if(init)
			{
				descending = false;
			}
			else
			{
				descending = false;
				// An ascending glyph means the last sort was ascending, so this one runs
				// descending.
				if (this.reportGrid.Columns[0].HeaderCell.SortGlyphDirection == SortOrder.Ascending)
				{
					descending = true;
				}
			}
			DataRow[] sortedRows = null;
			System.Data.DataTable dtable = null;
			// After a kernel32 sort the grid holds a DataView, otherwise a DataTable; both lead
			// back to the table to sort.
			if (this.reportGrid.DataSource is System.Data.DataView)
			{
                System.Data.DataView dv = this.reportGrid.DataSource as System.Data.DataView;
				dtable = dv.Table;
			}
			else
			{
                dtable = (System.Data.DataTable)this.reportGrid.DataSource;
			}

			string strFilter="";
			bool kernel32Issue = false;
			// Added once; it carries the explicit order used when the kernel32 row is placed.
			if(!dtable.Columns.Contains("RuntimeSortForOS"))
			{
				dtable.Columns.Add(new DataColumn("RuntimeSortForOS",typeof(System.Int32)));
			}

			// The kernel32 row is left out of the Select by its product id and then reinserted
			// below.
			if(dtable.Rows[0]["Location"].ToString().EndsWith("\\windows\\system32\\kernel32.dll", StringComparison.OrdinalIgnoreCase)
				&& dtable.Rows[0]["Icon"].ToString().Equals("2"))	// this line is valid - Icon _is_ a string!		
				{
				   kernel32Issue = true;
				   strFilter = "ProductID <> " +dtable.Rows[0]["ProductID"].ToString();
				}

				if(!descending)
				{
					// Icon is text, so "1" sorts before "2" before "3"; ties sort by Software.
					sortedRows = dtable.Select(strFilter,"Icon asc,Software asc");
				}
				else
				{
					sortedRows = dtable.Select(strFilter,"Icon desc,Software asc");
				}
				System.Data.DataTable dt;
				// Clone copies only the schema, and ImportRow then copies each sorted row. Every
				// row starts with key 5000, and rows given a position below sort ahead of those
				// left at that key.
				dt = dtable.Clone();
				for (int i = 0; i < sortedRows.Length; i++)
				{
					dt.ImportRow(sortedRows[i]);	
					dt.Rows[i]["RuntimeSortForOS"] = 5000;
				}
			if(kernel32Issue)
			{
				// Finds the first bad row followed by a good one. Rows up to it get their own
				// index as key, the kernel32 row gets the next key, and later rows keep 5000. With
				// icons 1,1,2,2 the keys become 0,1,5000,5000 and the kernel32 row gets 2, so it
				// heads the good group.
				for(int i = 0; i < dt.Rows.Count -1;i++)
				{
					if(dt.Rows[i]["Icon"].ToString().Equals("1") && dt.Rows[i+1]["Icon"].ToString().Equals("2"))
					{
						dt.ImportRow(dtable.Rows[0]);		// find the OS row
						int endindex = dt.Rows.Count-1;		// we have one more row
					
						dt.Rows[endindex]["RuntimeSortForOS"] = i+1;		// the OS row should be AFTER the the current + 1
						dt.Rows[i]["RuntimeSortForOS"] = i;					// the current row should be the next
						break;
					}
					else
					{
						dt.Rows[i]["RuntimeSortForOS"] = i;
					}
				}
				// With no bad row directly before a good one, the OS row heads the list.
				if(dt.Rows.Count == sortedRows.Length)
				{
					dt.ImportRow(dtable.Rows[0]);
					dt.Rows[dt.Rows.Count-1]["RuntimeSortForOS"] = -1;
				}
				// The DataView applies the key order; the table's own row order is unchanged.
				System.Data.DataView dv = dt.DefaultView;
				dv.Sort="RuntimeSortForOS ASC";

				this.reportGrid.DataSource = dv;
			}
			else
			{
				this.reportGrid.DataSource = dt;
			}
            // The glyph records the direction for the next toggle.
            if (descending)
            {
                this.reportGrid.Columns[0].HeaderCell.SortGlyphDirection = SortOrder.Descending;
            }
            else
            {
                this.reportGrid.Columns[0].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
				
		}

		/// <summary>
		/// Numbers rows from 1 in their displayed order and sets every Vote cell to "Vote",
		/// replacing any "Voted" marks.
		/// </summary>
		public void setRowNumbers()
		{
			int i = 1 ;
			foreach(DataGridViewRow row in reportGrid.Rows)
			{ 
				row.Cells[PageReport.COL_ROW_NUMBER_INDEX].Value = i;
				row.Cells["Vote"].Value = "Vote";
				i++;
			}
		}
		#region Wizard
		/// <summary>
		/// Goes back to the scan page after a fresh scan, or to the opening page when the last
		/// report was viewed; with neither option checked the default target stands.
		/// </summary>
		private void PageReport_BackClicked(object sender, WizardButtonClickedEventArgs e)
        {
			if (Startup.pageOpen.freshScan.Checked)
			{
				e.TargetPage = Startup.pageScan;
			}
			else if (Startup.pageOpen.viewLastReport.Checked)
			{
				e.TargetPage = Startup.pageOpen;
			}

            // BackTo is logically flawed in this case, throws an exception so don't use it for this
        }

		/// <summary>
		/// Cancelling the page cancels the whole wizard through Startup.Cancel.
		/// </summary>
		private void PageReport_CancelClicked(object sender, CancelEventArgs e)
		{
			Startup.Cancel();
		}

		/// <summary>
		/// Prefills the sender field from Context.emailFrom only when it is empty, so text the user
		/// typed earlier is kept, then moves to the submit page.
		/// </summary>
		private void PageReport_NextClicked(object sender, WizardButtonClickedEventArgs e)
		{
            if (Startup.pageSubmitPage.sendCYVETOFrom.Text == "")
            {
                Startup.pageSubmitPage.sendCYVETOFrom.Text = Context.emailFrom;
            }
            e.TargetPage = Startup.pageSubmitPage;
        }
		#endregion
        #endregion

		/// <summary>
		/// Header clicks (row -1) and rows whose Next code is "3" are ignored. The Download URL
		/// column opens its own value. The Next column builds the upgrade link as the copy command
		/// does, but first swaps in the newer product's id and version when Alert is "1" and
		/// Startup.alUpgrade holds an entry for the old id with a non-empty new id.
		/// </summary>
		private void reportGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if(e.RowIndex>-1)
			{
				if(reportGrid.Rows[e.RowIndex].Cells["Next"].Value.ToString()!="3")
				{

					if (this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].OwningColumn.HeaderText == PageReport.COL_UPDATE_URL_CAPTION)
					{
						this.OpenWebLink(this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
					}
					else if (this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].OwningColumn.HeaderText == PageReport.COL_NEXT_CAPTION)
					{
						string upgradeurl = Configuration.UpgradeUrl;
						DataGridViewCell DGVCAlert= this.reportGrid.Rows[e.RowIndex].Cells[PageReport.COL_ALERT];
						DataGridViewCell DGVCNext= this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
						string yourversion = System.Convert.ToString(reportGrid.Rows[e.RowIndex].Cells[PageReport.COL_YOUR_VERSION_INDEX].Value);
						string prodID = System.Convert.ToString(reportGrid.Rows[e.RowIndex].Cells[PageReport.COL_PRODUCT_ID].Value);
						if (DGVCAlert.Value.ToString().Equals("1"))
						{

							ProfilerFileToBeUpgraded fileToBeUpgraded = new ProfilerFileToBeUpgraded();
							foreach (object objFileToBeUpgraded in Startup.alUpgrade)
							{
								fileToBeUpgraded = (ProfilerFileToBeUpgraded) objFileToBeUpgraded;
								if (fileToBeUpgraded.OldProductID == prodID && fileToBeUpgraded.ProductID != string.Empty)
								{
									prodID = fileToBeUpgraded.ProductID;
									yourversion = fileToBeUpgraded.ProductVersion;
									break;
								}
							}
						}
						// {0} receives the product id and {1} the version normalized by
						// ReturnVersion; a row with no product id falls back to its own non-empty
						// Update URL.
						yourversion = this.ReturnVersion(yourversion,prodID);
						upgradeurl = string.Format(upgradeurl,prodID,yourversion);

						if(prodID==string.Empty)
						{
							string value= reportGrid.Rows[e.RowIndex].Cells[PageReport.COL_UPDATE_URL].Value.ToString();
							if(value != string.Empty)
							{
								upgradeurl = value;
							}
						}
						this.OpenWebLink(upgradeurl);
					}
				}
			}
		}

		/// <summary>
		/// Launches the link with the default handler only when it parses as an absolute http or
		/// https URI. Anything else, such as a relative path or a file URI, is ignored without a
		/// message.
		/// </summary>
		private void OpenWebLink(string url)
		{
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
			{
				System.Diagnostics.Process.Start(uri.AbsoluteUri);
			}
		}
        /// <summary>
        /// Builds a new Profiler on every call from Versions.FileName and the product versions file
        /// in the same folder, then lets it normalize the version for the product. setRows and
        /// ProductsFilter call it once per row.
        /// </summary>
        public string ReturnVersion(string version,string prodID)
        {
            string productFilePath = Versions.FileName;
            string versionFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Versions.FileName),"CYVETOProductVersions.xml");
            Profiler p = new Profiler(productFilePath,versionFilePath);
            return p.ReturnVersion(version,prodID);
        }

		/// <summary>
		/// Turns the string codes stored in the table into images at paint time, leaving the
		/// underlying values as text for sorting and comparisons. Icon "2" and "1" give good and
		/// bad, and any other string gives unrecognized. Alert "1" to "3" give their images and
		/// anything else gives the ok image. Next "1" to "3" map to the go, shaded go and blank
		/// images. Non-string values, such as an unset cell, are left alone.
		/// </summary>
		private void reportGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
            if(e.ColumnIndex == this.Icon.Index)
            {
                if(e.Value is string)
                {
                    if(e.Value.ToString()=="2")
                    {
                        e.Value = this.imgListTickOrCross.Images[(int)PageReport.ImageIndex.ImageGood];
                    }
                    else if(e.Value.ToString()=="1")
                    {
                        e.Value = this.imgListTickOrCross.Images[(int)PageReport.ImageIndex.ImageBad];
                    }
                    else
                    {
                        e.Value = this.imgListTickOrCross.Images[(int)PageReport.ImageIndex.ImageUnrec];
                    }
                }
                else
                {
                    return;
                }
                
            }
            if(e.ColumnIndex == this.Alert.Index)
            {
                if(e.Value is string)
                {
                    if(e.Value.ToString()=="1")
                    {
                        e.Value = this.imageListWarning.Images[(int)PageReport.WarningImageIndex.ImageWarning];
                    }
                    else if(e.Value.ToString()=="2")
                    {
                        e.Value = this.imageListWarning.Images[(int)PageReport.WarningImageIndex.ImageAboutRed];
                    }
                    else if(e.Value.ToString()=="3")
                    {
                        e.Value = this.imageListWarning.Images[(int)PageReport.WarningImageIndex.ImageAboutGreen];
                    }
                    else
                    {
                        e.Value = this.imageListWarning.Images[(int)PageReport.WarningImageIndex.ImageOk];
                    }
                }
                else
                {
                    return;
                }
            }
            if(e.ColumnIndex == this.Next.Index)
            {
                if(e.Value is string)
                {
                    if(e.Value.ToString()=="1")
                    {
                        e.Value = this.imgListGoButton.Images[(int)PageReport.GoImageIndex.ImageGo];
                    }
                    else if(e.Value.ToString()=="2")
                    {
                        e.Value = this.imgListGoButton.Images[(int)PageReport.GoImageIndex.ImageShadedGo];
                    }
                    else if(e.Value.ToString()=="3")
                    {
                        e.Value = this.imgListGoButton.Images[(int)PageReport.GoImageIndex.ImageNull];
                    }
                }
            }
		}

        /// <summary>
        /// Double-clicking a Location cell opens the folder of that file: "C:\Apps\Tool\tool.exe"
        /// is cut at the last backslash to "C:\Apps\Tool", and any trailing backslash left over is
        /// removed. Nothing happens when the folder no longer exists.
        /// </summary>
        private void reportGrid_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                if (this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].OwningColumn.HeaderText == PageReport.COL_LOCATION_COLUMN_HEADING)
                {
                    string foldername = this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                    foldername = foldername.Substring(0, foldername.LastIndexOf(@"\"));
                    //remove this if it ends there
                    if (foldername.EndsWith(@"\"))
                    {
                        foldername = foldername.Remove(foldername.LastIndexOf(@"\"));
                    }
                    if (Directory.Exists(foldername))
                    {
                        //all is good - you can explore the folder
                        try
                        {
                            System.Diagnostics.Process.Start(foldername);
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                            // A failure to launch the folder is swallowed, except that it is
                            // rethrown when the user's domain name equals a fixed value.
                            if (Environment.UserDomainName == "CYVETO2000")
                            {
                                throw;
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Sets tooltips as the pointer enters a cell, since the text depends on the row. Location
		/// gets a double-click hint. Alert "1" looks up the Startup.alUpgrade entry for the row's
		/// product id and names the newer product when it has a name, while "2" and "3" both get
		/// the multiple-versions text. Next cells other than "3" get a hand cursor and a tooltip
		/// showing the upgrade link CellContentClick would open.
		/// </summary>
		private void reportGrid_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
			if (e.RowIndex > -1)
			{
				if( this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].OwningColumn.Name == PageReport.COL_LOCATION)
				{			
						DataGridViewCell cell =this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
				
							cell.ToolTipText = "Double click to open the folder";
				}
				else if (this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].OwningColumn.Name == PageReport.COL_ALERT)
				{
                    
					DataGridViewCell cell = this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
					if (cell.Value.ToString().Equals("1"))
					{		
						string prodID = System.Convert.ToString(reportGrid.Rows[e.RowIndex].Cells["ProductID"].Value);
						ProfilerFileToBeUpgraded fileToBeUpgraded = new ProfilerFileToBeUpgraded();
						foreach(object objFileToBeUpgraded in Startup.alUpgrade)
						{
							fileToBeUpgraded = (ProfilerFileToBeUpgraded)objFileToBeUpgraded;
							if(fileToBeUpgraded.OldProductID== prodID)
							{
								break;
							}
							fileToBeUpgraded = new ProfilerFileToBeUpgraded();
						}
						string upgradeddetails;
						if (fileToBeUpgraded.ProductName.Trim() != string.Empty )
						{
							upgradeddetails = string.Format(	"A new product "+ "'"+ fileToBeUpgraded.ProductName +"'"+ " is now available for this software !" + "{0}" + " Click the 'Upgrade' link to get more details...", Environment.NewLine);}
						else
						{	
								upgradeddetails = string.Format(	"A new product is now available for this software !"+"{0}"+" Click the 'Upgrade' link to get more details...", Environment.NewLine);
						}
						
						cell.ToolTipText = upgradeddetails;
					}
					if (cell.Value.ToString().Equals("2"))
					{
						cell.ToolTipText = "You have multiple versions of this software installed on your computer.";
					}
					if (cell.Value.ToString().Equals("3"))
					{
						cell.ToolTipText = "You have multiple versions of this software installed on your computer.";
					}
				}
				else if(this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].OwningColumn.HeaderText == PageReport.COL_NEXT_CAPTION )
				{
					if(reportGrid.Rows[e.RowIndex].Cells["Next"].Value.ToString()!="3")
                    {
                        
                        this.reportGrid.Cursor = Cursors.Hand;
						DataGridViewCell DGVCAlert= this.reportGrid.Rows[e.RowIndex].Cells[PageReport.COL_ALERT];
						DataGridViewCell DGVCNext= this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
						string upgradeurl = Configuration.UpgradeUrl;
						string yourversion = System.Convert.ToString(reportGrid.Rows[e.RowIndex].Cells[PageReport.COL_YOUR_VERSION_INDEX].Value);
						string prodID = System.Convert.ToString(reportGrid.Rows[e.RowIndex].Cells[PageReport.COL_PRODUCT_ID].Value);
						if (DGVCAlert.Value.ToString().Equals("1"))
						{
							ProfilerFileToBeUpgraded fileToBeUpgraded = new ProfilerFileToBeUpgraded();
							foreach(object objFileToBeUpgraded in Startup.alUpgrade)
							{
								fileToBeUpgraded = (ProfilerFileToBeUpgraded)objFileToBeUpgraded;
								if(fileToBeUpgraded.OldProductID== prodID && fileToBeUpgraded.ProductID != string.Empty)
								{                        
									prodID = fileToBeUpgraded.ProductID;
									yourversion = fileToBeUpgraded.ProductVersion;
									break;
								}
							}
						}
						
						yourversion = this.ReturnVersion(yourversion,prodID);
						upgradeurl = string.Format(upgradeurl,prodID,yourversion);
						string tooltip = "\nYou should not have to manually use Google to find these updates… \nClick \"Upgrade\" and follow the links on Diagnostics web pages";
						
						if(prodID==string.Empty)
						{
							string value= reportGrid.Rows[e.RowIndex].Cells[PageReport.COL_UPDATE_URL].Value.ToString();
							if(value != string.Empty)
							{
								upgradeurl = value;
							}
						}
						DGVCNext.ToolTipText = upgradeurl + tooltip;			
					}
				}
			}
		}

		/// <summary>
		/// Restores the default cursor after the hand cursor set by hovering the Next column.
		/// </summary>
		private void reportGrid_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
		{
			reportGrid.Cursor = System.Windows.Forms.Cursors.Default; 
		}

		/// <summary>
		/// On a right click, moves the current cell to the clicked cell when only one row is
		/// selected or the clicked row is outside the selection. A multi-row selection therefore
		/// survives a right click inside it, and the menu is then shown at the pointer.
		/// </summary>
		private void reportGrid_MouseUp(object sender, MouseEventArgs e)
        {
			Control senderControl = sender as Control;
			DataGridView.HitTestInfo test = this.reportGrid.HitTest(e.X,e.Y);
			if (e.Button == MouseButtons.Right)
			{
				if(this.reportGrid.SelectedRows.Count == 1 || test.RowIndex < 0
					|| !this.reportGrid.SelectedRows.Contains(this.reportGrid.Rows[test.RowIndex]))
				{
					if(test.Type == DataGridViewHitTestType.Cell)
					{
						this.reportGrid.CurrentCell = reportGrid.Rows[test.RowIndex].Cells[test.ColumnIndex];
					}
				}
				reportGridContextMenu.Show(senderControl, e.Location);
			}
		}

		/// <summary>
		/// Rechecks the saved report against the files on disk without a full scan and reloads the
		/// page. The first pass drops Program entries whose file is gone, raises localVersion when
		/// the file on disk is newer, and looks the entry up in the Version table of
		/// Versions.FileName to set latestVersion and alert. The second pass marks products
		/// installed more than once. The document is then saved to LastReport.xml and reloaded
		/// through LoadReport, doubleSort and setRows.
		/// </summary>
		public void QuickScan()
		{
			this.isFormLoaded = false;
			this.ProductsFilter();	
			Cursor = Cursors.WaitCursor;
			string versionxmlfile = Versions.FileName;
			string versionxmlfile2 = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Versions.FileName),"CYVETOProductVersions.xml");
			string lastreportfile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Versions.FileName),"LastReport.xml");
			Profiler p = new Profiler(versionxmlfile, versionxmlfile2);
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			// LastReport.xml must exist in the folder of Versions.FileName; ProductsFilter above
			// has already collapsed duplicate product ids in it.
			doc.Load(lastreportfile);
			XmlNode ExecNode = doc.SelectSingleNode(PageReport.XML_PATH_EXECUTABLE_PROGRAM_ROOT);
			XmlNode appNode = ExecNode.FirstChild;
			XmlNode temp;
			XmlTextReader xr = new XmlTextReader(versionxmlfile);
			xr.XmlResolver = null;
			xr.WhitespaceHandling = WhitespaceHandling.None;
			DataSet xmlRawData = new DataSet();
			// The Version table is read once and filtered in memory for each entry below.
			xmlRawData.ReadXml(xr);
			DataTable dt = xmlRawData.Tables["Version"];
			xr.Close();
			for (; appNode != null; appNode = temp)
			{
				string path = appNode.Attributes[PageReport.XML_ATTRIBUTE_PATH].Value;
				// The next sibling is captured before the node may be removed, because a removed
				// node has no sibling to continue from.
				temp = appNode.NextSibling;
				if( ! File.Exists(path) )
				{
					//remove from xml
					appNode.ParentNode.RemoveChild(appNode);
				}
				else 
				{
					string productID = appNode.Attributes[PageReport.XML_ATTRIBUTE_PRODUCT_ID].Value;
					string yourversion = p.ReturnVersion(appNode.Attributes[PageReport.XML_ATTRIBUTE_LOCAL].Value, productID);
					ProfilerFile file = new ProfilerFile(path);
					// Versions are compared as System.Version, so both normalized strings must be
					// dotted numbers. A file at 1.3 replaces a stored 1.2, while an older file on
					// disk leaves the stored value.
					if(new System.Version(p.ReturnVersion(file.LocalVersion,productID)) > new System.Version(yourversion))
					{
						appNode.Attributes[PageReport.XML_ATTRIBUTE_LOCAL].Value = p.ReturnVersion(file.LocalVersion,productID);
					}
					// The lookup uses yourversion as read before any raise above. Single quotes
					// are doubled so ids or versions containing them stay valid in the filter
					// expression.
					DataRow[] xmlData = dt.Select("productID='" + productID.Replace("'", "''") + "' and name = '" + yourversion.Replace("'", "''") + "'");
					if(xmlData.Length > 0)
					{
						//update appNode
						DataRow xmlRow = xmlData[0];
						string latest = xmlRow["latestVersion"].ToString();
						string isProductLatest = xmlRow["latestProduct"].ToString();
						appNode.Attributes[PageReport.XML_ATTRIBUTE_LATEST].Value = latest;
						// Both flags "Yes" clear the alert, and a latestProduct of "No" sets alert
						// 1, the newer-product code; any other combination keeps the existing
						// alert.
						if(latest == "Yes" && isProductLatest == "Yes")
						{
							appNode.Attributes[PageReport.XML_ATTRIBUTE_ALERT].Value = "0";
						}
						if(isProductLatest == "No")
						{
							appNode.Attributes[PageReport.XML_ATTRIBUTE_ALERT].Value = "1";
						}
					}
					else
					{
						// LoadReport counts an "Unrecognized" entry toward LatestSoftwareCount and
						// gives it the blank Next image; its icon still depends on the
						// unrecognized attribute.
						appNode.Attributes[PageReport.XML_ATTRIBUTE_LATEST].Value = "Unrecognized";
					}
				}
			}
			appNode = ExecNode.FirstChild;
			for (; appNode != null; appNode = temp)
			{
				temp = appNode.NextSibling;
				string groupIDTask = appNode.Attributes[PageReport.XML_ATTRIBUTE_GROUP].Value;
				// Counts Program elements anywhere in the document that share this entry's group
				// attribute.
				int groupCount = doc.SelectNodes("//" + PageReport.XML_NODE_PROGRAM + "[@group='" + groupIDTask + "']").Count;
				//if untidy user has more than one version ...
				if(groupCount > 1)
				{
					//... then uninstalled versions can be updated higher
					if(appNode.Attributes[PageReport.XML_ATTRIBUTE_LATEST_ID] == null)
					{
						// Group members without a latestProductID get alert 3 and those with one
						// get alert 1; single-member groups keep the alert from the first pass.
						appNode.Attributes[PageReport.XML_ATTRIBUTE_ALERT].Value = "3";
					}
					else
					{
						appNode.Attributes[PageReport.XML_ATTRIBUTE_ALERT].Value = "1";
					}
				}
			}
			// Saved before reloading so the file and the grid agree; a later ProductsFilter call
			// reads this saved file.
			doc.Save(lastreportfile);
			LoadReport(doc.OuterXml);
			doubleSort(true);
			setRows();
			Cursor = Cursors.Arrow;
			this.isFormLoaded = true;

			// Reselects the current row, if there is one, after the rebinds above.
			if (this.reportGrid.CurrentRow!=null)
			{
				this.SetHighLightLine(this.reportGrid.CurrentRow.Index);
			}
		}

		/// <summary>
		/// Collapses Program entries that share a productID in LastReport.xml, keeping the data of
		/// the highest version in the earlier node. Each later duplicate is compared as
		/// System.Version after ReturnVersion. When the later one is newer or equal, its attributes
		/// are copied into the earlier node before the later node is removed. For three entries of
		/// one product at 1.0, 2.0 and 1.5, the first takes the 2.0 entry's data and the 1.5 entry
		/// is then removed, leaving one node at 2.0. Save failures are ignored.
		/// </summary>
		public void ProductsFilter()
		{
			string ReportFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Versions.FileName),"LastReport.xml");
			XmlDocument ReportDoc = new System.Xml.XmlDocument();
			ReportDoc.XmlResolver = null;
			ReportDoc.Load(ReportFileName);
			XmlNode ReportRootNode = ReportDoc.SelectSingleNode(PageReport.XML_PATH_EXECUTABLE_PROGRAM_ROOT);

			for (int i = 0; i < ReportRootNode.ChildNodes.Count; i++)
			{
				string iProdID = ReportRootNode.ChildNodes[i].Attributes[PageReport.XML_ATTRIBUTE_PRODUCT_ID].Value;
				string iVer = this.ReturnVersion(ReportRootNode.ChildNodes[i].Attributes[PageReport.XML_ATTRIBUTE_LOCAL].Value,iProdID);
				
				for (int j = i + 1; j < ReportRootNode.ChildNodes.Count; j++)
				{
					if (iProdID == ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_PRODUCT_ID].Value)
					{
						System.Version v1 = new System.Version(iVer);
						System.Version v2 = new Version(this.ReturnVersion(ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_LOCAL].Value,iProdID));

						if (v1 > v2)
						{
							//remove older
							ReportRootNode.RemoveChild(ReportRootNode.ChildNodes[j]);
							// Removing a node shifts the next sibling into index j, so j steps
							// back to examine it.
							j--;
						}
						else 
						{
							// productID, group and latestProductID of the earlier node are not
							// copied and stay as they were.
							ReportRootNode.ChildNodes[i].Attributes[PageReport.XML_ATTRIBUTE_FILE].Value =  ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_FILE].Value;
							ReportRootNode.ChildNodes[i].Attributes[PageReport.XML_ATTRIBUTE_PATH].Value =  ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_PATH].Value;
							ReportRootNode.ChildNodes[i].Attributes[PageReport.XML_ATTRIBUTE_LOCAL].Value = ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_LOCAL].Value;
							ReportRootNode.ChildNodes[i].Attributes[PageReport.XML_ATTRIBUTE_LOCAL_NAME].Value = ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_LOCAL_NAME].Value;
							ReportRootNode.ChildNodes[i].Attributes[PageReport.XML_ATTRIBUTE_NAME].Value = ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_NAME].Value;
							ReportRootNode.ChildNodes[i].Attributes[PageReport.XML_ATTRIBUTE_LATEST].Value = ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_LATEST].Value;
							ReportRootNode.ChildNodes[i].Attributes[PageReport.XML_ATTRIBUTE_ALERT].Value = ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_ALERT].Value;
							ReportRootNode.ChildNodes[i].Attributes[PageReport.XML_ATTRIBUTE_UPDATE].Value = ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_UPDATE].Value;
                            iVer = this.ReturnVersion(ReportRootNode.ChildNodes[j].Attributes[PageReport.XML_ATTRIBUTE_LOCAL].Value,iProdID);
							//remove older
							ReportRootNode.RemoveChild(ReportRootNode.ChildNodes[j]);
							j--;
						}
						
					}
				}
			}
			try
			{
				ReportDoc.Save(ReportFileName);
			}
			catch
			{
				//do nothing
			}

		}

		#region Adding the Quickscan button
		/// <summary>
		/// Runs QuickScan synchronously on the UI thread, then reports completion in a box titled
		/// with the product name and a major.minor version such as "2.5".
		/// </summary>
		public void btn_QuickScan_Click(object sender, System.EventArgs e)
		{
            QuickScan();
            MessageBox.Show("Quick scan completed!", Application.ProductName + " " +
                    new Version(Application.ProductVersion).ToString(2), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion

		#region Adding the Uploadreport button
		/// <summary>
		/// A known contact uploads straight away with progress shown. Otherwise the login dialog
		/// must return OK, which also sets Startup.IsLoggedIn, before the upload runs.
		/// </summary>
		private void btn_UploadReport_Click(object sender, System.EventArgs e)
		{
			if (Startup.CYVETOContactID > 0)
			{
				this.UploadReport(true);
			}
			else
			{
				LoginForm frmLogin = new LoginForm(false);
				DialogResult loginResult = frmLogin.ShowDialog();
				if (loginResult == DialogResult.OK)
				{
					Startup.IsLoggedIn = true;
					this.UploadReport(true);
				}
			}
		}
		/// <summary>
		/// When show is true, the upload runs in a modal progress form that starts and closes
		/// itself, and only an OK result disables the button and records the upload. When show is
		/// false, UploadNow starts on a background thread and the upload is recorded at once,
		/// without waiting for its outcome. Both paths set PageHistory.contactidold to "-1" when
		/// they record the upload.
		/// </summary>
		private void UploadReport(bool show)
		{
            // shows the progress of the upload
            if(show)
            {                
                UploadReport uploadReport = new UploadReport(this.ugood,this.ubad,this.uunrec);
                uploadReport.Description = "Upload Task";

                ProgressForm wizard = new ProgressForm();

                // we tell the progress form where to get the information that is to show to the user
                wizard.Task = uploadReport;

                // Set the form to autostart and autoclose
                // This makes the form start operations as soon as it is shown
                // This also makes it close when it finishes
                wizard.AutoStart = true;
                wizard.AutoClose = true;

                wizard.AllowBubbleExceptions = false;

                // This disables the cancel button
                wizard.CancelEnabled = false;

                if (wizard.ShowDialog() == DialogResult.OK)
                {
                    this.btn_UploadReport.Enabled = false;                    
                    PageReport.uploadfinish=true;
                    PageHistory.contactidold ="-1";
                }
            }
            else
            {
                UploadReport uploadReport = new UploadReport(this.ugood,this.ubad,this.uunrec);
                new System.Threading.Thread(new System.Threading.ThreadStart(uploadReport.UploadNow)).Start();
                
                PageReport.uploadfinish=true;
                PageHistory.contactidold ="-1";
               
            }

		}
        #endregion
        #region TmrGetVotePercent

        /// <summary>
        /// Both datasets are filled outside this page; once both exist the grid gets its figures
        /// and the timer stops until a vote enables it again.
        /// </summary>
        private void TmrGetVotePercent_Tick(object sender, EventArgs e)
        {
            if ((Startup.dsvotePercent != null) && (Startup.dsAdoption != null))
            {
                setRows();
                TmrGetVotePercent.Enabled = false;
            }
        }

        #endregion
        #region Download Version Vote

        /// <summary>
        /// Opens the vote dialog for the row's software, product id and version. A Cancel result
        /// marks the cell "Voted", which CellClick then ignores, and restarts the timer so the
        /// happy figures are refreshed. With a contact id above 1 and no upload yet, the report is
        /// also uploaded in the background.
        /// </summary>
        private void ShowVoteForm(object sender, DataGridViewCellEventArgs e)
        {
            VoteForm f = new VoteForm(this.reportGrid.Rows[e.RowIndex].Cells["YourSoftware"].Value.ToString()
                , System.Convert.ToInt32(this.reportGrid.Rows[e.RowIndex].Cells["ProductID"].Value)
                , this.reportGrid.Rows[e.RowIndex].Cells["YourVersion"].Value.ToString());

            DialogResult result = f.ShowDialog();
            if (result == DialogResult.Cancel)
            {
                TmrGetVotePercent.Enabled = true;
                this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "Voted";
                this.reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = "You have voted for this version.";
            }
            if (Startup.CYVETOContactID > 1)
            {
                if (!PageReport.uploadfinish)
                {
                    btn_UploadReport.Visible = false;
                    this.UploadReport(false);
                }
            }
        }

        
        /// <summary>
        /// Only Vote cells in real rows whose text is neither "Voted" nor empty respond. Without a
        /// contact id the user must log in first, and a cancelled login leaves the vote undone.
        /// </summary>
        private void reportGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {            
            string data = "";        
            if(e.ColumnIndex == reportGrid.Columns["Vote"].Index && e.RowIndex >=0)
            {
                data = System.Convert.ToString(reportGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            }
            if (e.ColumnIndex == reportGrid.Columns["Vote"].Index 
                && data != "Voted" && data != "")
            {
                if (Startup.CYVETOContactID > 0)
                {
                    this.ShowVoteForm(sender, e);
                }
                else
                {
                    LoginForm fLogin = new LoginForm();
                    DialogResult resultLogin = fLogin.ShowDialog();
                    if (resultLogin == DialogResult.OK)
                    {
                        this.ShowVoteForm(sender, e);
                    }

                }
            }
        }
        #endregion

		/// <summary>
		/// Shows or hides the Your Version and Location columns together.
		/// </summary>
		private void chkShowOtherColumns_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkShowOtherColumns.Checked)
			{
				reportGrid.Columns["YourVersion"].Visible = true;
				reportGrid.Columns["Location"].Visible = true;
			}
			else
			{
				reportGrid.Columns["YourVersion"].Visible = false;
				reportGrid.Columns["Location"].Visible = false;
			}
		}

		/// <summary>
		/// When checked, hides every row with Icon "2", the good ones; when unchecked, shows all
		/// hidden rows again.
		/// </summary>
		private void chkShowProblem_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.chkShowProblem.Checked)
			{
				foreach(DataGridViewRow row in this.reportGrid.Rows)
				{
					if(row.Cells["Icon"].Value.ToString()=="2")
						row.Visible = false;
				}
			}
			else
			{
				foreach(DataGridViewRow row in this.reportGrid.Rows)
				{
					if(!row.Visible)
						row.Visible = true;
				}
			}
		}

		/// <summary>
		/// After a grid sort, once the page has loaded, applies the problem-only filter again to
		/// the reordered rows.
		/// </summary>
		private void reportGrid_Sorted(object sender, EventArgs e)
		{
			if(this.isFormLoaded)
				chkShowProblem_CheckedChanged(sender,e);
		}

		/// <summary>
		/// On entering a selected row, the Vote link turns white to stay readable on the highlight
		/// and the go image switches to its shaded form "2". Blank Next cells ("3") are untouched,
		/// and RowLeave reverses both changes.
		/// </summary>
		private void reportGrid_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			if(e.RowIndex>-1)
			{			
				if(reportGrid.Rows[e.RowIndex].Selected)
				{
					reportGrid.Rows[e.RowIndex].Cells["YourSoftware"].ToolTipText = "You may select one or more lines then copy the results to the clipboard.";
                    DataGridViewLinkCell tmp = (DataGridViewLinkCell)(sender as DataGridView).Rows[e.RowIndex].Cells["Vote"];
					tmp.LinkColor =tmp.VisitedLinkColor = Color.White;
                    DataGridViewImageCell dgvCell = (DataGridViewImageCell)(sender as DataGridView).Rows[e.RowIndex].Cells["Next"];
					if (dgvCell.Value.ToString() != "3")
					{
						dgvCell.Value = "2";
					}
				}
			}
		}

		/// <summary>
		/// Restores the blue Vote link and go image "1" on the row being left, undoing RowEnter.
		/// </summary>
		private void reportGrid_RowLeave(object sender, DataGridViewCellEventArgs e)
		{
			if(e.RowIndex>-1)
			{			
				if(reportGrid.Rows[e.RowIndex].Selected)
				{
					reportGrid.Rows[e.RowIndex].Cells["YourSoftware"].ToolTipText = "";	
					DataGridViewLinkCell tmp = (DataGridViewLinkCell)(sender as DataGridView).Rows[e.RowIndex].Cells["Vote"];
					tmp.LinkColor =tmp.VisitedLinkColor = Color.Blue;
					DataGridViewImageCell dgvCell = (DataGridViewImageCell)(sender as DataGridView).Rows[e.RowIndex].Cells["Next"];
					if (dgvCell.Value.ToString() != "3")
					{
						dgvCell.Value = "1";
					}
				}
			}
		}

		/// <summary>
		/// Builds the log address from configuration and the local date, then hands it straight to
		/// Process.Start, which opens it with the default handler.
		/// </summary>
		private void ViewUnrecognizedLog()
		{
			// get the URL we need to use from the configuration
			string unrecurl = Configuration.UnrecognizedLogUrl;

			// now we need to add today's date - this allows us to view an XML webpage 
			// of all unrecognized programs submitted _today_
			unrecurl = string.Format(unrecurl, System.DateTime.Now.Date.ToString("yyyy-MM-dd"));
			System.Diagnostics.Process.Start(unrecurl);
		}

		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.ViewUnrecognizedLog();
		}

        /// <summary>
        /// Fills adoption and happy figures for each row and optionally renumbers. Adoption is
        /// HealthCount divided by Count for the row's ProductID, with a floor of 0.01. AdoptionAll
        /// sums both columns over the row's GroupID, with a floor of 0.2. HealthCount 30 of Count
        /// 120 stores 0.25, which the P0 format displays as 25 percent; group sums of 40 of 400
        /// give 0.1, raised to 0.2. Count 0 with HealthCount 0 yields NaN, which fails the
        /// comparison and shows the floor.
        /// </summary>
        private void setRows(bool isSetRowNumber)
        {
            int rowIndex = 0;
            // Happy values at or below Configuration.AdoptionRed are drawn in red.
            double AdoptionRed = System.Convert.ToDouble(Configuration.AdoptionRed);
            int i = 1;

            foreach (DataGridViewRow row in reportGrid.Rows)
            {
                if (Startup.dsAdoption != null)
                {
                    string dsAdoption_PrdID = row.Cells["ProductID"].Value.ToString();
                    for (int adoptindex = 0; adoptindex < Startup.dsAdoption.Tables[0].Rows.Count; adoptindex++)
                    {
                        string dsAdoption_PrdID2 = Startup.dsAdoption.Tables[0].Rows[adoptindex]["ProductID"].ToString();
                        dsAdoption_PrdID = row.Cells["ProductID"].Value.ToString();
                        if (dsAdoption_PrdID2 == dsAdoption_PrdID)
                        {
                            double count = System.Convert.ToDouble(Startup.dsAdoption.Tables[0].Rows[adoptindex]["Count"].ToString());
                            double healthCount = System.Convert.ToDouble(Startup.dsAdoption.Tables[0].Rows[adoptindex]["HealthCount"].ToString());
                            double groupCount = System.Convert.ToDouble(Startup.dsAdoption.Tables[0].Compute("Sum([Count])", "GroupID = '" + Startup.dsAdoption.Tables[0].Rows[adoptindex]["GroupID"].ToString().Replace("'", "''") + "'"));
                            double groupHealthCount = System.Convert.ToDouble(Startup.dsAdoption.Tables[0].Compute("Sum([HealthCount])", "GroupID = '" + Startup.dsAdoption.Tables[0].Rows[adoptindex]["GroupID"].ToString().Replace("'", "''") + "'"));

                            row.Cells["Adoption"].Value = ((healthCount / count) > 0.01 ? (healthCount / count) : 0.01);
                            row.Cells["Adoption"].ToolTipText = healthCount.ToString() + " of " + count.ToString() + " have installed \n" + Startup.dsAdoption.Tables[0].Rows[adoptindex]["ProductName"].ToString();
                            row.Cells["AdoptionAll"].Value = ((groupHealthCount / groupCount) > 0.2 ? (groupHealthCount / groupCount) : 0.2);
                            row.Cells["AdoptionAll"].ToolTipText = groupHealthCount.ToString() + " of " + groupCount.ToString() + " have installed the latest version of this product";
                            break;
                        }
                    }
                }
                // Unrecognized rows (Icon 3) have their Vote cleared; when isSetRowNumber is true
                // it is reset to "Vote" further down.
                if (System.Convert.ToString(reportGrid.Rows[rowIndex].Cells["Icon"].Value) == "3")
                {
                    reportGrid.Rows[rowIndex].Cells["Vote"].Value = null;
                }
                
                rowIndex++;

                //vote
                if (Startup.dsvotePercent != null)
                {
                    string dsvotePercent_PrdID = row.Cells["ProductID"].Value.ToString();
                    // Vote data is matched on product id and the normalized version, so the same
                    // product at another version gets no figure.
                    string dsvotePercent_Version = ReturnVersion(row.Cells["YourVersion"].Value.ToString(), dsvotePercent_PrdID);
                    for (int votepercent_index = 0; votepercent_index < Startup.dsvotePercent.Tables[0].Rows.Count; votepercent_index++)
                    {
                        string dsvotePercent_PrID = Startup.dsvotePercent.Tables[0].Rows[votepercent_index]["ProductID"].ToString();
                        string dsvotePercent_VrID = Startup.dsvotePercent.Tables[0].Rows[votepercent_index]["VersionNumber"].ToString();
                        if (dsvotePercent_PrID == dsvotePercent_PrdID && dsvotePercent_VrID == dsvotePercent_Version)
                        {
                            // Column 3 of the vote table holds a 0 to 100 percentage, so 15
                            // becomes 0.15, and with AdoptionRed at 0.2 it is drawn red. The
                            // tooltip shows the rounded percentage.
                            string votePercent = Startup.dsvotePercent.Tables[0].Rows[votepercent_index][3].ToString();
                            row.Cells["VotePercentBar"].Value = System.Convert.ToDouble(votePercent) / 100;
                            row.Cells["VotePercentBar"].ToolTipText = System.Convert.ToString(Math.Round(Double.Parse(votePercent))) + " of 100 have voted \"good\" \n" + row.Cells["YourSoftware"].Value.ToString();
                            if (System.Convert.ToDouble(row.Cells["VotePercentBar"].Value) <= AdoptionRed)
                            {
                                row.Cells["VotePercentBar"].Style.ForeColor = System.Drawing.Color.Red;
                            }
                            break;
                        }
                    }
                }
                // Row numbers follow display order, so this runs after every sort.
                if (isSetRowNumber)
                {
                    row.Cells[PageReport.COL_ROW_NUMBER_INDEX].Value = i;
                    if (row.Cells["Vote"].Value == null)
                    {
                        row.Cells["Vote"].Value = "Vote";
                    }
                    i++;
                }
            }
            // Columns are revealed once their data exists, and Your Software gives up the width
            // they take once, down to its MinimumWidth: the grid throws below it, and setRows runs
            // again after every sort.
            if (Startup.dsAdoption != null && !this.adoptionWidthTaken)
            {
                this.adoptionWidthTaken = true;
                this.reportGrid.Columns["Adoption"].Visible = true;
                this.reportGrid.Columns["AdoptionAll"].Visible = true;
                this.reportGrid.Columns["YourSoftware"].Width = Math.Max(this.reportGrid.Columns["YourSoftware"].MinimumWidth, this.reportGrid.Columns["YourSoftware"].Width - reportGrid.Columns["Adoption"].Width);
            }

            if (Startup.dsvotePercent != null && !this.reportGrid.Columns["Vote"].Visible)
            {
                this.reportGrid.Columns["VotePercentBar"].Visible = true;
                this.reportGrid.Columns["Vote"].Visible = true;
                this.reportGrid.Columns["YourSoftware"].Width = Math.Max(this.reportGrid.Columns["YourSoftware"].MinimumWidth, this.reportGrid.Columns["YourSoftware"].Width
                    - reportGrid.Columns["VotePercentBar"].Width - reportGrid.Columns["Vote"].Width);
            }
        }
        /// <summary>
        /// Default form: fills the figures and renumbers the rows.
        /// </summary>
        private void setRows()
        {
            setRows(true);
        }

		/// <summary>
		/// Next image codes "1", "2" and "3" select positions 0, 1 and 2 of imgListGoButton.
		/// </summary>
		private enum GoImageIndex
		{
			ImageGo = 0,
			ImageShadedGo = 1,
			ImageNull = 2,
		}

		/// <summary>
		/// Icon codes, also stored as text in the Icon column; each is a position in
		/// imgListTickOrCross, whose position 0 is not used for rows.
		/// </summary>
		private enum ImageIndex
		{
			ImageBad = 1,
			ImageGood = 2,
			ImageUnrec = 3,
		}

		/// <summary>
		/// Alert codes "0" to "3", each the position of its image in imageListWarning.
		/// </summary>
		private enum WarningImageIndex
		{
			ImageOk = 0,
			ImageWarning = 1,
			ImageAboutRed = 2,
			ImageAboutGreen = 3,
		}

    }
}
