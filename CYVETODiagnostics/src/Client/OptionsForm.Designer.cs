namespace CYVETO.Diagnostics.Client
{
    using System;
    
    
    public partial class OptionsForm : CYVETO.Framework.WindowsUI.BaseForm
    {
        
        private global::System.ComponentModel.IContainer components;
        
        /// <summary>
        ///Clean up any resources being used.
        ///</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
            this.mainTabControl = new System.Windows.Forms.TabControl();
            this.GeneralTabPage = new System.Windows.Forms.TabPage();
            this.panel4 = new System.Windows.Forms.Panel();
            this.chkShowName = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.chkUsageLog = new System.Windows.Forms.CheckBox();
            this.SkipFoldersTabPage = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnReset = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.Label24 = new System.Windows.Forms.Label();
            this.PictureBox22 = new System.Windows.Forms.PictureBox();
            this.locationsSettingsPanel = new System.Windows.Forms.Panel();
            this.enableAll = new System.Windows.Forms.CheckBox();
            this.SkipFolderGrid = new System.Windows.Forms.DataGridView();
            this.Enabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.FolderPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnLocationRemove = new System.Windows.Forms.Button();
            this.btnLocationAdd = new System.Windows.Forms.Button();
            this.txtLocationEdit = new System.Windows.Forms.TextBox();
            this.PictureBox7 = new System.Windows.Forms.PictureBox();
            this.dataEntryControl1 = new CYVETO.Framework.WindowsUI.DataEntryControl();
            this.mainTabControl.SuspendLayout();
            this.GeneralTabPage.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SkipFoldersTabPage.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox22)).BeginInit();
            this.locationsSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SkipFolderGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox7)).BeginInit();
            this.SuspendLayout();
            // 
            // mainTabControl
            // 
            this.mainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mainTabControl.Controls.Add(this.GeneralTabPage);
            this.mainTabControl.Controls.Add(this.SkipFoldersTabPage);
            this.mainTabControl.Location = new System.Drawing.Point(8, 3);
            this.mainTabControl.Name = "mainTabControl";
            this.mainTabControl.SelectedIndex = 0;
            this.mainTabControl.Size = new System.Drawing.Size(621, 457);
            this.mainTabControl.TabIndex = 0;
            // 
            // GeneralTabPage
            // 
            this.GeneralTabPage.Controls.Add(this.panel4);
            this.GeneralTabPage.Controls.Add(this.panel1);
            this.GeneralTabPage.Location = new System.Drawing.Point(4, 22);
            this.GeneralTabPage.Name = "GeneralTabPage";
            this.GeneralTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.GeneralTabPage.Size = new System.Drawing.Size(613, 431);
            this.GeneralTabPage.TabIndex = 0;
            this.GeneralTabPage.Text = "General";
            this.GeneralTabPage.UseVisualStyleBackColor = true;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.chkShowName);
            this.panel4.Controls.Add(this.label4);
            this.panel4.Location = new System.Drawing.Point(6, 55);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(601, 49);
            this.panel4.TabIndex = 114;
            // 
            // chkShowName
            // 
            this.chkShowName.AutoSize = true;
            this.chkShowName.Checked = true;
            this.chkShowName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowName.Location = new System.Drawing.Point(41, 21);
            this.chkShowName.Name = "chkShowName";
            this.chkShowName.Size = new System.Drawing.Size(310, 17);
            this.chkShowName.TabIndex = 112;
            this.chkShowName.Text = "Show &name on CYVETO Diagnostics products vote results page";
            this.chkShowName.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(154, 13);
            this.label4.TabIndex = 57;
            this.label4.Text = "Show name on vote result";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.chkUsageLog);
            this.panel1.Location = new System.Drawing.Point(6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(601, 43);
            this.panel1.TabIndex = 112;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 13);
            this.label3.TabIndex = 56;
            this.label3.Text = "Send information";
            // 
            // chkUsageLog
            // 
            this.chkUsageLog.AutoSize = true;
            this.chkUsageLog.Checked = true;
            this.chkUsageLog.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUsageLog.Location = new System.Drawing.Point(41, 19);
            this.chkUsageLog.Name = "chkUsageLog";
            this.chkUsageLog.Size = new System.Drawing.Size(267, 17);
            this.chkUsageLog.TabIndex = 111;
            this.chkUsageLog.Text = "Send &information to CYVETO for product improvement";
            this.chkUsageLog.UseVisualStyleBackColor = true;
            // 
            // SkipFoldersTabPage
            // 
            this.SkipFoldersTabPage.Controls.Add(this.panel3);
            this.SkipFoldersTabPage.Location = new System.Drawing.Point(4, 22);
            this.SkipFoldersTabPage.Name = "SkipFoldersTabPage";
            this.SkipFoldersTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.SkipFoldersTabPage.Size = new System.Drawing.Size(613, 431);
            this.SkipFoldersTabPage.TabIndex = 1;
            this.SkipFoldersTabPage.Text = "Skip Folders";
            this.SkipFoldersTabPage.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.panel2);
            this.panel3.Controls.Add(this.locationsSettingsPanel);
            this.panel3.Controls.Add(this.PictureBox7);
            this.panel3.Location = new System.Drawing.Point(6, 6);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(601, 419);
            this.panel3.TabIndex = 42;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Folders to Skip";
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.btnReset);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.Label24);
            this.panel2.Controls.Add(this.PictureBox22);
            this.panel2.Location = new System.Drawing.Point(3, 349);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(595, 67);
            this.panel2.TabIndex = 113;
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.Location = new System.Drawing.Point(516, 18);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 6;
            this.btnReset.Text = "Re&set";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 42;
            this.label2.Text = "Reset";
            // 
            // Label24
            // 
            this.Label24.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Label24.Location = new System.Drawing.Point(41, 18);
            this.Label24.Name = "Label24";
            this.Label24.Size = new System.Drawing.Size(475, 39);
            this.Label24.TabIndex = 55;
            this.Label24.Text = "Reset the skip folders to their default values. Click the \'Reset\' button if you w" +
                "ant to restore the skip folders settings. ";
            // 
            // PictureBox22
            // 
            this.PictureBox22.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox22.Image")));
            this.PictureBox22.Location = new System.Drawing.Point(6, 18);
            this.PictureBox22.Name = "PictureBox22";
            this.PictureBox22.Size = new System.Drawing.Size(29, 24);
            this.PictureBox22.TabIndex = 54;
            this.PictureBox22.TabStop = false;
            // 
            // locationsSettingsPanel
            // 
            this.locationsSettingsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.locationsSettingsPanel.BackColor = System.Drawing.Color.Transparent;
            this.locationsSettingsPanel.Controls.Add(this.enableAll);
            this.locationsSettingsPanel.Controls.Add(this.SkipFolderGrid);
            this.locationsSettingsPanel.Controls.Add(this.btnBrowse);
            this.locationsSettingsPanel.Controls.Add(this.btnLocationRemove);
            this.locationsSettingsPanel.Controls.Add(this.btnLocationAdd);
            this.locationsSettingsPanel.Controls.Add(this.txtLocationEdit);
            this.locationsSettingsPanel.Location = new System.Drawing.Point(35, 16);
            this.locationsSettingsPanel.Name = "locationsSettingsPanel";
            this.locationsSettingsPanel.Size = new System.Drawing.Size(566, 327);
            this.locationsSettingsPanel.TabIndex = 18;
            // 
            // enableAll
            // 
            this.enableAll.AutoSize = true;
            this.enableAll.Location = new System.Drawing.Point(16, 41);
            this.enableAll.Name = "enableAll";
            this.enableAll.Size = new System.Drawing.Size(15, 14);
            this.enableAll.TabIndex = 23;
            this.enableAll.ThreeState = true;
            this.enableAll.UseVisualStyleBackColor = true;
            this.enableAll.Click += new System.EventHandler(this.enableAll_Click);
            this.enableAll.CheckedChanged += new System.EventHandler(this.enableAll_CheckedChanged);
            // 
            // SkipFolderGrid
            // 
            this.SkipFolderGrid.AllowUserToAddRows = false;
            this.SkipFolderGrid.AllowUserToDeleteRows = false;
            this.SkipFolderGrid.AllowUserToResizeRows = false;
            this.SkipFolderGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SkipFolderGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.SkipFolderGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.SkipFolderGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.SkipFolderGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.SkipFolderGrid.ColumnHeadersHeight = 20;
            this.SkipFolderGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.SkipFolderGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Enabled,
            this.FolderPath,
            this.Description});
            this.SkipFolderGrid.Location = new System.Drawing.Point(8, 36);
            this.SkipFolderGrid.MultiSelect = false;
            this.SkipFolderGrid.Name = "SkipFolderGrid";
            this.SkipFolderGrid.RowHeadersVisible = false;
            this.SkipFolderGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.SkipFolderGrid.Size = new System.Drawing.Size(469, 279);
            this.SkipFolderGrid.TabIndex = 22;
            this.SkipFolderGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.SkipFolderGrid_CurrentCellDirtyStateChanged);
            this.SkipFolderGrid.SelectionChanged += new System.EventHandler(this.SkipFolderGrid_SelectionChanged_1);
            // 
            // Enabled
            // 
            this.Enabled.DataPropertyName = "enabled";
            this.Enabled.FalseValue = "false";
            this.Enabled.HeaderText = "     Enable";
            this.Enabled.Name = "Enabled";
            this.Enabled.TrueValue = "true";
            this.Enabled.Width = 70;
            // 
            // FolderPath
            // 
            this.FolderPath.DataPropertyName = "folderpath";
            this.FolderPath.HeaderText = "Skip folder path";
            this.FolderPath.Name = "FolderPath";
            this.FolderPath.ReadOnly = true;
            this.FolderPath.Width = 200;
            // 
            // Description
            // 
            this.Description.DataPropertyName = "description";
            this.Description.HeaderText = "Description";
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            this.Description.Width = 197;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.BackColor = System.Drawing.SystemColors.Control;
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBrowse.Location = new System.Drawing.Point(450, 9);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(27, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnLocationRemove
            // 
            this.btnLocationRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLocationRemove.Enabled = false;
            this.btnLocationRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnLocationRemove.Location = new System.Drawing.Point(486, 36);
            this.btnLocationRemove.Name = "btnLocationRemove";
            this.btnLocationRemove.Size = new System.Drawing.Size(75, 23);
            this.btnLocationRemove.TabIndex = 5;
            this.btnLocationRemove.Text = "&Remove";
            this.btnLocationRemove.Click += new System.EventHandler(this.btnLocationRemove_Click);
            // 
            // btnLocationAdd
            // 
            this.btnLocationAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLocationAdd.Enabled = false;
            this.btnLocationAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnLocationAdd.Location = new System.Drawing.Point(486, 9);
            this.btnLocationAdd.Name = "btnLocationAdd";
            this.btnLocationAdd.Size = new System.Drawing.Size(75, 23);
            this.btnLocationAdd.TabIndex = 4;
            this.btnLocationAdd.Text = "&Add";
            this.btnLocationAdd.Click += new System.EventHandler(this.btnLocationAdd_Click);
            // 
            // txtLocationEdit
            // 
            this.txtLocationEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLocationEdit.Location = new System.Drawing.Point(8, 9);
            this.txtLocationEdit.Name = "txtLocationEdit";
            this.txtLocationEdit.Size = new System.Drawing.Size(440, 21);
            this.txtLocationEdit.TabIndex = 1;
            this.txtLocationEdit.TextChanged += new System.EventHandler(this.txtLocationEdit_TextChanged);
            // 
            // PictureBox7
            // 
            this.PictureBox7.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox7.Image")));
            this.PictureBox7.Location = new System.Drawing.Point(6, 16);
            this.PictureBox7.Name = "PictureBox7";
            this.PictureBox7.Size = new System.Drawing.Size(29, 24);
            this.PictureBox7.TabIndex = 41;
            this.PictureBox7.TabStop = false;
            // 
            // dataEntryControl1
            // 
            this.dataEntryControl1.AcceptButton = CYVETO.Framework.WindowsUI.DataEntryButtons.OK;
            this.dataEntryControl1.ApplyButtonEnabled = false;
            this.dataEntryControl1.ApplyButtonVisible = false;
            this.dataEntryControl1.CancelButton = CYVETO.Framework.WindowsUI.DataEntryButtons.Cancel;
            this.dataEntryControl1.CancelButtonEnabled = true;
            this.dataEntryControl1.CancelButtonText = "Cancel";
            this.dataEntryControl1.CancelButtonVisible = true;
            this.dataEntryControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dataEntryControl1.Location = new System.Drawing.Point(0, 475);
            this.dataEntryControl1.Name = "dataEntryControl1";
            this.dataEntryControl1.OKButtonEnabled = true;
            this.dataEntryControl1.OKButtonText = "OK";
            this.dataEntryControl1.OKButtonVisible = true;
            this.dataEntryControl1.Padding = new System.Windows.Forms.Padding(0, 0, 8, 0);
            this.dataEntryControl1.RightMargin = 12;
            this.dataEntryControl1.Size = new System.Drawing.Size(646, 44);
            this.dataEntryControl1.TabIndex = 17;
            // 
            // OptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(646, 519);
            this.Controls.Add(this.dataEntryControl1);
            this.Controls.Add(this.mainTabControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(654, 546);
            this.Name = "OptionsForm";
            this.Text = "OptionsForm";
            this.TransparencyKey = System.Drawing.Color.Red;
            this.Load += new System.EventHandler(this.OptionsForm_Load);
            this.mainTabControl.ResumeLayout(false);
            this.GeneralTabPage.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.SkipFoldersTabPage.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox22)).EndInit();
            this.locationsSettingsPanel.ResumeLayout(false);
            this.locationsSettingsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SkipFolderGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox7)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        
        internal System.Windows.Forms.PictureBox PictureBox7;
        internal System.Windows.Forms.Label Label24;
        internal System.Windows.Forms.PictureBox PictureBox22;
        internal CYVETO.Framework.WindowsUI.DataEntryControl dataEntryControl1;
        private System.Windows.Forms.TabPage GeneralTabPage;
        internal System.Windows.Forms.TabControl mainTabControl;
        private System.Windows.Forms.Panel locationsSettingsPanel;
        private System.Windows.Forms.CheckBox enableAll;
        private System.Windows.Forms.DataGridView SkipFolderGrid;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnLocationRemove;
        private System.Windows.Forms.Button btnLocationAdd;
        private System.Windows.Forms.TextBox txtLocationEdit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Enabled;
        private System.Windows.Forms.DataGridViewTextBoxColumn FolderPath;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkUsageLog;
        private System.Windows.Forms.TabPage SkipFoldersTabPage;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.CheckBox chkShowName;
        private System.Windows.Forms.Label label4;
    }
}
