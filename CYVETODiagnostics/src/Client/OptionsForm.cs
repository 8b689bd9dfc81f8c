/*
 * Loads the skip-folder list and two yes/no options from the settings XML, lets the user edit them
 * on the form, and writes them back when OK is pressed. The DataTable dt is the single store for
 * the folder rows: GetSetting fills it from the file and binds it to the grid, the Add and Remove
 * buttons change it through the grid, and SaveSetting rewrites the file from it. The three-state
 * enableAll box and the grid's check column are kept in step by FoldersSetAll (rows to box) and
 * AllSetFolders (box to rows). After saving, the two options are also copied into static fields on
 * Startup.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using CYVETO.Framework.WindowsUI;

namespace CYVETO.Diagnostics.Client
{
    public partial class OptionsForm : BaseForm
    {
        /// <summary>
        /// Column names "enabled", "folderpath" and "description" must match the DataPropertyName
        /// of the grid columns and the names used in GetSetting and SaveSetting.
        /// </summary>
        public DataTable dt = new DataTable();
        public OptionsForm()
        {
            InitializeComponent();
            dt.Columns.Add("enabled", typeof(bool));
            dt.Columns.Add("folderpath");
            dt.Columns.Add("description");
            // The columns must exist before GetSetting adds rows, so this call has to stay after
            // the three Columns.Add lines.
            GetSetting();
            SkipFolderGrid.AutoGenerateColumns = false;           
            dataEntryControl1.OKClicked += new EventHandler(dataEntryControl1_OKClicked);
            dataEntryControl1.CancelClicked += new EventHandler(dataEntryControl1_CancelClicked);
        } 
        #region EventHandle
        private void dataEntryControl1_CancelClicked(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The file is written first; the Startup flags are then set from the same checkbox values,
        /// so the running program and the saved file agree.
        /// </summary>
        private void dataEntryControl1_OKClicked(object sender, EventArgs e)
        {
            SaveSetting();
            SetSendUsageInfo();
            SetIsShowNameOnVote();
        }
        /// <summary>
        /// Copies the usage checkbox into Startup.bolSendUsageInfo and returns the value it stored.
        /// </summary>
        private bool SetSendUsageInfo()
        {
            if (chkUsageLog.Checked)
            {
                Startup.bolSendUsageInfo = true;
            }
            else
            {
                Startup.bolSendUsageInfo = false;
            }
            return Startup.bolSendUsageInfo;
        }

        private bool SetIsShowNameOnVote()
        {
            if (chkShowName.Checked)
            {
                Startup.bolIsShowVoteName = true;
            }
            else
            {
                Startup.bolIsShowVoteName = false;
            }
            return Startup.bolIsShowVoteName;
        }

        /// <summary>
        /// Works in the opposite direction to SetSendUsageInfo: the given value is written both to
        /// Startup and to the checkbox.
        /// </summary>
        private bool GetSendUsageInfo(bool check)
        {
            Startup.bolSendUsageInfo = check;
            chkUsageLog.Checked = check;
            return check;
        }

        private bool GetIsShowNameOnVote(bool check)
        {
            Startup.bolIsShowVoteName = check;
            chkShowName.Checked = check;
            return check;
        }
        #endregion
        #region Read and save setting in xml file
        private void GetSetting()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the load does not fetch external DTDs or entities named in the
                // file.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(ClientCommon.SettingsFilePath);
                XmlNodeList folderPaths = xmlDoc.SelectNodes("/Settings/SkipLocations/Location");
                // Clearing first means a second call, such as after Reset, replaces the rows
                // instead of appending to them.
                dt.Clear();
                DataRow dr;
                foreach (XmlNode node in folderPaths)
                {
                    dr = dt.NewRow();
                    // Only the exact text "true" enables a row; "True", "1" or any other value
                    // gives false. A missing attribute throws and ends in the final catch.
                    dr["enabled"] = node.Attributes["active"].Value == "true" ? true : false;
                    dr["folderpath"] = node.InnerText;
                    dr["description"] = node.Attributes["description"].Value;
                    dt.Rows.Add(dr);
                }
                this.SkipFolderGrid.DataSource = dt;
                // Runs after the grid is bound because FoldersSetAll reads the grid's cells, not
                // dt.
                enableAll.CheckState = FoldersSetAll();
                chkUsageLog.Checked = (xmlDoc.SelectSingleNode("/Settings/AutoSendInfo").Attributes["value"].Value == "true" ? true : false);
                chkShowName.Checked = (xmlDoc.SelectSingleNode("/Settings/ShowNameOnVote").Attributes["value"].Value == "true" ? true : false);
            }
            catch (FileLoadException)
            {
                ClientCommon.HandleSettingsXmlException("The Settings.XML can't be loaded.");
                // After the handler returns, the whole read is attempted again from the start.
                GetSetting();
            }
            catch (UnauthorizedAccessException)
            {
                ClientCommon.WarningMessageBox("Can't access Settings.xml file, please change the permission of the file.");
            }
            catch (FileNotFoundException)
            {
                ClientCommon.HandleSettingsXmlException("The Settings.XML can't be found.");
                GetSetting();
            }
            catch (XmlException)
            {
                ClientCommon.HandleSettingsXmlException("The Settings.XML can't be parsed.");
                GetSetting();
            }
            catch
            {
                ClientCommon.WarningMessageBox("An unknow error is encountered, Diagnostics can't continue to run, please reinstall it.");
            }
        }

        private void SaveSetting()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(ClientCommon.SettingsFilePath);
                XmlNode UpdateSkipLocationsNode = xmlDoc.SelectSingleNode("/Settings/SkipLocations");
                // RemoveAll drops every child and attribute of SkipLocations, so the loop below
                // rebuilds the full list from dt.
                UpdateSkipLocationsNode.RemoveAll();
                XmlNode node;
                XmlAttribute activeAttr, descriptionAttr;
                foreach (DataRow dr in dt.Rows)
                {
                    node = xmlDoc.CreateNode(System.Xml.XmlNodeType.Element, "Location", null);
                    node.InnerText = dr["folderpath"].ToString();
                    activeAttr = xmlDoc.CreateAttribute("active");
                    // Boolean.ToString gives "True" or "False"; lowering it produces the exact
                    // "true" that GetSetting tests for.
                    activeAttr.Value = Convert.ToBoolean(dr["enabled"]).ToString().ToLower();
                    descriptionAttr = xmlDoc.CreateAttribute("description");
                    descriptionAttr.Value = dr["description"].ToString();
                    node.Attributes.Append(activeAttr);
                    node.Attributes.Append(descriptionAttr);
                    UpdateSkipLocationsNode.AppendChild(node);
                }
                xmlDoc.SelectSingleNode("/Settings/AutoSendInfo").Attributes["value"].Value = chkUsageLog.Checked.ToString().ToLower();
                xmlDoc.SelectSingleNode("/Settings/ShowNameOnVote").Attributes["value"].Value = chkShowName.Checked.ToString().ToLower();
                xmlDoc.Save(ClientCommon.SettingsFilePath);
            }
            catch (UnauthorizedAccessException)
            {
                // SaveSetting itself is passed as a delegate, so the handler has a way to run the
                // save again.
                ClientCommon.HandleAccessXmlDeny(new ClientCommon.SaveValues(SaveSetting));
            }
            catch (FileNotFoundException)
            {
                ClientCommon.WarningMessageBox(string.Format(ClientCommon.SaveXmlExceptionTip, "Can't be found"));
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
        }
        #endregion        

        #region Location Functions

        /// <summary>
        /// Show browse for folder dialog.
        /// </summary>
        /// <param name="sender">Sender control.</param>
        /// <param name="e">Event arguments.</param>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog browseDialog = new FolderBrowserDialog();

            browseDialog.ShowNewFolderButton = false;
            browseDialog.Description = "&Select a folder to skip scan";

            if (browseDialog.ShowDialog() == DialogResult.OK)
            {
                this.txtLocationEdit.Text = browseDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Add a location to SkipLocationList.
        /// </summary>
        /// <param name="sender">Sender control.</param>
        /// <param name="e">Event arguments.</param>       
        private void btnLocationAdd_Click(object sender, EventArgs e)
        {
            // Only a folder that exists when Add is pressed is accepted; a path already in the
            // list is not checked for and is added again.
            if (Directory.Exists(this.txtLocationEdit.Text))
            {
                DataRow dr = dt.NewRow();
                dr["enabled"] = true;
                dr["folderpath"] = txtLocationEdit.Text;
                dr["description"] = "";
                dt.Rows.Add(dr);
                this.SkipFolderGrid.DataSource = dt;
                // Clearing the box raises TextChanged, which disables Add until new text is typed.
                this.txtLocationEdit.Text = "";
            }
            else
            {
                MessageBox.Show("The directory you have entered could not be found on your system. Please check the name and try again.", Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // Recomputed in both branches, since a new row is always enabled and may change an
            // all-off list to mixed.
            enableAll.CheckState = FoldersSetAll();
        }

        /// <summary>
        /// Remove a location from SkipLocationList.
        /// </summary>
        /// <param name="sender">Sender control.</param>
        /// <param name="e">Event arguments.</param>
        private void btnLocationRemove_Click(object sender, EventArgs e)
        {
            // MultiSelect is off in the grid, so at most one row is selected and only that row is
            // removed.
            if (this.SkipFolderGrid.SelectedRows.Count > 0)
            {
                this.SkipFolderGrid.Rows.Remove(this.SkipFolderGrid.SelectedRows[0]);
            }
            else
            {
                MessageBox.Show("Please select a directory from the list and try again.", Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            enableAll.CheckState = FoldersSetAll();
        }

        /// <summary>
        /// Enable or disable the locationAdd button.
        /// </summary>
        /// <param name="sender">Sender control.</param>
        /// <param name="e">Event arguments.</param>
        private void txtLocationEdit_TextChanged(object sender, EventArgs e)
        {
            // Any non-empty text, even spaces, enables Add; btnLocationAdd_Click checks that the
            // folder exists.
            this.btnLocationAdd.Enabled = (!(this.txtLocationEdit.Text == ""));
        }
        #endregion

        private void OptionsForm_Load(object sender, EventArgs e)
        {
            this.Text = string.Format("Options - {0} {1}", Application.ProductName, new Version(Application.ProductVersion).ToString(2));
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            if (ClientCommon.ConfirmMessageBox("This operation will use the default settings for Diagnostics, all your previous settings will be lost.\nDo you want to continue?") == DialogResult.No)
            {
                return;
            }
            Updater.setDefaultSetting();
            // Rereads the settings file so the grid, enableAll and both checkboxes show whatever
            // it holds after the reset call.
            GetSetting();
        }

        private void SkipFolderGrid_SelectionChanged(object sender, EventArgs e)
        {
            if (SkipFolderGrid.SelectedRows.Count > 0)
            {
                this.btnLocationRemove.Enabled = true;
            }
            else
            {
                this.btnLocationRemove.Enabled = false;
            }
        }

        /// <summary>
        /// Fires on user clicks and also when code assigns CheckState, but only when Checked
        /// changes; Indeterminate counts as checked for that property.
        /// </summary>
        private void enableAll_CheckedChanged(object sender, EventArgs e)
        {
            AllSetFolders(enableAll.CheckState);
        }

        /// <summary>
        /// Returns Checked when no row is false, Unchecked when no row is true, and Indeterminate
        /// when rows are mixed or the list is empty. Example: rows true, true, false give trueCount =
        /// 2 and falseCount = 1, so no branch applies and the result stays Indeterminate.
        /// </summary>
        private CheckState FoldersSetAll()
        {
            CheckState cs = CheckState.Indeterminate;
            int trueCount = 0;
            int falseCount = 0;
            // The loop runs over dt but indexes the grid, so it relies on the grid having one row
            // for each row in dt.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (SkipFolderGrid.Rows[i].Cells[0].Value.ToString().ToLower() == "true")
                {
                    trueCount++;
                }
                if (SkipFolderGrid.Rows[i].Cells[0].Value.ToString().ToLower() == "false")
                {
                    falseCount++;
                }
            }
            if (trueCount == 0)
            {
                cs = CheckState.Unchecked;
            }
            if (falseCount == 0)
            {
                cs = CheckState.Checked;
            }
            // Checked last so an empty list, which passes both earlier tests, ends as
            // Indeterminate rather than Checked.
            if (trueCount == 0 && falseCount == 0)
            {
                cs = CheckState.Indeterminate;
            }
            return cs;
        }

        /// <summary>
        /// Indeterminate leaves every row unchanged. When FoldersSetAll sets the box, the state it
        /// sets already matches the rows, so this call only changes values after a user click.
        /// </summary>
        private void AllSetFolders(CheckState cs)
        {
            if (cs == CheckState.Checked)
            {
                for (int i = 0; i < SkipFolderGrid.Rows.Count; i++)
                {
                    SkipFolderGrid.Rows[i].Cells[0].Value = true;
                }
            }
            if (cs == CheckState.Unchecked)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    SkipFolderGrid.Rows[i].Cells[0].Value = false;
                }
            }           
        }

        /// <summary>
        /// A check-box cell keeps its new value pending until the edit is committed; committing
        /// here puts the value into the cell and row at once, so FoldersSetAll counts the new
        /// state.
        /// </summary>
        private void SkipFolderGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (SkipFolderGrid.IsCurrentCellDirty)
            {
                SkipFolderGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                enableAll.CheckState = FoldersSetAll();
            }
        }

        /// <summary>
        /// Remove is enabled exactly while a row is selected.
        /// </summary>
        private void SkipFolderGrid_SelectionChanged_1(object sender, EventArgs e)
        {
            if (SkipFolderGrid.SelectedRows.Count > 0)
            {
                this.btnLocationRemove.Enabled = true;
            }
            else
            {
                this.btnLocationRemove.Enabled = false;
            }
        }

        /// <summary>
        /// A click on a checked three-state box steps it to Indeterminate; this turns that step
        /// into Unchecked, so user clicks alternate between all on and all off, and that change
        /// raises CheckedChanged, which clears every row.
        /// </summary>
        private void enableAll_Click(object sender, EventArgs e)
        {
            if (enableAll.CheckState == CheckState.Indeterminate)
            {
                enableAll.CheckState = CheckState.Unchecked;
            }
        }
    }
}
