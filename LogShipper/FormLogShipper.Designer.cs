using System;
using System.Drawing;
using System.Windows.Forms;

namespace LogShipper
{
	public partial class FormLogShipper
	{
		private System.ComponentModel.IContainer components = null;

		private Button buttonUpload;
		private Label labelCategory;
		private Label labelRoomData;
		private Label labelUserIDName;
		private TextBox textBoxRoomData;
		private TextBox textBoxUserIDName;
		private ComboBox comboBoxCategory;
		private Button buttonSelectLogFile;
		private ListBox listBoxSelectedLogFile;
		private TextBox textBoxOutput;
		private Label labelOutput;
		private Button buttonClearOutput;
		private Button buttonCancel;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.buttonUpload = new Button();
			this.labelCategory = new Label();
			this.labelRoomData = new Label();
			this.labelUserIDName = new Label();
			this.textBoxRoomData = new TextBox();
			this.textBoxUserIDName = new TextBox();
			this.comboBoxCategory = new ComboBox();
			this.buttonSelectLogFile = new Button();
			this.listBoxSelectedLogFile = new ListBox();
			this.textBoxOutput = new TextBox();
			this.labelOutput = new Label();
			this.buttonClearOutput = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();

			this.buttonUpload.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.buttonUpload.Location = new Point(430, 455);
			this.buttonUpload.Name = "buttonUpload";
			this.buttonUpload.Size = new Size(103, 31);
			this.buttonUpload.TabIndex = 0;
			this.buttonUpload.Text = "Upload";
			this.buttonUpload.UseVisualStyleBackColor = true;
			this.buttonUpload.Click += new EventHandler(this.buttonUpload_Click);
			
			this.labelCategory.AutoSize = true;
			this.labelCategory.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.labelCategory.Location = new Point(232, 21);
			this.labelCategory.Name = "labelCategory";
			this.labelCategory.Size = new Size(72, 18);
			this.labelCategory.TabIndex = 1;
			this.labelCategory.Text = "Category";

			this.labelRoomData.AutoSize = true;
			this.labelRoomData.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.labelRoomData.Location = new Point(232, 62);
			this.labelRoomData.Name = "labelRoomData";
			this.labelRoomData.Size = new Size(67, 18);
			this.labelRoomData.TabIndex = 2;
			this.labelRoomData.Text = "Room id";

			this.labelUserIDName.AutoSize = true;
			this.labelUserIDName.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.labelUserIDName.Location = new Point(242, 100);
			this.labelUserIDName.Name = "labelUserIDName";
			this.labelUserIDName.Size = new Size(58, 18);
			this.labelUserIDName.TabIndex = 3;
			this.labelUserIDName.Text = "User id";
			
			this.textBoxRoomData.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.textBoxRoomData.Location = new Point(321, 59);
			this.textBoxRoomData.Name = "textBoxRoomData";
			this.textBoxRoomData.Size = new Size(213, 26);
			this.textBoxRoomData.TabIndex = 4;

			this.textBoxUserIDName.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.textBoxUserIDName.Location = new Point(321, 97);
			this.textBoxUserIDName.Name = "textBoxUserIDName";
			this.textBoxUserIDName.Size = new Size(213, 26);
			this.textBoxUserIDName.TabIndex = 5;

			this.comboBoxCategory.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxCategory.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.comboBoxCategory.FormattingEnabled = true;
			this.comboBoxCategory.Location = new Point(321, 21);
			this.comboBoxCategory.Name = "comboBoxCategory";
			this.comboBoxCategory.Size = new Size(213, 26);
			this.comboBoxCategory.TabIndex = 6;
			
			this.buttonSelectLogFile.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.buttonSelectLogFile.Location = new Point(163, 141);
			this.buttonSelectLogFile.Name = "buttonSelectLogFile";
			this.buttonSelectLogFile.Size = new Size(141, 28);
			this.buttonSelectLogFile.TabIndex = 7;
			this.buttonSelectLogFile.Text = "Select log file";
			this.buttonSelectLogFile.UseVisualStyleBackColor = true;
			this.buttonSelectLogFile.Click += new EventHandler(this.buttonSelectLogFile_Click);
			
			this.listBoxSelectedLogFile.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.listBoxSelectedLogFile.FormattingEnabled = true;
			this.listBoxSelectedLogFile.ItemHeight = 18;
			this.listBoxSelectedLogFile.Location = new Point(321, 143);
			this.listBoxSelectedLogFile.Name = "listBoxSelectedLogFile";
			this.listBoxSelectedLogFile.Size = new Size(212, 94);
			this.listBoxSelectedLogFile.TabIndex = 8;

			this.textBoxOutput.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.textBoxOutput.Location = new Point(38, 275);
			this.textBoxOutput.Multiline = true;
			this.textBoxOutput.Name = "textBoxOutput";
			this.textBoxOutput.ReadOnly = true;
			this.textBoxOutput.ScrollBars = ScrollBars.Vertical;
			this.textBoxOutput.Size = new Size(495, 161);
			this.textBoxOutput.TabIndex = 9;

			this.labelOutput.AutoSize = true;
			this.labelOutput.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.labelOutput.Location = new Point(35, 254);
			this.labelOutput.Name = "labelOutput";
			this.labelOutput.Size = new Size(53, 18);
			this.labelOutput.TabIndex = 10;
			this.labelOutput.Text = "Output";

			this.buttonClearOutput.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.buttonClearOutput.Location = new Point(38, 455);
			this.buttonClearOutput.Name = "buttonClearOutput";
			this.buttonClearOutput.Size = new Size(174, 31);
			this.buttonClearOutput.TabIndex = 11;
			this.buttonClearOutput.Text = "Clear output message";
			this.buttonClearOutput.UseVisualStyleBackColor = true;
			this.buttonClearOutput.Click += new EventHandler(this.buttonClearOutput_Click);
			
			this.buttonCancel.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.buttonCancel.Location = new Point(310, 455);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(103, 31);
			this.buttonCancel.TabIndex = 12;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);

			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(576, 498);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonClearOutput);
			this.Controls.Add(this.labelOutput);
			this.Controls.Add(this.textBoxOutput);
			this.Controls.Add(this.listBoxSelectedLogFile);
			this.Controls.Add(this.buttonSelectLogFile);
			this.Controls.Add(this.comboBoxCategory);
			this.Controls.Add(this.textBoxUserIDName);
			this.Controls.Add(this.textBoxRoomData);
			this.Controls.Add(this.labelUserIDName);
			this.Controls.Add(this.labelRoomData);
			this.Controls.Add(this.labelCategory);
			this.Controls.Add(this.buttonUpload);
			this.Name = "FormLogShipper";
			this.Text = "LogShipper-Sync";
			
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
