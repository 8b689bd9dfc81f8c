/*
 * Provides the scan-settings wizard page: two radio buttons choose between the default folder set
 * and a user-edited list of ticked folders, and each change to the mode, the list or its selection
 * reruns setNextButtonEnabledProperty to decide whether Next is allowed. LoadValues fills the mail
 * fields of Context and the folder list from the settings file, and SaveValues writes the mode and
 * every listed folder, with its tick, back to that file. On Back or Next the ticked folders, or
 * the default set, go into Context.directories and are saved. Next then checks read permission on
 * each existing folder and builds a text summary of denied folders, scan folders, active skip
 * folders and file patterns for the scan-ready page.
 */
namespace CYVETO.Diagnostics.Client
{
	using System;
	using System.ComponentModel;
	using System.Configuration;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
    using System.IO;
    using System.Xml;
    using System.Security.Permissions;
    using System.Text;
    using System.Security;
	
	
	
	//This class contains the first page of the wizard ( include: default or custom settings )
	public class PageSettings : CYVETO.Framework.WindowsUI.WizardForms.ContentWizardPage
	{
		/// <summary>
		/// useDefaultSettings starts checked, so a fresh page opens in default mode with the folder
		/// panel disabled. Both radio buttons are internal, so other classes in the assembly can
		/// read the chosen mode.
		/// </summary>
		internal System.Windows.Forms.RadioButton useDefaultSettings;
		internal System.Windows.Forms.RadioButton useCustomSettings;

        //Initialize the components in the first page
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSettings));
            this.lblDefaultSettings = new System.Windows.Forms.Label();
            this.useDefaultSettings = new System.Windows.Forms.RadioButton();
            this.locationsSettingsPanel = new System.Windows.Forms.Panel();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnLocationRemove = new System.Windows.Forms.Button();
            this.btnLocationAdd = new System.Windows.Forms.Button();
            this.txtLocationEdit = new System.Windows.Forms.TextBox();
            this.lblFolders = new System.Windows.Forms.Label();
            this.locations = new System.Windows.Forms.CheckedListBox();
            this.useCustomSettings = new System.Windows.Forms.RadioButton();
            this.lblInfo = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnSkipFolders = new System.Windows.Forms.Button();
            this.locationsSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDefaultSettings
            // 
            this.lblDefaultSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblDefaultSettings.Location = new System.Drawing.Point(64, 200);
            this.lblDefaultSettings.Name = "lblDefaultSettings";
            this.lblDefaultSettings.Size = new System.Drawing.Size(198, 16);
            this.lblDefaultSettings.TabIndex = 3;
            this.lblDefaultSettings.Text = "This is the recommended option.";
            // 
            // useDefaultSettings
            // 
            this.useDefaultSettings.Checked = true;
            this.useDefaultSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.useDefaultSettings.Location = new System.Drawing.Point(32, 176);
            this.useDefaultSettings.Name = "useDefaultSettings";
            this.useDefaultSettings.Size = new System.Drawing.Size(118, 23);
            this.useDefaultSettings.TabIndex = 2;
            this.useDefaultSettings.TabStop = true;
            this.useDefaultSettings.Text = "&Default Settings";
            this.useDefaultSettings.CheckedChanged += new System.EventHandler(this.settings_CheckedChanged);
            // 
            // locationsSettingsPanel
            // 
            this.locationsSettingsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.locationsSettingsPanel.Controls.Add(this.btnBrowse);
            this.locationsSettingsPanel.Controls.Add(this.btnLocationRemove);
            this.locationsSettingsPanel.Controls.Add(this.btnLocationAdd);
            this.locationsSettingsPanel.Controls.Add(this.txtLocationEdit);
            this.locationsSettingsPanel.Controls.Add(this.lblFolders);
            this.locationsSettingsPanel.Controls.Add(this.locations);
            this.locationsSettingsPanel.Enabled = false;
            this.locationsSettingsPanel.Location = new System.Drawing.Point(24, 256);
            this.locationsSettingsPanel.Name = "locationsSettingsPanel";
            this.locationsSettingsPanel.Size = new System.Drawing.Size(584, 176);
            this.locationsSettingsPanel.TabIndex = 5;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.BackColor = System.Drawing.SystemColors.Control;
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBrowse.Location = new System.Drawing.Point(468, 24);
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
            this.btnLocationRemove.Location = new System.Drawing.Point(504, 51);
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
            this.btnLocationAdd.Location = new System.Drawing.Point(504, 24);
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
            this.txtLocationEdit.Location = new System.Drawing.Point(8, 24);
            this.txtLocationEdit.Name = "txtLocationEdit";
            this.txtLocationEdit.Size = new System.Drawing.Size(458, 21);
            this.txtLocationEdit.TabIndex = 1;
            this.txtLocationEdit.TextChanged += new System.EventHandler(this.txtLocationEdit_TextChanged);
            // 
            // lblFolders
            // 
            this.lblFolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFolders.Location = new System.Drawing.Point(8, 8);
            this.lblFolders.Name = "lblFolders";
            this.lblFolders.Size = new System.Drawing.Size(100, 16);
            this.lblFolders.TabIndex = 0;
            this.lblFolders.Text = "Folders:";
            // 
            // locations
            // 
            this.locations.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.locations.CheckOnClick = true;
            this.locations.IntegralHeight = false;
            this.locations.Location = new System.Drawing.Point(8, 51);
            this.locations.Name = "locations";
            this.locations.Size = new System.Drawing.Size(488, 117);
            this.locations.Sorted = true;
            this.locations.TabIndex = 3;
            this.locations.SelectedIndexChanged += new System.EventHandler(this.locations_SelectedIndexChanged);
            this.locations.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.locations_ItemCheck);
            // 
            // useCustomSettings
            // 
            this.useCustomSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.useCustomSettings.Location = new System.Drawing.Point(32, 232);
            this.useCustomSettings.Name = "useCustomSettings";
            this.useCustomSettings.Size = new System.Drawing.Size(126, 23);
            this.useCustomSettings.TabIndex = 4;
            this.useCustomSettings.Text = "&Custom Settings";
            this.useCustomSettings.CheckedChanged += new System.EventHandler(this.settings_CheckedChanged);
            // 
            // lblInfo
            // 
            this.lblInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblInfo.Location = new System.Drawing.Point(32, 112);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(560, 64);
            this.lblInfo.TabIndex = 1;
            this.lblInfo.Text = resources.GetString("lblInfo.Text");
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(168, 56);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(336, 23);
            this.label3.TabIndex = 14;
            this.label3.Text = "Choose the settings for your scan.";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(168, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(336, 23);
            this.label4.TabIndex = 13;
            this.label4.Text = "Scan Settings";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(24, 16);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(80, 64);
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // btnSkipFolders
            // 
            this.btnSkipFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSkipFolders.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSkipFolders.Location = new System.Drawing.Point(492, 232);
            this.btnSkipFolders.Name = "btnSkipFolders";
            this.btnSkipFolders.Size = new System.Drawing.Size(111, 23);
            this.btnSkipFolders.TabIndex = 6;
            this.btnSkipFolders.Text = "Folders to &Skip";
            this.btnSkipFolders.Click += new System.EventHandler(this.btnSkipFolders_Click);
            // 
            // PageSettings
            // 
            this.Controls.Add(this.btnSkipFolders);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblDefaultSettings);
            this.Controls.Add(this.useDefaultSettings);
            this.Controls.Add(this.locationsSettingsPanel);
            this.Controls.Add(this.useCustomSettings);
            this.Controls.Add(this.lblInfo);
            this.Name = "PageSettings";
            this.CancelClicked += new System.ComponentModel.CancelEventHandler(this.PageSettings_CancelClicked);
            this.BackClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageSettings_BackClicked);
            this.NextClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageSettings_NextClicked);
            this.locationsSettingsPanel.ResumeLayout(false);
            this.locationsSettingsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

		}

        //Construction
		public PageSettings()
		{
			//This call is required it is for the "Designer".
			InitializeComponent();
		}

        #region Members
        private Label lblDefaultSettings;
        private Button btnLocationRemove;
        private Button btnLocationAdd;
        private Label lblFolders;
        private TextBox txtLocationEdit;
        private Panel locationsSettingsPanel;
        private Label lblInfo;
        private Button btnBrowse;
        private Label label3;
        private Label label4;
        private PictureBox pictureBox1;
        private Button btnSkipFolders;
        /// <summary>
        /// The list is sorted, so item indices follow alphabetical order rather than the order of
        /// adding, and SaveValues writes the entries in that sorted order.
        /// </summary>
        internal CheckedListBox locations;
        #endregion



        #region Event Handlers

        //A handling method on PageSettings even: ChangeChecked
        private void settings_CheckedChanged(object sender, EventArgs e)
		{
            //Enable or disable the Default and Customsettings
			locationsSettingsPanel.Enabled = useCustomSettings.Checked ? true : false;

            // Both radio buttons share this handler, so a switch raises it twice: once for the
            // button losing its check and once for the one gaining it. The second call sees the
            // final state.
            setNextButtonEnabledProperty();
        }


		#endregion Event Handlers

        //Judge when the Next shuold be enabled or not
		private void setNextButtonEnabledProperty()
		{
			// Default mode always allows Next. Custom mode allows it only when at least one folder
			// is ticked, so three listed folders with none ticked keep Next disabled.
			if ( useCustomSettings.Checked )
			{
                //Check whether there is at least one folder.
                //If not, disable the Next.
                if (  locations.CheckedItems.Count == 0 )
				{
                    this.NextButtonState.Enabled = false;
				}
                else
                {
                    this.NextButtonState.Enabled = true;
                }
			}
			else
			{
                this.NextButtonState.Enabled = true;
			}
		}


        #region Read and Write XML

        //Method:Load Values
        public void LoadValues()
		{
            //Read the Settings.xml, set some controlers according
			try
			{
                //Get Setting.xml
                XmlDocument xmlDoc = new XmlDocument();
                // The file must hold /Settings/Email with From, To, Cc, Bcc and Subject children.
                // A missing element makes SelectSingleNode return null, the InnerText access then
                // throws, and the final catch-all handles it.
                xmlDoc.Load(ClientCommon.SettingsFilePath);

                //Get email Names
                XmlNode emailNode = xmlDoc.SelectSingleNode("/Settings/Email"); 
                    
                //Assign To,CC.BCC....
                Context.emailFrom = emailNode.SelectSingleNode("From").InnerText;
                Context.emailTo = emailNode.SelectSingleNode("To").InnerText;
                Context.emailCC = emailNode.SelectSingleNode("Cc").InnerText;
                Context.emailBCC = emailNode.SelectSingleNode("Bcc").InnerText;
                Context.emailSubject = emailNode.SelectSingleNode("Subject").InnerText;

                // retrieve default directories to search
                locations.Items.Clear();
                // Each Location's text becomes a list item and its active attribute becomes the
                // item's tick. Convert.ToBoolean accepts "true" and "false" in any case and throws
                // FormatException on any other text.
                XmlNodeList directories = xmlDoc.SelectNodes("/Settings/CustomSearchLocations/Location");
                foreach (XmlNode location in directories)
                {
                    locations.Items.Add(location.InnerText, Convert.ToBoolean(location.Attributes["active"].Value));
                }

                //Check mode(Default Or Custom)
                useDefaultSettings.Checked = Convert.ToBoolean(emailNode.SelectSingleNode("/Settings/DefaultScanMode").Attributes["value"].Value);
                // DefaultScanMode is read with an XPath that starts with a slash, so it is found
                // from the document root even though the query is made on emailNode. Setting the
                // custom button to the opposite value keeps exactly one radio checked and, through
                // settings_CheckedChanged, updates the panel and Next.
                useCustomSettings.Checked = !useDefaultSettings.Checked;
            }

            #region exception handle
            //Deal when the file can not be loaded or found
            catch (FileLoadException)
            {
                // For load, not-found and parse errors, ClientCommon.HandleSettingsXmlException
                // runs first and LoadValues is then called again, so the retry depends on that
                // handler leaving a readable file. Access errors and unknown errors only show a
                // warning and leave the fields as far as loading got.
                ClientCommon.HandleSettingsXmlException("The Settings.XML can't be loaded.");
                LoadValues();
            }
            //Deal when can not write to Setting.xml
            catch (UnauthorizedAccessException)
            {
                ClientCommon.WarningMessageBox("Can't access Settings.xml file, please change the permission of the file.");
            }
            catch (FileNotFoundException)
            {
                ClientCommon.HandleSettingsXmlException("The Settings.XML can't be found.");
                LoadValues();
            }
            catch (XmlException)
            {
                ClientCommon.HandleSettingsXmlException("The Settings.XML can't be parsed.");
                LoadValues();
            }
            catch
            {
                ClientCommon.WarningMessageBox("An unknow error is encountered, Diagnostics can't continue to run, please reinstall it.");
            }
            #endregion exception handle

        }

        //Method:Save Email
        public void SaveEmailAddress()
        {
            // save output location and email address
            try
            {
                // Only the From address is written back. The other mail fields and all other
                // sections keep what the file already holds.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(ClientCommon.SettingsFilePath);
                xmlDoc.SelectSingleNode("/Settings/Email/From").InnerText = Context.emailFrom;
                xmlDoc.Save(ClientCommon.SettingsFilePath);
            }
            #region Exception

            //Exceptions
            catch (UnauthorizedAccessException)
            {
                // On access denial the method itself is passed as a ClientCommon.SaveValues
                // delegate, so HandleAccessXmlDeny can run the save again.
                ClientCommon.HandleAccessXmlDeny(new ClientCommon.SaveValues(SaveEmailAddress));
            }
            catch (FileNotFoundException)
            {
                ClientCommon.WarningMessageBox(String.Format(ClientCommon.SaveXmlExceptionTip, "Can't be found"));
            }
            catch (FileLoadException)
            {
                ClientCommon.WarningMessageBox(String.Format(ClientCommon.SaveXmlExceptionTip, "Can't be loaded"));
            }
            catch (XmlException)
            {
                ClientCommon.WarningMessageBox(String.Format(ClientCommon.SaveXmlExceptionTip, "Can't be parsed"));
            }
            catch
            {
                ClientCommon.WarningMessageBox("Encountering An unknown exception when saving your settings.");
            }
            #endregion Exception

        }//End Method

        //Method:Save Values
        public void SaveValues()
        {
            try
            {
                // The file is loaded fresh and only DefaultScanMode and CustomSearchLocations are
                // changed, so other sections such as SkipLocations are written back as they were
                // read.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(ClientCommon.SettingsFilePath);

                //Modify Settings.xml
                //Default or custom?
                xmlDoc.SelectSingleNode("/Settings/DefaultScanMode").Attributes["value"].Value = useDefaultSettings.Checked ? "true" : "false";

                //Build Custom File Areas
                XmlNode locationsNode = xmlDoc.SelectSingleNode("/Settings/CustomSearchLocations");
                // RemoveAll drops every child and attribute of CustomSearchLocations. The loop
                // then rebuilds it from all items, ticked or not, so a list of C:\a (ticked) and
                // D:\b (unticked) becomes two Location elements with active "true" and "false".
                locationsNode.RemoveAll();
                for (int i = 0; i < locations.Items.Count; i++)
                {
                    //Root
                    XmlNode location = xmlDoc.CreateNode(XmlNodeType.Element, "Location", null);

                    //Active
                    XmlAttribute attr = xmlDoc.CreateAttribute("active");
                    attr.Value = locations.GetItemChecked(i) ? "true" : "false";
                    location.Attributes.Append(attr);

                    //Add
                    location.InnerText = locations.Items[i].ToString();
                    locationsNode.AppendChild(location);
                }

                //Save to xml
                xmlDoc.Save(ClientCommon.SettingsFilePath);
            }

            #region exceptions
            catch (UnauthorizedAccessException)
            {
                ClientCommon.HandleAccessXmlDeny(new ClientCommon.SaveValues(SaveValues));
            }
            catch (FileNotFoundException)
            {
                ClientCommon.WarningMessageBox(String.Format(ClientCommon.SaveXmlExceptionTip, "Can't be found"));
            }
            catch (FileLoadException)
            {
                ClientCommon.WarningMessageBox(String.Format(ClientCommon.SaveXmlExceptionTip, "Can't be loaded"));
            }
            catch (XmlException)
            {
                ClientCommon.WarningMessageBox(String.Format(ClientCommon.SaveXmlExceptionTip, "Can't be parsed"));
            }
            catch
            {
                ClientCommon.WarningMessageBox("Encountering An unknown exception when saving your settings.");
            }
            #endregion exceptions
        }

        /// <summary>
        /// Returns a SkipLocations fragment as text, starting with a tab. The fragment is copied
        /// from the file when its opening tag is found, and otherwise built from a fixed set of
        /// folders.
        /// </summary>
        private string GetSkipDefault(string filepath)
        {
            StreamReader reader = new StreamReader(filepath);
            string fileText = reader.ReadToEnd();

            int startpos = fileText.IndexOf("<SkipLocations>");
            int endpos = fileText.IndexOf("</SkipLocations>");
            int size = endpos - startpos;

            string data = "	";
            if (startpos >= 0)
            {
                data = data + fileText.Substring(startpos, size);
                
            }
            else
            {
                data = data + "<SkipLocations>" + "\r\n";
                data = data + "		<Location active=\"true\">" + Path.Combine(Environment.GetEnvironmentVariable("windir"), "Temp") + "</Location>" + "\r\n";
                data = data + "		<Location active=\"true\">" + Path.Combine(Environment.GetEnvironmentVariable("windir"), @"Microsoft.NET\Framework\v2.0.50727\Temporary ASP.NET Files") + "</Location>" + "\r\n";
                data = data + "		<Location active=\"true\">" + Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + "\\Microsoft Visual Studio 8\\SDK</Location>" + "\r\n";

                // Path.Combine with an empty second part returns the Windows directory unchanged.
                // Every direct subfolder whose path contains "$" is added as an active skip
                // location.
                foreach (string folder in Directory.GetDirectories(Path.Combine(Environment.GetEnvironmentVariable("windir"), "")))
                {
                    if (folder.IndexOf("$") > -1)
                    {
                        data = data + "		<Location active=\"true\">" + folder.Trim() + "</Location>" + "\r\n";
                    }
                }

                // This trailing tab indents the closing tag that is appended below.
                data = data + "	";
            }

            reader.Close();

            data = data + "</SkipLocations>" + "\r\n";
            return data;
        }

        #endregion Read and Write XML

		private void btnLocationAdd_Click(object sender, System.EventArgs e)
		{
			// Only folders that exist when Add is pressed are accepted, and a newly added folder
			// starts ticked.
			if( Directory.Exists(txtLocationEdit.Text) )
			{
				locations.Items.Add(txtLocationEdit.Text, true);
				// Clearing the text raises TextChanged, which disables Add again.
				txtLocationEdit.Text = "";
			}
			else
			{
				MessageBox.Show("The directory you have entered could not be found on your system. Please check the name and try again.", Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			// enable/disable the next button
            setNextButtonEnabledProperty();
		}

		private void btnLocationRemove_Click(object sender, System.EventArgs e)
		{
			if ( locations.SelectedItem != null )
			{
				locations.Items.Remove(locations.SelectedItem);
				return;
			}
			
			MessageBox.Show("Please select a directory from the list and try again.", Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void txtLocationEdit_TextChanged(object sender, System.EventArgs e)
		{
			// Add is enabled for any non-empty text; whether the folder exists is checked only
			// when Add is clicked.
			btnLocationAdd.Enabled = (txtLocationEdit.Text != "");
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog browseDialog = new FolderBrowserDialog();

			// Only OK copies the chosen path into the text box, which enables Add. The user still
			// has to press Add to put the folder in the list.
			if( browseDialog.ShowDialog() == DialogResult.OK )
			{
				txtLocationEdit.Text = browseDialog.SelectedPath;
			}
		}

		private void locations_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Remove is usable only while an item is selected. Next is recomputed here because,
			// with CheckOnClick, one click both selects an item and toggles its tick.
			btnLocationRemove.Enabled = (locations.SelectedIndex != -1);

            setNextButtonEnabledProperty();
		}

		#region Click Event on the PageSettings Wizard

        private void PageSettings_CancelClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling is handed to Startup for the whole wizard.
            Startup.Cancel();
        }

        //This function will be called when you click on Back at page 2
        private void PageSettings_BackClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
        {

            //If use the default settings
            if (useDefaultSettings.Checked)
            {
                Context.directories = Context.DefaultDirectories;
            }
            //if use the custom settings
            else if (useCustomSettings.Checked)
            {
                // save the settings
                Context.directories.Clear();

                // Only ticked folders are scanned. Unticked ones stay in the list and in the saved
                // file.
                foreach (string dir in locations.CheckedItems)
                {
                    Context.directories.Add(dir);
                }

                // On Back only custom mode saves. Default mode leaves the file unchanged, while
                // Next saves in both modes.
                SaveValues();
            }

            // Back always returns to the opening page, whichever mode is chosen.
            e.TargetPage = Startup.pageOpen;
        }

        //This function will be called when you click on Next in the page2 (will open the window 3)
        public void PageSettings_NextClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
        {
            //If use the default settings
            if (useDefaultSettings.Checked)
            {
                //Setup the default directory
                Context.directories = Context.DefaultDirectories;
                
                // Saving here records the default mode flag, while the custom folder list is
                // written back unchanged from the control.
                SaveValues();
            }
            else if (useCustomSettings.Checked)
            {
                // save the settings

                Context.directories.Clear();

                foreach (string dir in locations.CheckedItems)
                {
                    Context.directories.Add(dir);
                }

                SaveValues();
            }

            // figure out which folders/files to search

            FileIOPermission fp;

                // make sure we can search these directories
                string deniedList = "";
                // Only folders that exist are checked. Missing folders are skipped here and are
                // also left out of the Folders list below.
                foreach (string dir in Context.directories)
                {
                    if (Directory.Exists(dir))
                    {
                        try
                        {
                            // Demand checks code-access read permission for the folder and throws
                            // SecurityException when the call stack lacks it. Each denied folder
                            // is added on its own tab-indented line.
                            fp = new FileIOPermission(FileIOPermissionAccess.Read, dir);
                            fp.Demand();
                        }
                        catch (SecurityException)
                        {
                            deniedList += "\r\n\t" + dir;
                        }
                    }//End if
                }//End foreach


                // prep summary screen
                string data = "";
                // The error block appears at the top only when at least one folder was denied, and
                // is followed by blank lines before the Folders heading.
                if (deniedList != "")
                {
                    data = data + "ERROR: The following directories could not be access by Diagnostics due to a permissions issue. Please try logging in as an Administrator and try again.";
                    data = data + deniedList;
                    data = data + "\r\n\r\n\r\n";
                }

                data = data + "Folders:";
                foreach (string folder in Context.directories)
                {
                    if (Directory.Exists(folder))
                    {
                        data = data + "\r\n\t" + folder;
                    }
                }

                //Get the path of Settings.xml
                string filePath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\CYVETO\\CYVETO Diagnostics\\Settings.xml"; 

                //Read Settings.xml
                XmlDocument xmlDoc = new XmlDocument();
                // This path is built from the roaming application-data folder rather than from
                // ClientCommon.SettingsFilePath.
                xmlDoc.Load(filePath);
                AppSettingsReader appSettings = new AppSettingsReader();

                
                //Search all node in the xml, you can access to all settings 
                foreach (XmlNode n in xmlDoc.LastChild.ChildNodes)
                {
                    // The loop walks the children of the document's last node, which is the root
                    // element when nothing follows it. Only SkipLocations elements are handled.
                    switch (n.Name)
                    {
                        case "SkipLocations":

                            //skip directories
                            int activeCount = 0;
                            // The first pass counts active Location entries so that the heading is
                            // written only when at least one exists. The second pass also requires
                            // the folder to exist before listing it.
                            foreach (XmlNode o in n.ChildNodes)
                            {
                                if ((o.Name == "Location") && (o.Attributes["active"].Value == "true"))
                                {
                                    activeCount++;
                                }
                            }
                            if (activeCount > 0)
                            {
                                data += "\r\n\r\nSkip Folders:";
                                foreach (XmlNode o in n.ChildNodes)
                                {
                                    if ((o.Name == "Location") && (Directory.Exists(o.InnerText)) && (o.Attributes["active"].Value == "true"))
                                    {
                                        data = data + "\r\n\t" + o.InnerText;
                                    }
                                }
                            }
                            break;
                    }
                }


                // prepare list of files to search
                data += "\r\n\r\nFiles:";
                // Each file pattern returned by Versions.Filters goes on its own tab-indented line
                // under the Files heading.
                foreach (string filter in Versions.Filters(Versions.XmlDocumentObject))
                {
                    data = data + "\r\n\t" + filter;
                }

                // store info for next page
                Startup.pageScanReady.settingsSummary.Text = data;

                // The summary text is placed on the scan-ready page before that page becomes the
                // target, so the page shows it when it opens.
                e.TargetPage = Startup.pageScanReady;

        }


		#endregion Click Event on the PageSettings

        private void locations_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            //Whether the Next Button should enabled ? Judged once the tick has changed.
            if (this.IsHandleCreated)
                this.BeginInvoke(new MethodInvoker(setNextButtonEnabledProperty));
        }

		private void btnSkipFolders_Click(object sender, System.EventArgs e)
		{
			OptionsForm dlg = new OptionsForm();
			// The options dialog opens modally on its second tab, index 1.
			dlg.mainTabControl.SelectedIndex = 1;
			dlg.ShowDialog();
		}




    }
}
