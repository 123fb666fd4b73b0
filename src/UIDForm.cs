/*
 * Dialog for a channel's DEV number. It opens filled with the last saved number. Unless it is
 * read-only, OK builds a command with VspdAndTcpInfo.GetMasterCmd using code 0x01 and sends it on
 * the channel's WebSocket. The number is then stored as LastDevice and the dialog closes with OK.
 * Enter acts as OK, and Escape or Cancel closes with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VspdDTU.Properties;
using WebSocketSharp;

namespace VspdDTU
{
    /// <summary>
    /// 输入设备卡片上的DEV号，通过WebSocket发送给中转服务器
    /// </summary>
    public class UIDForm : Form
    {
        private WebSocket ws;
        private bool isReadOnly;
        private IContainer components = null;
        private Label lbl_DevNumber;
        private TextBox txb_DevNumber;
        private Button btn_OK;
        private Button btn_Cancel;

        /// <param name="ws">通道的WebSocket</param>
        /// <param name="isReadOnly">true——只显示DEV号，不发送</param>
        public UIDForm(WebSocket ws, bool isReadOnly)
        {
            InitializeComponent();
            this.ws = ws;
            this.isReadOnly = isReadOnly;
            this.txb_DevNumber.Text = Settings.Default.LastDevice;
            this.txb_DevNumber.ReadOnly = isReadOnly;
        }

        private void btn_OK_Click(object sender, EventArgs e)
        {
            if (!this.isReadOnly)
            {
                byte[] cmd;
                try
                {
                    // Any exception from building the command is reported as an invalid DEV
                    // number, and the dialog stays open.
                    cmd = VspdAndTcpInfo.GetMasterCmd(0x01, this.txb_DevNumber.Text, null);
                }
                catch (Exception)
                {
                    MessageBox.Show(this, "DEV号应为十六进制数（00-FF）", "提示");
                    return;
                }
                this.ws.Send(cmd);
                // The setting is written after the send, so the stored number is the one sent
                // last.
                Settings.Default.LastDevice = this.txb_DevNumber.Text;
                Settings.Default.Save();
            }
            // Setting DialogResult closes the modal dialog. In read-only mode OK only closes it.
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbl_DevNumber = new Label();
            this.txb_DevNumber = new TextBox();
            this.btn_OK = new Button();
            this.btn_Cancel = new Button();
            this.SuspendLayout();
            // 
            // lbl_DevNumber
            // 
            this.lbl_DevNumber.Location = new Point(12, 18);
            this.lbl_DevNumber.Size = new Size(60, 20);
            this.lbl_DevNumber.Text = "DEV号";
            // 
            // txb_DevNumber
            // 
            this.txb_DevNumber.Location = new Point(78, 15);
            this.txb_DevNumber.Name = "txb_DevNumber";
            this.txb_DevNumber.Size = new Size(150, 21);
            this.txb_DevNumber.TabIndex = 0;
            // 
            // btn_OK
            // 
            this.btn_OK.Location = new Point(72, 52);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new Size(75, 28);
            this.btn_OK.TabIndex = 1;
            this.btn_OK.Text = "确定";
            this.btn_OK.Click += new EventHandler(this.btn_OK_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = DialogResult.Cancel;
            this.btn_Cancel.Location = new Point(156, 52);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new Size(75, 28);
            this.btn_Cancel.TabIndex = 2;
            this.btn_Cancel.Text = "取消";
            // 
            // UIDForm
            // 
            this.AcceptButton = this.btn_OK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new Size(244, 92);
            this.Controls.Add(this.lbl_DevNumber);
            this.Controls.Add(this.txb_DevNumber);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.btn_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UIDForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "UID";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
