/*
 * Last page of the scan wizard. It tells the user that the wizard is done; while it is shown the
 * wizard's Next button reads Finish and ends the program. Back returns to the submit page, giving
 * the Next button its own text again, and Cancel offers to exit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FuelAdvance.Components.Windows.Wizards;

namespace CYVETO.Diagnostics.Client
{
	public class PageFinish : CYVETO.Framework.WindowsUI.WizardForms.ContentWizardPage
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblInfo;
		/// <summary>
		/// Text of the wizard's Next button before this page relabelled it; null while the
		/// button has its own text.
		/// </summary>
		private string nextButtonText = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PageFinish()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(56, 120);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Finished";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(168, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(400, 23);
			this.label3.TabIndex = 11;
			this.label3.Text = "Thank you for using CYVETO Diagnostics.";
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(168, 32);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(336, 23);
			this.label4.TabIndex = 10;
			this.label4.Text = "Finished";
			// 
			// lblInfo
			// 
			this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblInfo.Location = new System.Drawing.Point(72, 152);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(504, 48);
			this.lblInfo.TabIndex = 1;
			this.lblInfo.Text = "The Diagnostics wizard has finished. Your last report is kept and can be opened " +
				"again with a quick scan next time.\r\n\r\nClick Finish to close the wizard.";
			// 
			// PageFinish
			// 
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblInfo);
			this.Name = "PageFinish";
			this.Size = new System.Drawing.Size(632, 424);
			this.NextClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageFinish_NextClicked);
			this.BackClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageFinish_BackClicked);
			this.CancelClicked += new System.ComponentModel.CancelEventHandler(this.PageFinish_CancelClicked);
			this.PageEntered += new System.EventHandler(this.PageFinish_PageEntered);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The hosting wizard's Next button, or null when the page is not hosted.
		/// </summary>
		private Button WizardNextButton
		{
			get
			{
				if (this.WizardForm == null)
					return null;
				Control[] found = this.WizardForm.Controls.Find("nextButton", true);
				return found.Length > 0 ? found[0] as Button : null;
			}
		}

		private void PageFinish_PageEntered(object sender, System.EventArgs e)
		{
			this.NextButtonState.Enabled = true;
			Button next = WizardNextButton;
			if (next != null && nextButtonText == null)
			{
				nextButtonText = next.Text;
				next.Text = "&Finish";
			}
		}

		private void PageFinish_NextClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
		{
			Application.Exit();
		}

		private void PageFinish_BackClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
		{
			Button next = WizardNextButton;
			if (next != null && nextButtonText != null)
			{
				next.Text = nextButtonText;
			}
			nextButtonText = null;
			e.TargetPage = Startup.pageSubmitPage;
		}

		private void PageFinish_CancelClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Startup.Cancel();
		}
	}
}
