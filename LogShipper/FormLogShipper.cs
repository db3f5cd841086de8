/*
 * Builds an upload request from user input. The user picks a category, types room and user text,
 * and chooses log files, which the list box holds as LogFileData items. Upload checks each input,
 * then passes the file paths, a timestamp and the constant server address to
 * Program.UploadFileAsync. Output appends status lines to the read-only box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LogShipper
{
	public partial class FormLogShipper : Form
	{
		private OpenFileDialog selectLogFileDialog;

		public FormLogShipper()
		{
			InitializeComponent();
			InitializeCategory();
			InitializeSelectLogFileDialog();
		}

		private void InitializeCategory()
		{
			foreach (var category in Definition.categoryList)
			{
				this.comboBoxCategory.Items.Add(category);
			}
		}

		private void InitializeSelectLogFileDialog()
		{
			this.selectLogFileDialog = new OpenFileDialog();
			this.selectLogFileDialog.Multiselect = true;
		}

		private void buttonSelectLogFile_Click(object sender, EventArgs e)
		{
			DialogResult result = this.selectLogFileDialog.ShowDialog();
			if (result == DialogResult.OK)
			{
				try
				{
					// A new selection replaces the earlier one instead of adding to it.
					this.listBoxSelectedLogFile.Items.Clear();
					string[] files = this.selectLogFileDialog.FileNames;
					foreach (var file in files)
					{
						LogFileData logFileData = new LogFileData(System.IO.Path.GetFileName(file), file);
						this.listBoxSelectedLogFile.Items.Add(logFileData);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show("Failed to select log files. Exception: " + ex.Message);
				}
			}
		}

		public void Output(string message)
		{
			// The line break goes only between messages, so the box never starts with an empty
			// line.
			if (this.textBoxOutput.Text.Length == 0)
			{
				this.textBoxOutput.Text = message;
			}
			else
			{
				this.textBoxOutput.AppendText("\r\n" + message);
			}
		}

		private void buttonUpload_Click(object sender, EventArgs e)
		{
			// The checks run in field order; the first empty field shows a message and cancels the
			// upload.
			var category = this.comboBoxCategory.Text;
			if (string.IsNullOrEmpty(category))
			{
				MessageBox.Show("Please select category.");
				return;
			}

			var roomData = this.textBoxRoomData.Text;
			if (string.IsNullOrEmpty(roomData))
			{
				MessageBox.Show("Please enter server and room id.");
				return;
			}

			var userIDName = this.textBoxUserIDName.Text;
			if (string.IsNullOrEmpty(userIDName))
			{
				MessageBox.Show("Please enter user id and name.");
				return;
			}

			List<string> logFilePathList = new List<string>();
			// buttonSelectLogFile_Click adds every list item as a LogFileData, so this cast holds.
			foreach (LogFileData logFileData in this.listBoxSelectedLogFile.Items)
			{
				logFilePathList.Add(logFileData.filePath);
			}
			if (logFilePathList.Count == 0)
			{
				MessageBox.Show("Please select log files.");
				return;
			}

			Program.UploadFileAsync(Definition.serverUrl, category, roomData, DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss"), userIDName, logFilePathList.ToArray());
		}
		
		private void buttonClearOutput_Click(object sender, EventArgs e)
		{
			this.textBoxOutput.Text = "";
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			Application.Exit();
		}
	}
}
