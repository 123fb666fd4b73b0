/*
 * A Windows Forms window that logs byte buffers passed to AddLog as rows in a grid, labelled TX
 * when built with index 0 and RX otherwise. The Start and Stop buttons act as the on/off switch:
 * AddLog checks whether Start is disabled to decide whether to record. Rows are added on the UI
 * thread through BeginInvoke, and only the newest ten are kept. Save writes the grid to a CSV file
 * through SaveCSV. Exit and closing both hide the form and set this form's slot in Sys.MdfArray to
 * null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
namespace VspdDTU
{
	public class MonitorDataForm : Form
	{
		/// <summary>
		/// Chooses the TX or RX label and which Sys.MdfArray slot is cleared on exit or close.
		/// </summary>
		private int index=0;
        private IContainer components = null;
        private DataGridView dg_MonitorData;
        private Button btn_Start;
        private Button btn_Stop;
        private Button btn_Clear;
        private Button btn_Save;
        private Button btn_Exit;
        private GroupBox gb_DataInfo;
        private TextBox txb_Data;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column5;
        
        public MonitorDataForm(int dgIndex)
		{
			index = dgIndex;
			// Widths are fractions of the grid width, read before InitializeComponent but applied
			// only after it, because the grid columns exist only once it has run. The count comes
			// from the second dimension of Resources.UartDataMonitorForm and must not exceed the
			// five grid columns.
			double[] ks=new double[Resources.UartDataMonitorForm.GetLength(1)];
			for (int i =0;i<ks.Length ;i ++)
			{
				// Each column's fraction is read from the profile key "UartDataMonitorForm_Column"
				// plus its position, with 0.1 passed as the fallback.
				ks[i] =Sys.Profile.GetValue("UartDataMonitorForm_Column"+i.ToString(),0.1f);
			}
			InitializeComponent();
			if (dgIndex == 0)
			{
				txb_Data.Text = "TX";
			}
			else
			{
				txb_Data.Text = "RX";
			}

			for (int i = 0; i < Resources.UartDataMonitorForm.GetLength(1); i++)
			{
				// The grid still has its designer width here because the form is not yet shown, so
				// a fraction of 0.2 gives (int)(0.2 * 684) = 136 pixels.
				dg_MonitorData.Columns[i].Width = (int)(ks[i] * dg_MonitorData.Width);
				dg_MonitorData.Columns[i].Frozen = IniFile.GetValue("Frozen", "Column"+i.ToString());
				dg_MonitorData.Columns[i].Visible = IniFile.GetValue("Visible", "Column"+i.ToString());
			}


		}

		private void btn_Start_Click(object sender, EventArgs e)
		{
			if (Sys.IsDebug) MyDebug.WriteLine("MonitorDataForm");
			// AddLog uses the disabled Start button as its sign that monitoring is on.
			btn_Start.Enabled = false;
            btn_Stop.Enabled = true;
		}

		private void btn_Stop_Click(object sender, EventArgs e)
		{
			 btn_Stop.Enabled=false;
             btn_Start.Enabled=true;
		}

		private void btn_Clear_Click(object sender, EventArgs e)
		{
			dg_MonitorData.Rows.Clear();
            // Save stays disabled until AddLog adds a row again.
            btn_Save.Enabled = false;
		}

		private void btn_Save_Click(object sender, EventArgs e)
		{
			bool isOk=false;
			SaveFileDialog save = new SaveFileDialog();
			// The default name is the TX/RX label followed by the short date, with slashes turned
			// into dashes so the date adds no path separators.
			save.FileName = txb_Data.Text + DateTime.Now.ToShortDateString().Replace('/', '-');
			save.Filter = Resources.FileExtensions;
            if (save.ShowDialog() == DialogResult.OK)
            {
				FileAttributes fileAttributes = File.Exists(save.FileName) ? File.GetAttributes(save.FileName) : FileAttributes.Normal;
                if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
					MessageBox.Show(this,Resources.FileReadonly, Resources.Prompt);
                    return ;
                }
                else
                {
                    // A confirmed overwrite deletes the existing file first, and Cancel returns
                    // without saving.
                    if(File.Exists(save.FileName))
                    {
                       DialogResult dr= MessageBox.Show(this, Resources.FileExistTitle, Resources.Prompt,MessageBoxButtons.OKCancel);
                        if (dr == DialogResult.OK)
                        {
                            if (File.Exists(save.FileName)) 
                                File.Delete(save.FileName);
                        }
                        else
                            return ;
                    }
                }
                // FilterIndex is 1-based; only the first filter entry writes anything, and any
                // other choice saves nothing and shows no message.
                switch (save.FilterIndex)
                {
                    case 1:
                        isOk = SaveCSV(save.FileName);
                        if (isOk) MessageBox.Show(Resources.SaveSuccess, Resources.Prompt);
                        else { MessageBox.Show(Resources.SaveFailed, Resources.Prompt); }

                        break;
                }
            }
        }

		private void btn_Exit_Click(object sender, EventArgs e)
		{
            if (Sys.IsDebug) MyDebug.WriteLine("MonitorDataForm Close");

            if (MessageBox.Show(this, Resources.StopMonitorData, Resources.Prompt, MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // The form is only hidden, not disposed.
                this.Hide();
                Sys.MdfArray[index] = null;
            }
		}

        public void AddLog(bool isCom,byte[] buffer)
        {
            // Buffers that arrive while monitoring is stopped are dropped without being shown.
            if( !btn_Start.Enabled)
            {
                if (Sys.IsDebug) MyDebug.WriteLine("MonitorDataForm AddLog!");
                string str = String.Empty;
                foreach (byte by in buffer)
                {
                    // Each byte becomes two uppercase hex digits with no separator, so { 0x0A,
                    // 0xFF } gives "0AFF"; an empty buffer gives an empty string and a byte count
                    // of "0".
                    str += by.ToString("X2");
                }
                           // AddLog may be called from threads other than the UI thread, so the
                           // grid is changed only inside BeginInvoke.
                           this.BeginInvoke((Action)delegate ()
           {
               // The grid holds at most ten rows: at ten, the oldest row is removed before the new
               // one is added.
               if (dg_MonitorData.Rows.Count < 10)
               {
                   dg_MonitorData.Rows.Add((index == 0) ? "TX" : "RX", DateTime.Now.ToLongTimeString(), isCom ? Resources.COM : Resources.VADP, buffer.Length.ToString(), str);
               }
               else
               {
                   dg_MonitorData.Rows.RemoveAt(0);
                   dg_MonitorData.Rows.Add((index == 0) ? "TX" : "RX", DateTime.Now.ToLongTimeString(), isCom ? Resources.COM : Resources.VADP, buffer.Length.ToString(), str);
               }
               // Scrolls to the newest row.
               dg_MonitorData.FirstDisplayedScrollingRowIndex = dg_MonitorData.RowCount - 1;
               btn_Save.Enabled = true;

           });
            }
        }

		private void MonitorDataForm_FormClosing(object sender, FormClosingEventArgs e)
		{
            if (Sys.IsDebug) MyDebug.WriteLine("MonitorDataForm Close");
            // Cancelling the close keeps this instance alive and hidden, while its Sys.MdfArray
            // slot is set to null.
            this.Hide();
            Sys.MdfArray[index] = null;
            e.Cancel = true;
        }

		private void MonitorDataForm_Load(object sender, EventArgs e)
		{
            // When Sys.isMonitorRertult is false, the form opens already monitoring, so AddLog
            // records at once.
            if ( !Sys.isMonitorRertult)
            {
                btn_Start.Enabled = false;
                btn_Stop.Enabled = true;
            }
        }

		private void dg_MonitorData_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			
		}

		private void dg_MonitorData_CellClick(object sender, DataGridViewCellEventArgs e)
		{

		}

		private void dg_MonitorData_Click(object sender, EventArgs e)
		{
            Point point1 = new Point(MousePosition.X, MousePosition.Y);
            // The grid sits at (0, 0) in the form, so form client coordinates match the grid's
            // coordinates for HitTest.
            Point point2 = this.PointToClient(point1);
            DataGridView.HitTestInfo hitTestInfo = dg_MonitorData.HitTest(point2.X, point2.Y);
            if (hitTestInfo.Type == DataGridViewHitTestType.ColumnHeader)
            {
                if (hitTestInfo.ColumnIndex >= 0)
                {
                    if(dg_MonitorData.Rows.Count >0)
                    {
                        if (Sys.IsDebug) MyDebug.WriteLine(hitTestInfo.ColumnIndex.ToString());
                        // The columns are set to NotSortable, so sorting happens only here, always
                        // in descending order.
                        dg_MonitorData.Sort(dg_MonitorData.Columns[hitTestInfo.ColumnIndex], ListSortDirection.Descending);
                    }
                }
            }
            
		}
		/// <summary>
		/// Returns true once the file is written and false on any exception. The finally block
		/// closes the writer on both paths.
		/// </summary>
		public bool SaveCSV(string fullPath)
		{
			StreamWriter sw = null;
			try
			{
				DataGridViewColumnCollection myDgvCollection = dg_MonitorData.Columns;
				string strLine = "";
				for (int i = 0; i < dg_MonitorData.Columns.Count; i++)
				{
					// The header uses the header text the grid shows. Every field, including the
					// last, is followed by a comma.
					strLine += myDgvCollection[i].HeaderText + ",";
				}

				strLine = strLine + "\r\n";
                FileInfo myFile = new FileInfo(fullPath);
                if (!myFile.Exists)
                    File.Create(fullPath).Close();

                // FileMode.Create empties any existing file, and Encoding.Unicode writes UTF-16
                // with a byte-order mark.
                FileStream fs = new FileStream(fullPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.Unicode);
                sw.Write(strLine);
				//开始写数据
                
				for (int i = 0; i < dg_MonitorData.Rows.Count; i++)
				{
					for (int j = 0; j < dg_MonitorData.Columns.Count; j++)
					{
						// A cell whose value is null writes nothing for that column, not even a
						// comma.
						if (dg_MonitorData.Rows[i].Cells[j].Value != null)
						{
							string str = dg_MonitorData.Rows[i].Cells[j].Value.ToString();
							if (str.Contains(',') || str.Contains('"')
								|| str.Contains('\r') || str.Contains('\n')) //含逗号 引号 换行符的需要放到引号中
							{
								// A value such as a,b is written as "a,b", so the comma inside it
								// does not split the field.
								str = string.Format("\"{0}\"", str);
							}
							sw.Write(str + ",");

						}
					}
					sw.Write("\r\n");
				}
				sw.Flush();
				sw.Close();
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				//出错时也关闭文件
				if (sw != null)
				{
					sw.Close();
				}
			}
		}
		public bool exportExcel()
		{
			return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the grid is anchored on all sides, the Data column fills the remaining
        /// width, and Stop and Save start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.dg_MonitorData = new DataGridView();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.Column3 = new DataGridViewTextBoxColumn();
            this.Column4 = new DataGridViewTextBoxColumn();
            this.Column5 = new DataGridViewTextBoxColumn();
            this.btn_Start = new Button();
            this.btn_Stop = new Button();
            this.btn_Clear = new Button();
            this.btn_Save = new Button();
            this.btn_Exit = new Button();
            this.gb_DataInfo = new GroupBox();
            this.txb_Data = new TextBox();
            ((ISupportInitialize)(this.dg_MonitorData)).BeginInit();
            this.gb_DataInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // dg_MonitorData
            // 
            this.dg_MonitorData.AllowUserToAddRows = false;
            this.dg_MonitorData.AllowUserToDeleteRows = false;
            this.dg_MonitorData.AllowUserToResizeRows = false;
            this.dg_MonitorData.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.dg_MonitorData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dg_MonitorData.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4,
            this.Column5});
            this.dg_MonitorData.Location = new Point(0, 0);
            this.dg_MonitorData.MultiSelect = false;
            this.dg_MonitorData.Name = "dg_MonitorData";
            this.dg_MonitorData.ReadOnly = true;
            this.dg_MonitorData.RowHeadersVisible = false;
            this.dg_MonitorData.RowTemplate.Height = 23;
            this.dg_MonitorData.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dg_MonitorData.Size = new Size(684, 361);
            this.dg_MonitorData.TabIndex = 0;
            this.dg_MonitorData.CellClick += new DataGridViewCellEventHandler(this.dg_MonitorData_CellClick);
            this.dg_MonitorData.CellContentClick += new DataGridViewCellEventHandler(this.dg_MonitorData_CellContentClick);
            this.dg_MonitorData.Click += new EventHandler(this.dg_MonitorData_Click);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Type";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Timestamp";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Api";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "Bytes";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column5
            // 
            this.Column5.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column5.HeaderText = "Data";
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            this.Column5.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // btn_Start
            // 
            this.btn_Start.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_Start.Location = new Point(150, 378);
            this.btn_Start.Name = "btn_Start";
            this.btn_Start.Size = new Size(75, 28);
            this.btn_Start.TabIndex = 2;
            this.btn_Start.Text = "Start";
            this.btn_Start.UseVisualStyleBackColor = true;
            this.btn_Start.Click += new EventHandler(this.btn_Start_Click);
            // 
            // btn_Stop
            // 
            this.btn_Stop.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_Stop.Enabled = false;
            this.btn_Stop.Location = new Point(240, 378);
            this.btn_Stop.Name = "btn_Stop";
            this.btn_Stop.Size = new Size(75, 28);
            this.btn_Stop.TabIndex = 3;
            this.btn_Stop.Text = "Stop";
            this.btn_Stop.UseVisualStyleBackColor = true;
            this.btn_Stop.Click += new EventHandler(this.btn_Stop_Click);
            // 
            // btn_Clear
            // 
            this.btn_Clear.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_Clear.Location = new Point(330, 378);
            this.btn_Clear.Name = "btn_Clear";
            this.btn_Clear.Size = new Size(75, 28);
            this.btn_Clear.TabIndex = 4;
            this.btn_Clear.Text = "Clear";
            this.btn_Clear.UseVisualStyleBackColor = true;
            this.btn_Clear.Click += new EventHandler(this.btn_Clear_Click);
            // 
            // btn_Save
            // 
            this.btn_Save.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_Save.Enabled = false;
            this.btn_Save.Location = new Point(420, 378);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new Size(75, 28);
            this.btn_Save.TabIndex = 5;
            this.btn_Save.Text = "Save";
            this.btn_Save.UseVisualStyleBackColor = true;
            this.btn_Save.Click += new EventHandler(this.btn_Save_Click);
            // 
            // btn_Exit
            // 
            this.btn_Exit.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_Exit.Location = new Point(510, 378);
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.Size = new Size(75, 28);
            this.btn_Exit.TabIndex = 6;
            this.btn_Exit.Text = "Exit";
            this.btn_Exit.UseVisualStyleBackColor = true;
            this.btn_Exit.Click += new EventHandler(this.btn_Exit_Click);
            // 
            // gb_DataInfo
            // 
            this.gb_DataInfo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.gb_DataInfo.Controls.Add(this.txb_Data);
            this.gb_DataInfo.Location = new Point(8, 365);
            this.gb_DataInfo.Name = "gb_DataInfo";
            this.gb_DataInfo.Size = new Size(120, 48);
            this.gb_DataInfo.TabIndex = 1;
            this.gb_DataInfo.TabStop = false;
            this.gb_DataInfo.Text = "Data";
            // 
            // txb_Data
            // 
            this.txb_Data.Location = new Point(10, 18);
            this.txb_Data.Name = "txb_Data";
            this.txb_Data.ReadOnly = true;
            this.txb_Data.Size = new Size(100, 21);
            this.txb_Data.TabIndex = 0;
            this.txb_Data.TabStop = false;
            // 
            // MonitorDataForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(684, 421);
            this.Controls.Add(this.gb_DataInfo);
            this.Controls.Add(this.btn_Exit);
            this.Controls.Add(this.btn_Save);
            this.Controls.Add(this.btn_Clear);
            this.Controls.Add(this.btn_Stop);
            this.Controls.Add(this.btn_Start);
            this.Controls.Add(this.dg_MonitorData);
            this.MinimumSize = new Size(620, 460);
            this.Name = "MonitorDataForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Monitor Data";
            this.FormClosing += new FormClosingEventHandler(this.MonitorDataForm_FormClosing);
            this.Load += new EventHandler(this.MonitorDataForm_Load);
            ((ISupportInitialize)(this.dg_MonitorData)).EndInit();
            this.gb_DataInfo.ResumeLayout(false);
            this.gb_DataInfo.PerformLayout();
            this.ResumeLayout(false);
        }
	}
}
