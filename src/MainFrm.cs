/*
 * Main window that builds channels, each a virtual serial port paired with a network connection,
 * and shows them in a grid. Channels live in the static List. Each one is created on the shared
 * FTVSPCControl, and its network side then opens on a background thread. Channel settings are
 * stored as pipe-joined strings in Settings.Default.VspdList. SaveList writes them, and
 * FromSetting parses them both at load and when adding, so the field order in the two must match.
 * A 500 ms timer copies the state of each channel into grid row i from List[i], and SelectedVspd
 * relies on that index match.
 */
using FabulaTech.VSPC;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using VspdDTU.Properties;

namespace VspdDTU
{
    /// <summary>
    /// 主窗口：每一行是一个虚拟串口与一个网络连接组成的通道
    /// </summary>
    public class MainFrm : Form
    {
        /// <summary>
        /// 所有通道
        /// </summary>
        public static List<VspdAndTcpInfo> List = new List<VspdAndTcpInfo>();
        /// <summary>
        /// One control is shared by every channel for creating and deleting ports.
        /// </summary>
        private FTVSPCControl ftvspcControl = new FTVSPCControl();

        private IContainer components = null;
        private DataGridView dg_Vspd;
        private GroupBox gb_Add;
        private Label lbl_ComName;
        private TextBox txb_ComName;
        private Label lbl_BaudRate;
        private ComboBox cmb_BaudRate;
        private Label lbl_DataBits;
        private ComboBox cmb_DataBits;
        private Label lbl_Parity;
        private ComboBox cmb_Parity;
        private Label lbl_StopBits;
        private ComboBox cmb_StopBits;
        private Label lbl_TcpType;
        private ComboBox cmb_TcpType;
        private Label lbl_TargetIP;
        private TextBox txb_TargetIP;
        private Label lbl_TargetPort;
        private TextBox txb_TargetPort;
        private Label lbl_LocalIP;
        private TextBox txb_LocalIP;
        private Label lbl_LocalPort;
        private TextBox txb_LocalPort;
        private Label lbl_WsUrl;
        private TextBox txb_WsUrl;
        private Label lbl_Token;
        private TextBox txb_Token;
        private Button btn_Add;
        private Button btn_Delete;
        private Button btn_Refresh;
        private Button btn_UID;
        private Button btn_TX;
        private Button btn_RX;
        private System.Windows.Forms.Timer timer_Refresh;

        public MainFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 启动时恢复保存的通道
        /// </summary>
        private void MainFrm_Load(object sender, EventArgs e)
        {
            // On a first run there is no saved list yet.
            if (Settings.Default.VspdList == null)
            {
                return;
            }
            foreach (string item in Settings.Default.VspdList)
            {
                // A saved channel whose port can't be created is reported and skipped, but it
                // stays in the saved settings because SaveList isn't called here.
                this.AddVspd(FromSetting(item));
            }
        }

        private void btn_Add_Click(object sender, EventArgs e)
        {
            VspdAndTcpInfo info;
            try
            {
                // The form is turned into the same pipe format FromSetting reads, so one parser
                // serves both paths. Enum names become their integer values, and the type index
                // 0–4 becomes type 1–5; for example, "4 TCP客户端" at index 3 gives type 4. Empty
                // port fields become 0.
                info = FromSetting(string.Join("|", this.txb_ComName.Text, this.cmb_BaudRate.Text,
                    (int)Enum.Parse(typeof(FTVSPCDataBits), this.cmb_DataBits.Text),
                    (int)Enum.Parse(typeof(FTVSPCParity), this.cmb_Parity.Text),
                    (int)Enum.Parse(typeof(FTVSPCStopBits), this.cmb_StopBits.Text),
                    this.cmb_TcpType.SelectedIndex + 1, this.txb_TargetIP.Text, this.txb_TargetPort.Text,
                    this.txb_LocalIP.Text, this.txb_LocalPort.Text, this.txb_WsUrl.Text, this.txb_Token.Text));
            }
            catch (Exception ex)
            {
                // Any parse error, such as a non-numeric baud rate or port, shows a message and
                // adds nothing.
                MessageBox.Show(this, ex.Message, "提示");
                return;
            }
            // Only a channel whose port was created is saved.
            if (this.AddVspd(info))
            {
                this.SaveList();
            }
        }

        /// <summary>
        /// 创建虚拟串口，再在后台打开网络连接
        /// </summary>
        private bool AddVspd(VspdAndTcpInfo info)
        {
            try
            {
                info.InitVspd(this.ftvspcControl);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, info._vspdName + "：" + ex.Message, "提示");
                return false;
            }
            // The channel joins List only after its port exists, which keeps List and the grid
            // rows in step.
            MainFrm.List.Add(info);
            // Data received on the serial side is logged with isCom true, and data received from
            // the network with false.
            info.VspdReceDataChange += (sender, e) => AddLog(true, info._vspdReceData);
            info.BufferReceChange += (sender, e) => AddLog(false, info._tcpReceData);
            // The connection opens off the UI thread so a blocking connect can't freeze the
            // window. IsBackground lets the process exit without waiting for it.
            new Thread(() =>
            {
                try
                {
                    if (info._tcpType == 5)
                    {
                        info.webSocket();
                    }
                    else
                    {
                        info.tcpOpen();
                    }
                }
                catch (Exception ex)
                {
                    // The error text and red colour appear in the status column on the next timer
                    // tick.
                    info._tcpState = ex.Message;
                    info._tcpStateColor = Color.Red;
                }
            })
            {
                IsBackground = true
            }.Start();
            return true;
        }

        /// <summary>
        /// 串口写入的数据（isCom）在 RX 窗口记为 COM、在 TX 窗口记为 VADP，网络来的数据反之
        /// </summary>
        private static void AddLog(bool isCom, byte[] buffer)
        {
            // Each monitor window is created only when first opened, so a null entry is skipped.
            // The RX window gets the flag as given and the TX window gets its inverse.
            Sys.MdfArray[1]?.AddLog(isCom, buffer);
            Sys.MdfArray[0]?.AddLog(!isCom, buffer);
        }

        private void btn_Delete_Click(object sender, EventArgs e)
        {
            VspdAndTcpInfo info = this.SelectedVspd();
            if (info == null)
            {
                return;
            }
            // Deleting the channel's port comes first, and then the list is saved without it. The
            // grid row disappears on the next timer tick.
            info.Delete(this.ftvspcControl);
            MainFrm.List.Remove(info);
            this.SaveList();
        }

        private void btn_Refresh_Click(object sender, EventArgs e)
        {
            this.SelectedVspd()?.refreshWeb();
        }

        private void btn_UID_Click(object sender, EventArgs e)
        {
            this.SelectedVspd()?.mes();
        }

        private void btn_TX_Click(object sender, EventArgs e)
        {
            ShowMonitor(0);
        }

        private void btn_RX_Click(object sender, EventArgs e)
        {
            ShowMonitor(1);
        }

        /// <summary>
        /// Index 0 is the TX window and index 1 the RX window. Each is created once and reused on
        /// later clicks.
        /// </summary>
        private static void ShowMonitor(int index)
        {
            if (Sys.MdfArray[index] == null)
            {
                Sys.MdfArray[index] = new MonitorDataForm(index);
            }
            Sys.MdfArray[index].Show();
            Sys.MdfArray[index].Activate();
        }

        private VspdAndTcpInfo SelectedVspd()
        {
            // Until the timer trims the grid, a row can point past the end of List after a delete,
            // so that row counts as no selection.
            if (this.dg_Vspd.CurrentRow == null || this.dg_Vspd.CurrentRow.Index >= MainFrm.List.Count)
            {
                return null;
            }
            return MainFrm.List[this.dg_Vspd.CurrentRow.Index];
        }

        /// <summary>
        /// 关闭窗口时释放所有通道，保存的列表不变
        /// </summary>
        private void MainFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer is stopped first, so that a tick doesn't read List while it is being
            // emptied.
            this.timer_Refresh.Stop();
            // ToArray lets the loop remove from List. Delete errors are ignored so every remaining
            // channel is still released.
            foreach (VspdAndTcpInfo info in MainFrm.List.ToArray())
            {
                try
                {
                    info.Delete(this.ftvspcControl);
                }
                catch (Exception)
                {
                }
                MainFrm.List.Remove(info);
            }
        }

        private void timer_Refresh_Tick(object sender, EventArgs e)
        {
            // Extra rows are removed from the end, and missing rows are added one per index. With
            // 3 rows and 2 channels, row 2 is removed; with 2 rows and 3 channels, a row is added
            // at i = 2.
            while (this.dg_Vspd.Rows.Count > MainFrm.List.Count)
            {
                this.dg_Vspd.Rows.RemoveAt(this.dg_Vspd.Rows.Count - 1);
            }
            for (int i = 0; i < MainFrm.List.Count; i++)
            {
                VspdAndTcpInfo info = MainFrm.List[i];
                if (i == this.dg_Vspd.Rows.Count)
                {
                    this.dg_Vspd.Rows.Add();
                }
                this.dg_Vspd.Rows[i].SetValues(info._vspdName, info._baudRateStr, info._wordLengthStr, info._parityStr, info._stopBitsStr,
                    info._TcpTypeStr, info._tcpState, info._vspdReceiveSum, info._vspdSendSum);
                // Column 6 is the status column.
                this.dg_Vspd.Rows[i].Cells[6].Style.ForeColor = info._tcpStateColor;
            }
        }

        /// <summary>
        /// 把所有通道按添加顺序保存，每个通道一个字符串
        /// </summary>
        private void SaveList()
        {
            // The field order 0–11 here must match the indexes read in FromSetting.
            StringCollection list = new StringCollection();
            foreach (VspdAndTcpInfo info in MainFrm.List)
            {
                list.Add(string.Join("|", info._vspdName, info._baudRate, info._wordLength, info._parity, info._stopBits, info._tcpType,
                    info._targetIP, info._targetPort, info._localIP, info._localPort, info._wwsUrl, info._token));
            }
            Settings.Default.VspdList = list;
            Settings.Default.Save();
        }

        private static VspdAndTcpInfo FromSetting(string setting)
        {
            // A string with fewer than 12 fields throws an index error. A trailing "|" gives an
            // empty item[11], that is, an empty token.
            string[] item = setting.Split('|');
            VspdAndTcpInfo info = new VspdAndTcpInfo();
            info._vspdName = item[0];
            info._baudRate = int.Parse(item[1]);
            info._wordLength = int.Parse(item[2]);
            info._parity = int.Parse(item[3]);
            info._stopBits = int.Parse(item[4]);
            info._tcpType = int.Parse(item[5]);
            info._targetIP = item[6];
            // An empty port gives 0, and other non-numeric text throws.
            info._targetPort = item[7] == "" ? 0 : int.Parse(item[7]);
            info._localIP = item[8];
            info._localPort = item[9] == "" ? 0 : int.Parse(item[9]);
            info._wwsUrl = item[10];
            info._token = item[11];
            return info;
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
        /// The grid is read-only, with single full-row selection and no user-added rows, so rows
        /// come only from the timer. The timer starts enabled at 500 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.dg_Vspd = new DataGridView();
            this.gb_Add = new GroupBox();
            this.lbl_ComName = new Label();
            this.txb_ComName = new TextBox();
            this.lbl_BaudRate = new Label();
            this.cmb_BaudRate = new ComboBox();
            this.lbl_DataBits = new Label();
            this.cmb_DataBits = new ComboBox();
            this.lbl_Parity = new Label();
            this.cmb_Parity = new ComboBox();
            this.lbl_StopBits = new Label();
            this.cmb_StopBits = new ComboBox();
            this.lbl_TcpType = new Label();
            this.cmb_TcpType = new ComboBox();
            this.lbl_TargetIP = new Label();
            this.txb_TargetIP = new TextBox();
            this.lbl_TargetPort = new Label();
            this.txb_TargetPort = new TextBox();
            this.lbl_LocalIP = new Label();
            this.txb_LocalIP = new TextBox();
            this.lbl_LocalPort = new Label();
            this.txb_LocalPort = new TextBox();
            this.lbl_WsUrl = new Label();
            this.txb_WsUrl = new TextBox();
            this.lbl_Token = new Label();
            this.txb_Token = new TextBox();
            this.btn_Add = new Button();
            this.btn_Delete = new Button();
            this.btn_Refresh = new Button();
            this.btn_UID = new Button();
            this.btn_TX = new Button();
            this.btn_RX = new Button();
            this.timer_Refresh = new System.Windows.Forms.Timer(this.components);
            ((ISupportInitialize)(this.dg_Vspd)).BeginInit();
            this.gb_Add.SuspendLayout();
            this.SuspendLayout();
            // 
            // dg_Vspd
            // 
            this.dg_Vspd.AllowUserToAddRows = false;
            this.dg_Vspd.AllowUserToDeleteRows = false;
            this.dg_Vspd.AllowUserToResizeRows = false;
            this.dg_Vspd.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.dg_Vspd.ColumnCount = 9;
            this.dg_Vspd.Columns[0].HeaderText = "串口";
            this.dg_Vspd.Columns[1].HeaderText = "波特率";
            this.dg_Vspd.Columns[2].HeaderText = "数据位";
            this.dg_Vspd.Columns[3].HeaderText = "校验位";
            this.dg_Vspd.Columns[4].HeaderText = "停止位";
            this.dg_Vspd.Columns[5].HeaderText = "连接类型";
            this.dg_Vspd.Columns[6].HeaderText = "状态";
            this.dg_Vspd.Columns[6].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dg_Vspd.Columns[7].HeaderText = "串口接收";
            this.dg_Vspd.Columns[8].HeaderText = "串口发送";
            this.dg_Vspd.Location = new Point(0, 0);
            this.dg_Vspd.MultiSelect = false;
            this.dg_Vspd.Name = "dg_Vspd";
            this.dg_Vspd.ReadOnly = true;
            this.dg_Vspd.RowHeadersVisible = false;
            this.dg_Vspd.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dg_Vspd.Size = new Size(984, 300);
            this.dg_Vspd.TabIndex = 0;
            // 
            // gb_Add
            // 
            this.gb_Add.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.gb_Add.Controls.Add(this.lbl_ComName);
            this.gb_Add.Controls.Add(this.txb_ComName);
            this.gb_Add.Controls.Add(this.lbl_BaudRate);
            this.gb_Add.Controls.Add(this.cmb_BaudRate);
            this.gb_Add.Controls.Add(this.lbl_DataBits);
            this.gb_Add.Controls.Add(this.cmb_DataBits);
            this.gb_Add.Controls.Add(this.lbl_Parity);
            this.gb_Add.Controls.Add(this.cmb_Parity);
            this.gb_Add.Controls.Add(this.lbl_StopBits);
            this.gb_Add.Controls.Add(this.cmb_StopBits);
            this.gb_Add.Controls.Add(this.lbl_TcpType);
            this.gb_Add.Controls.Add(this.cmb_TcpType);
            this.gb_Add.Controls.Add(this.lbl_TargetIP);
            this.gb_Add.Controls.Add(this.txb_TargetIP);
            this.gb_Add.Controls.Add(this.lbl_TargetPort);
            this.gb_Add.Controls.Add(this.txb_TargetPort);
            this.gb_Add.Controls.Add(this.lbl_LocalIP);
            this.gb_Add.Controls.Add(this.txb_LocalIP);
            this.gb_Add.Controls.Add(this.lbl_LocalPort);
            this.gb_Add.Controls.Add(this.txb_LocalPort);
            this.gb_Add.Controls.Add(this.lbl_WsUrl);
            this.gb_Add.Controls.Add(this.txb_WsUrl);
            this.gb_Add.Controls.Add(this.lbl_Token);
            this.gb_Add.Controls.Add(this.txb_Token);
            this.gb_Add.Location = new Point(8, 306);
            this.gb_Add.Name = "gb_Add";
            this.gb_Add.Size = new Size(968, 112);
            this.gb_Add.TabIndex = 1;
            this.gb_Add.TabStop = false;
            this.gb_Add.Text = "添加虚拟串口";
            // 
            // lbl_ComName
            // 
            this.lbl_ComName.Location = new Point(8, 22);
            this.lbl_ComName.Size = new Size(60, 20);
            this.lbl_ComName.Text = "串口名";
            // 
            // txb_ComName
            // 
            this.txb_ComName.Location = new Point(70, 20);
            this.txb_ComName.Name = "txb_ComName";
            this.txb_ComName.Size = new Size(110, 21);
            this.txb_ComName.Text = "COM5";
            // 
            // lbl_BaudRate
            // 
            this.lbl_BaudRate.Location = new Point(196, 22);
            this.lbl_BaudRate.Size = new Size(60, 20);
            this.lbl_BaudRate.Text = "波特率";
            // 
            // cmb_BaudRate
            // 
            this.cmb_BaudRate.Items.AddRange(new object[] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" });
            this.cmb_BaudRate.Location = new Point(258, 20);
            this.cmb_BaudRate.Name = "cmb_BaudRate";
            this.cmb_BaudRate.Size = new Size(110, 20);
            this.cmb_BaudRate.Text = "9600";
            // 
            // lbl_DataBits
            // 
            this.lbl_DataBits.Location = new Point(384, 22);
            this.lbl_DataBits.Size = new Size(60, 20);
            this.lbl_DataBits.Text = "数据位";
            // 
            // cmb_DataBits
            // 
            this.cmb_DataBits.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_DataBits.Items.AddRange(Enum.GetNames(typeof(FTVSPCDataBits)));
            this.cmb_DataBits.Location = new Point(446, 20);
            this.cmb_DataBits.Name = "cmb_DataBits";
            this.cmb_DataBits.Size = new Size(130, 20);
            this.cmb_DataBits.SelectedIndex = 3;
            // 
            // lbl_Parity
            // 
            this.lbl_Parity.Location = new Point(592, 22);
            this.lbl_Parity.Size = new Size(50, 20);
            this.lbl_Parity.Text = "校验位";
            // 
            // cmb_Parity
            // 
            this.cmb_Parity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_Parity.Items.AddRange(Enum.GetNames(typeof(FTVSPCParity)));
            this.cmb_Parity.Location = new Point(644, 20);
            this.cmb_Parity.Name = "cmb_Parity";
            this.cmb_Parity.Size = new Size(130, 20);
            this.cmb_Parity.SelectedIndex = 0;
            // 
            // lbl_StopBits
            // 
            this.lbl_StopBits.Location = new Point(780, 22);
            this.lbl_StopBits.Size = new Size(50, 20);
            this.lbl_StopBits.Text = "停止位";
            // 
            // cmb_StopBits
            // 
            this.cmb_StopBits.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_StopBits.Items.AddRange(Enum.GetNames(typeof(FTVSPCStopBits)));
            this.cmb_StopBits.Location = new Point(832, 20);
            this.cmb_StopBits.Name = "cmb_StopBits";
            this.cmb_StopBits.Size = new Size(128, 20);
            this.cmb_StopBits.SelectedIndex = 0;
            // 
            // lbl_TcpType
            // 
            this.lbl_TcpType.Location = new Point(8, 52);
            this.lbl_TcpType.Size = new Size(60, 20);
            this.lbl_TcpType.Text = "连接类型";
            // 
            // cmb_TcpType
            // 
            this.cmb_TcpType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_TcpType.Items.AddRange(new object[] { "1 UDP服务器", "2 UDP客户端", "3 TCP服务端", "4 TCP客户端", "5 WebSocket" });
            this.cmb_TcpType.Location = new Point(70, 50);
            this.cmb_TcpType.Name = "cmb_TcpType";
            this.cmb_TcpType.Size = new Size(110, 20);
            this.cmb_TcpType.SelectedIndex = 2;
            // 
            // lbl_TargetIP
            // 
            this.lbl_TargetIP.Location = new Point(196, 52);
            this.lbl_TargetIP.Size = new Size(60, 20);
            this.lbl_TargetIP.Text = "目标IP";
            // 
            // txb_TargetIP
            // 
            this.txb_TargetIP.Location = new Point(258, 50);
            this.txb_TargetIP.Name = "txb_TargetIP";
            this.txb_TargetIP.Size = new Size(110, 21);
            this.txb_TargetIP.Text = "127.0.0.1";
            // 
            // lbl_TargetPort
            // 
            this.lbl_TargetPort.Location = new Point(384, 52);
            this.lbl_TargetPort.Size = new Size(60, 20);
            this.lbl_TargetPort.Text = "目标端口";
            // 
            // txb_TargetPort
            // 
            this.txb_TargetPort.Location = new Point(446, 50);
            this.txb_TargetPort.Name = "txb_TargetPort";
            this.txb_TargetPort.Size = new Size(130, 21);
            this.txb_TargetPort.Text = "8000";
            // 
            // lbl_LocalIP
            // 
            this.lbl_LocalIP.Location = new Point(592, 52);
            this.lbl_LocalIP.Size = new Size(50, 20);
            this.lbl_LocalIP.Text = "本机IP";
            // 
            // txb_LocalIP
            // 
            this.txb_LocalIP.Location = new Point(644, 50);
            this.txb_LocalIP.Name = "txb_LocalIP";
            this.txb_LocalIP.Size = new Size(130, 21);
            this.txb_LocalIP.Text = "本机IP";
            // 
            // lbl_LocalPort
            // 
            this.lbl_LocalPort.Location = new Point(780, 52);
            this.lbl_LocalPort.Size = new Size(50, 20);
            this.lbl_LocalPort.Text = "本机端口";
            // 
            // txb_LocalPort
            // 
            this.txb_LocalPort.Location = new Point(832, 50);
            this.txb_LocalPort.Name = "txb_LocalPort";
            this.txb_LocalPort.Size = new Size(128, 21);
            this.txb_LocalPort.Text = "8001";
            // 
            // lbl_WsUrl
            // 
            this.lbl_WsUrl.Location = new Point(8, 82);
            this.lbl_WsUrl.Size = new Size(60, 20);
            this.lbl_WsUrl.Text = "WebSocket";
            // 
            // txb_WsUrl
            // 
            this.txb_WsUrl.Location = new Point(70, 80);
            this.txb_WsUrl.Name = "txb_WsUrl";
            this.txb_WsUrl.Size = new Size(506, 21);
            this.txb_WsUrl.Text = "ws://127.0.0.1:9000/";
            // 
            // lbl_Token
            // 
            this.lbl_Token.Location = new Point(592, 82);
            this.lbl_Token.Size = new Size(50, 20);
            this.lbl_Token.Text = "Token";
            // 
            // txb_Token
            // 
            this.txb_Token.Location = new Point(644, 80);
            this.txb_Token.Name = "txb_Token";
            this.txb_Token.Size = new Size(316, 21);
            // 
            // btn_Add
            // 
            this.btn_Add.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_Add.Location = new Point(8, 426);
            this.btn_Add.Name = "btn_Add";
            this.btn_Add.Size = new Size(75, 28);
            this.btn_Add.Text = "添加";
            this.btn_Add.Click += new EventHandler(this.btn_Add_Click);
            // 
            // btn_Delete
            // 
            this.btn_Delete.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_Delete.Location = new Point(98, 426);
            this.btn_Delete.Name = "btn_Delete";
            this.btn_Delete.Size = new Size(75, 28);
            this.btn_Delete.Text = "删除";
            this.btn_Delete.Click += new EventHandler(this.btn_Delete_Click);
            // 
            // btn_Refresh
            // 
            this.btn_Refresh.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_Refresh.Location = new Point(188, 426);
            this.btn_Refresh.Name = "btn_Refresh";
            this.btn_Refresh.Size = new Size(75, 28);
            this.btn_Refresh.Text = "刷新";
            this.btn_Refresh.Click += new EventHandler(this.btn_Refresh_Click);
            // 
            // btn_UID
            // 
            this.btn_UID.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_UID.Location = new Point(278, 426);
            this.btn_UID.Name = "btn_UID";
            this.btn_UID.Size = new Size(75, 28);
            this.btn_UID.Text = "UID";
            this.btn_UID.Click += new EventHandler(this.btn_UID_Click);
            // 
            // btn_TX
            // 
            this.btn_TX.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_TX.Location = new Point(368, 426);
            this.btn_TX.Name = "btn_TX";
            this.btn_TX.Size = new Size(75, 28);
            this.btn_TX.Text = "TX";
            this.btn_TX.Click += new EventHandler(this.btn_TX_Click);
            // 
            // btn_RX
            // 
            this.btn_RX.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btn_RX.Location = new Point(458, 426);
            this.btn_RX.Name = "btn_RX";
            this.btn_RX.Size = new Size(75, 28);
            this.btn_RX.Text = "RX";
            this.btn_RX.Click += new EventHandler(this.btn_RX_Click);
            // 
            // timer_Refresh
            // 
            this.timer_Refresh.Enabled = true;
            this.timer_Refresh.Interval = 500;
            this.timer_Refresh.Tick += new EventHandler(this.timer_Refresh_Tick);
            // 
            // MainFrm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(984, 462);
            this.Controls.Add(this.btn_RX);
            this.Controls.Add(this.btn_TX);
            this.Controls.Add(this.btn_UID);
            this.Controls.Add(this.btn_Refresh);
            this.Controls.Add(this.btn_Delete);
            this.Controls.Add(this.btn_Add);
            this.Controls.Add(this.gb_Add);
            this.Controls.Add(this.dg_Vspd);
            this.MinimumSize = new Size(1000, 500);
            this.Name = "MainFrm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VspdDTU";
            this.FormClosing += new FormClosingEventHandler(this.MainFrm_FormClosing);
            this.Load += new EventHandler(this.MainFrm_Load);
            ((ISupportInitialize)(this.dg_Vspd)).EndInit();
            this.gb_Add.ResumeLayout(false);
            this.gb_Add.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
