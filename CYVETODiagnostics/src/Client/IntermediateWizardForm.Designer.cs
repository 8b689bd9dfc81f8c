namespace CYVETO.Diagnostics.Client
{
    partial class IntermediateWizardForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.lblVersionType = new System.Windows.Forms.Label();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // fileMenuItem
            // 
            this.menuFuncProvider.SetMenuFunction(this.fileMenuItem, CYVETO.Framework.WindowsUI.MenuFunctions.None);
            this.fileMenuItem.Visible = false;
            // 
            // helpMenuItem
            // 
            this.menuFuncProvider.SetMenuFunction(this.helpMenuItem, CYVETO.Framework.WindowsUI.MenuFunctions.None);
            this.helpMenuItem.Visible = false;
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.lblVersionType);
            this.bottomPanel.Location = new System.Drawing.Point(0, 422);
            this.bottomPanel.Controls.SetChildIndex(this.versionStatusCtrl, 0);
            this.bottomPanel.Controls.SetChildIndex(this.lblVersionType, 0);
            // 
            // ctlStatusBar
            // 
            this.ctlStatusBar.Location = new System.Drawing.Point(0, 470);
            // 
            // toolsMenuItem
            // 
            this.menuFuncProvider.SetMenuFunction(this.toolsMenuItem, CYVETO.Framework.WindowsUI.MenuFunctions.None);
            // 
            // versionStatusCtrl
            // 
            this.versionStatusCtrl.ProductDownloadID = "15CO";
            // 
            // lblVersionType
            // 
            this.lblVersionType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVersionType.BackColor = System.Drawing.Color.Transparent;
            this.lblVersionType.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersionType.Location = new System.Drawing.Point(214, 14);
            this.lblVersionType.Name = "lblVersionType";
            this.lblVersionType.Size = new System.Drawing.Size(164, 19);
            this.lblVersionType.TabIndex = 45;
            this.lblVersionType.Text = "VersionType";
            this.lblVersionType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // IntermediateWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 494);
            this.MainMenuStrip = this.menuStrip1;
            this.Menu = null;
            this.Name = "IntermediateWizardForm";
            this.SmallFooterLogoVisible = true;
            this.Text = "IntermediateWizardForm";
            this.VersionPanelVisible = true;
            this.Load += new System.EventHandler(this.IntermediateWizardForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.IntermediateWizardForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.IntermediateWizardForm_FormClosing);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.Label lblVersionType;
    }
}
