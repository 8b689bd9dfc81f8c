/*
 * Runs the scan page of the wizard: a background worker polls until the settings file can be
 * opened, and only then does Start launch the profiler. The profiler's GenerateReport runs through
 * an asynchronous delegate call and reports progress through profiler_UIStatusUpdate. ScanComplete
 * ends that call and, unless the scan was cancelled, writes the report to disk and stores it in
 * Context before pressing Next. The flag _btnStartState is shared by the worker thread, the Start
 * loop and the navigation handlers, and gates every scan.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using FuelAdvance.Components.Windows.Wizards;
using CYVETO.Framework.WindowsUI.WizardForms;
using CYVETO.Framework.Utilities;
using System.IO;
using CYVETO.Diagnostics.Client.Properties;
using CYVETO.Diagnostics.Client.Resources;
using System.Threading;
using System.Media;
using System.Runtime.InteropServices;

namespace CYVETO.Diagnostics.Client
{
    /// <summary>
    /// The PageScan will provide access to the Profiler, allowing the user to scan
    /// there own directory.
    /// </summary>
    public class PageScan : ContentWizardPage
    {
        private Label lblFolder;
        private Label lblProgress;
        private ProgressBar statusProgress;
        private Panel statusPanel;
        private Label lblTime;
        private Label statusFolder;
        private Label lblStatusFiles;
        private Label lblStatusTime;
        private Label lblFiles;
        private Button btnStart;
        private Label label3;
        private Label label4;
        private PictureBox pictureBox1;
        private Button btnStop;
        private BackgroundWorker backgroundWorker1;


        /// <summary>
        /// Created anew for each scan; CancelScanning sets its Cancel flag, and ScanComplete reads
        /// that flag to decide whether the report is kept.
        /// </summary>
        private Profiler dirProfiler;

        /// <summary>
        /// Becomes true only on the worker thread once the settings file is readable; leaving the
        /// page resets it so the next visit waits again.
        /// </summary>
        bool _btnStartState;

        #region Windows Form Designer generated code

        /// <summary>
        /// Next and Stop start disabled, so the user can neither leave forward nor stop before a
        /// scan has run.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageScan));
            this.lblFolder = new System.Windows.Forms.Label();
            this.statusProgress = new System.Windows.Forms.ProgressBar();
            this.lblProgress = new System.Windows.Forms.Label();
            this.statusPanel = new System.Windows.Forms.Panel();
            this.btnStop = new System.Windows.Forms.Button();
            this.lblFiles = new System.Windows.Forms.Label();
            this.lblStatusFiles = new System.Windows.Forms.Label();
            this.lblTime = new System.Windows.Forms.Label();
            this.statusFolder = new System.Windows.Forms.Label();
            this.lblStatusTime = new System.Windows.Forms.Label();
            this.btnStart = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.statusPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblFolder
            // 
            this.lblFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFolder.Location = new System.Drawing.Point(8, 64);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(80, 24);
            this.lblFolder.TabIndex = 65;
            this.lblFolder.Text = "Folder:";
            this.lblFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusProgress
            // 
            this.statusProgress.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.statusProgress.Location = new System.Drawing.Point(88, 8);
            this.statusProgress.Name = "statusProgress";
            this.statusProgress.Size = new System.Drawing.Size(464, 22);
            this.statusProgress.TabIndex = 74;
            // 
            // lblProgress
            // 
            this.lblProgress.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblProgress.Location = new System.Drawing.Point(8, 7);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(80, 24);
            this.lblProgress.TabIndex = 65;
            this.lblProgress.Text = "Progress:";
            this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusPanel
            // 
            this.statusPanel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.statusPanel.Controls.Add(this.btnStop);
            this.statusPanel.Controls.Add(this.lblFiles);
            this.statusPanel.Controls.Add(this.lblStatusFiles);
            this.statusPanel.Controls.Add(this.lblProgress);
            this.statusPanel.Controls.Add(this.statusProgress);
            this.statusPanel.Controls.Add(this.lblFolder);
            this.statusPanel.Controls.Add(this.lblTime);
            this.statusPanel.Controls.Add(this.statusFolder);
            this.statusPanel.Controls.Add(this.lblStatusTime);
            this.statusPanel.Controls.Add(this.btnStart);
            this.statusPanel.Location = new System.Drawing.Point(37, 184);
            this.statusPanel.Name = "statusPanel";
            this.statusPanel.Size = new System.Drawing.Size(559, 160);
            this.statusPanel.TabIndex = 75;
            // 
            // btnStop
            // 
            this.btnStop.BackColor = System.Drawing.SystemColors.Control;
            this.btnStop.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btnStop.Enabled = false;
            this.btnStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnStop.Location = new System.Drawing.Point(476, 38);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 79;
            this.btnStop.Text = "S&top";
            this.btnStop.UseVisualStyleBackColor = false;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // lblFiles
            // 
            this.lblFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFiles.Location = new System.Drawing.Point(8, 98);
            this.lblFiles.Name = "lblFiles";
            this.lblFiles.Size = new System.Drawing.Size(80, 16);
            this.lblFiles.TabIndex = 78;
            this.lblFiles.Text = "Files:";
            this.lblFiles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStatusFiles
            // 
            this.lblStatusFiles.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.lblStatusFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblStatusFiles.Location = new System.Drawing.Point(88, 96);
            this.lblStatusFiles.Name = "lblStatusFiles";
            this.lblStatusFiles.Size = new System.Drawing.Size(464, 22);
            this.lblStatusFiles.TabIndex = 77;
            this.lblStatusFiles.Text = "...";
            this.lblStatusFiles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTime
            // 
            this.lblTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblTime.Location = new System.Drawing.Point(8, 120);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(80, 20);
            this.lblTime.TabIndex = 58;
            this.lblTime.Text = "Time:";
            this.lblTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusFolder
            // 
            this.statusFolder.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.statusFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.statusFolder.Location = new System.Drawing.Point(88, 64);
            this.statusFolder.Name = "statusFolder";
            this.statusFolder.Size = new System.Drawing.Size(464, 34);
            this.statusFolder.TabIndex = 76;
            this.statusFolder.Text = "...";
            // 
            // lblStatusTime
            // 
            this.lblStatusTime.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.lblStatusTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblStatusTime.Location = new System.Drawing.Point(88, 120);
            this.lblStatusTime.Name = "lblStatusTime";
            this.lblStatusTime.Size = new System.Drawing.Size(152, 22);
            this.lblStatusTime.TabIndex = 77;
            this.lblStatusTime.Text = "...";
            this.lblStatusTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnStart
            // 
            this.btnStart.BackColor = System.Drawing.SystemColors.Control;
            this.btnStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnStart.Location = new System.Drawing.Point(393, 38);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 76;
            this.btnStart.Text = "&Start";
            this.btnStart.UseVisualStyleBackColor = false;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(168, 56);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(336, 23);
            this.label3.TabIndex = 78;
            this.label3.Text = "Scan your system for the latest information.";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(168, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(336, 23);
            this.label4.TabIndex = 77;
            this.label4.Text = "Scan";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(24, 16);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(80, 64);
            this.pictureBox1.TabIndex = 76;
            this.pictureBox1.TabStop = false;
            // 
            // PageScan
            // 
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.statusPanel);
            this.Name = "PageScan";
            this.NextButtonState.Enabled = false;
            this.Load += new System.EventHandler(this.PageScan_Load);
            this.CancelClicked += new System.ComponentModel.CancelEventHandler(this.PageScan_CancelClicked);
            this.BackClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageScan_BackClicked);
            this.NextClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageScan_NextClicked);
            this.statusPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        [DllImport("user32.dll")]
        static extern bool FlashWindow(IntPtr hwnd, bool bInvert);

        #region Public Properties

        bool IsPercentTitle = false;

        /// <summary>
        /// Gets / Sets the Title for the application.
        /// </summary>
        public string SetTitle
        {
            // Passes straight through to the wizard form's window text.
            get { return Startup.wizard.Text; }
            set
            {
                Startup.wizard.Text = value;
            }
        }

        #endregion

        #region Constructors

        public PageScan()
        {
            InitializeComponent();

            // Start must wait for the download check before the first scan.
            _btnStartState = false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the profiler instance, and starts scanning.
        /// </summary>
        public void StartScanning()
        {
            statusProgress.Value = 0;

            this.Cursor = Cursors.WaitCursor;

            // Create a new profiler object which scans all the required directories. 
            // When the scan is complete it calls the ScanComplete method.
            string productVersionsFile = Versions.FileName;
            // The last version report is expected in the same folder as the versions file.
            string lastVersionReport = Path.Combine(Path.GetDirectoryName(Versions.FileName), "CYVETOProductVersions.xml");
            ArrayList dirs = Context.directories;
            dirProfiler = new Profiler(productVersionsFile, lastVersionReport);
            // The profiler raises this event from its scanning thread, which is why the handler
            // marshals back to the UI thread.
            dirProfiler.UIStatusUpdate += new Profiler.UIStatusUpdateDelegate(this.profiler_UIStatusUpdate);

            //Call GenerateReport Asyncronously.
            Profiler.GenerateReportDelegate tmpDelegate = new Profiler.GenerateReportDelegate(dirProfiler.GenerateReport);
            AsyncCallback ucallback = new AsyncCallback(this.ScanComplete);
            // The delegate itself is passed as the state object so ScanComplete can recover it and
            // call EndInvoke with the matching IAsyncResult.
            tmpDelegate.BeginInvoke(dirs, ucallback, tmpDelegate);
        }

        private void profiler_UIStatusUpdate(ProfilerState state)
        {
            ISynchronizeInvoke s = this;
            // When called from the profiler thread, the update is re-queued to the UI thread
            // without waiting, and this call returns.
            if (s.InvokeRequired)
            {
                //Recall the function on the main UI thread.
                Profiler.UIStatusUpdateDelegate d = new Profiler.UIStatusUpdateDelegate(profiler_UIStatusUpdate);
                s.BeginInvoke(d, new object[] { state });
                return;
            }

            // Fractions in 0–1 are scaled and truncated to a percent, e.g. 0.375 gives 37 and a
            // title starting "37% completed - ". A fraction of exactly zero leaves the title as it
            // was, and any value outside the range pins the bar at 100.
            if (state.FractionComplete >= 0.0M && state.FractionComplete <= 1.0M)
            {
                statusProgress.Value = (int)(state.FractionComplete * 100);
                if (state.FractionComplete != 0.0M)
                {
                    Startup.wizard.SetTitle = statusProgress.Value.ToString() + "% completed - " +
                            Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2);

                }
            }
            else
            {
                statusProgress.Value = 100;
            }
            statusFolder.Text = state.CurrentDirectory;
            lblStatusFiles.Text = state.FilesRecognized + " files Recognized";
            lblStatusTime.Text = TimeSpanFormatter.ToCYVETOTimeSpanFormat(state.TimeRunning);
        }

        /// <summary>
        /// When the directory scan is complete this will show the report page.
        /// If the profiler was cancelled the scan report isn't shown.
        /// </summary>
        /// <param name="iar"></param>
        private void ScanComplete(IAsyncResult iar)
        {
            ISynchronizeInvoke s = this;
            if (s.InvokeRequired)
            {
                //Recall the function on the main UI thread.
                AsyncCallback ucallback = new AsyncCallback(this.ScanComplete);
                // The callback arrives on a pool thread, so the method re-runs itself on the UI
                // thread with the same IAsyncResult, after the progress updates queued before it.
                s.BeginInvoke(ucallback, new object[] { iar });
                return;
            }

            // Reset the title.
            Startup.wizard.SetTitle = Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2);

            Profiler.GenerateReportDelegate del = (Profiler.GenerateReportDelegate)iar.AsyncState;
            // EndInvoke returns the report XML that GenerateReport built; an exception thrown
            // during the scan surfaces here.
            string xml = del.EndInvoke(iar);

            // Change UI to Default and show Finish Page.
            statusProgress.Value = 0;
            statusFolder.Text = "";
            this.Cursor = Cursors.Arrow;

            // Play complete sound
            playSoundFromResource();

            // After a cancelled scan, nothing is saved and the buttons stay as btnStop_Click left
            // them.
            if (!(dirProfiler.Cancel))
            {
                // Write to a file as cache.
                string reportFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\CYVETO\CYVETO Diagnostics\LastReport.xml";
                if (File.Exists(reportFile))
                {
                    // The delete comes first because OpenOrCreate does not truncate, and a shorter
                    // report would otherwise leave old bytes at the end of the file.
                    File.Delete(reportFile);
                }
                FileStream stream = new FileStream(reportFile, FileMode.OpenOrCreate, FileAccess.Write);
                StreamWriter writer = new StreamWriter(stream);
                writer.Write(xml);
                writer.Close();

                // PageScan_NextClicked reads this value to build the report page, so it must be
                // set before the Next click is simulated below.
                Context.activeReport = xml;

                // Show records. -Requires setting this before arriving on the report page.
                // Enable Buttons / Disable when clicked.
                this.NextButtonState.Enabled = true;
                btnStart.Enabled = true;
                btnStop.Enabled = false;
                this.CancelButtonState.Enabled = true;
                this.BackButtonState.Enabled = true;
                
                // Goto Report Page.
                ((Button)WizardForm.Controls.Find("nextButton", true)[0]).PerformClick();
            }
        }


        /// <summary>
        /// Cancel the scan that is currently running.
        /// </summary>
        public void CancelScanning()
        {
            // Does nothing before the first scan has created a profiler.
            if (dirProfiler != null)
                dirProfiler.Cancel = true;
        }

        public void btnStart_Click(object sender, EventArgs e)
        {
            // Keeps the UI responsive while it polls every 200 ms. Each pass calls PageScan_Load,
            // which starts the worker again only if it is idle and the data is not yet ready.
            // Start is off meanwhile, so a second click can't start a second scan.
            btnStart.Enabled = false;
            while (!_btnStartState)
            {
                Application.DoEvents();
                PageScan_Load(sender, null);
                Thread.Sleep(200);
            }

            // Disable clicking the buttons by the user.
            this.NextButtonState.Enabled = false;
            // All navigation is blocked while the scan runs; ScanComplete or btnStop_Click enables
            // it again.
            this.BackButtonState.Enabled = false;
            this.CancelButtonState.Enabled = false;
            btnStart.Enabled = false;
            btnStop.Enabled = true;
            btnStop.Focus();

            // Start Scanning - btnStop_Click() to STOP.
            StartScanning();
        }

        #endregion

        #region Event Handlers

        private void PageScan_BackClicked(object sender, WizardButtonClickedEventArgs e)
        {
            CancelScanning();

            // Cleared so that returning to this page repeats the wait for the download.
            _btnStartState = false;

            // Go to the Settings Page.
            Startup.pageSettings.PageSettings_NextClicked(sender, e);

        }

        private void PageScan_CancelClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Startup.Cancel();
        }

        private void PageScan_NextClicked(object sender, WizardButtonClickedEventArgs e)
        {
            // A fresh report page is built on every Next from the last stored report XML.
            _btnStartState = false;

            // Initialize visible properties in the Submit Page.
            Startup.pageSubmitPage.sendCYVETOSent.Visible = false;
            Startup.pageSubmitPage.sendCYVETOFail.Visible = false;

            // Create a new Page Report on demand.
            Startup.pageReportPage = new PageReport();
            Startup.pageReportPage.LoadReport(Context.activeReport);
            e.TargetPage = Startup.pageReportPage;
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Only sets the cancel flag; the running scan still ends through ScanComplete, which
            // then skips saving the report.
            btnStop.Enabled = false;
            btnStart.Enabled = true;
            btnStart.Focus();
            this.BackButtonState.Enabled = true;
            this.CancelButtonState.Enabled = true;
            this.NextButtonState.Enabled = false;
            CancelScanning();
        }

        private void playSoundFromResource()
        {
            // Play Complete.wav
            using (var player = new SoundPlayer(SoundResource.finish))
            {
                player.Play();
            }
        }

        private void ResetTitle()
        {
            // For example, a bar at 0 gives a title like "0% " followed by the product name and
            // its major.minor version.
            SetTitle = statusProgress.Value.ToString() + "% " + Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2);
        }

        private void PageScan_Load(object sender, EventArgs e)
        {
            ResetTitle();

            // The worker starts only while the data is not yet confirmed and no earlier run is
            // still busy.
            if (!(_btnStartState) && backgroundWorker1.IsBusy == false)
            {
                // initiate the worker event by do work, once however often the page loads
                backgroundWorker1.DoWork -= new DoWorkEventHandler(backgroundWorker1_DoWork);
                backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);

                // show wait cursor
                this.Cursor = Cursors.WaitCursor;

                // Waiting for data downloading
                // For backgrounder working
                backgroundWorker1.RunWorkerAsync();
            }
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Background working :wait for data downloading
            while (!(WaitForDownloadingData())) ;
            _btnStartState = true;

            // Call the main thread
            if (this.InvokeRequired == true)
                this.Invoke(new MethodInvoker(btnStartStateUpdate));
        }

        private void btnStartStateUpdate()
        {
            this.Cursor = Cursors.Arrow;
            // Start is enabled only when the flag set just before this call is true.
            btnStart.Enabled = this._btnStartState;
            btnStart.Focus();
        }

        private bool WaitForDownloadingData()
        {
            Application.DoEvents();

            string strSettingFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\CYVETO\CYVETO Diagnostics\Settings.xml";
            // The setting is the number of one-second open attempts made per call; at least one is
            // made, so a setting of 0 still finds a file that is in place.
            int iDownloadingWaitingTime = Math.Max(1, Settings.Default.VersionsFileWaitingTime);

            // Setting file does not exist, VersionsFileWaitingTime = 0
            // CYVETOWebVersions.xml is not yet in place
            // Or launcher did not create the setting.xml
            if (File.Exists(strSettingFile) == false)
            {
                Thread.Sleep(1000);
                return false;
            }

            for (int i = 0; i < iDownloadingWaitingTime; i++)
            {
                // Show the waiting info, on the page's thread: this runs on the worker.
                if (this.InvokeRequired == true)
                    this.Invoke(new MethodInvoker(ResetTitle));
                Application.DoEvents();

                // Check if the file is in place
                // But it doesn't mean the file is completed
                try
                {
                    // A successful open-and-close is taken as proof that the file is in place.
                    // With a waiting time of 3 and the file locked the whole time, the loop sleeps
                    // about three seconds and then returns false.
                    FileStream fsForCheckFileDownloading = File.OpenRead(strSettingFile);
                    fsForCheckFileDownloading.Close();
                    return true;
                }
                catch (FileNotFoundException)
                {
                    Thread.Sleep(1000);
                    continue;
                }
                catch (IOException)
                {
                    Thread.Sleep(1000);
                    continue;
                }
            }  // for
            return false;
        }

        #endregion


    }
}
