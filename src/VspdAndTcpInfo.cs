/*
 * Bridges one virtual serial port with one network channel, chosen by tcpType: 1 UDP server, 2 UDP
 * client, 3 TCP server, 4 TCP client, 5 WebSocket. Bytes read from the port are counted and passed
 * to SocketSendByte. Bytes arriving from the network are written into the port, added to
 * _vspdSendSum and published through _tcpReceData. Property setters raise change events that
 * listeners use to refresh their views, often from worker threads. InitVspd must create the port
 * before any network path writes to ftvspcPort, and Delete removes the port and then closes the
 * network side for the current tcpType. connState, _targetSocket and clientConnectionItems are
 * shared between the connect, accept, receive and send paths.
 */
using FabulaTech.VSPC;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using WebSocketSharp;

namespace VspdDTU
{
    public partial class VspdAndTcpInfo
    {
        #region 参数
        /// <summary>
        /// 串口类控件
        /// </summary>
        public FTVSPCPort ftvspcPort;

        //是否显示监听状态
        private bool isMonitor = true;

        private int vspdID;
        private string vspdName;

        public int _vspdID
        {
            get { return vspdID; }
            set { vspdID = value; }
        }
        public string _vspdName
        {
            get { return vspdName; }
            set { vspdName = value; }
        }

        /// <summary>
        /// Byte totals for the virtual port: the receive total counts bytes read from the port in
        /// ftvspcPort_OnRxChar, and the send total counts bytes the network receive paths write
        /// into it.
        /// </summary>
        private long vspdReceiveSum;
        private long vspdSendSum;
        public long _vspdReceiveSum
        {
            get
            {
                return vspdReceiveSum;
            }

            set
            {
                // An equal value returns early, so no event fires. A negative value is clamped to
                // 0, so with a current total of 10, setting -5 stores 0 and still raises
                // VspdReceiveSumChange.
                if (this.vspdReceiveSum == value)
                    return;
                if (value < 0)
                {
                    this.vspdReceiveSum = 0;
                }
                else
                {
                    this.vspdReceiveSum = value;
                }
                OnVspdReceiveSumChange(new EventArgs());
            }
        }
        /// <summary>
        /// Unlike the receive total, the send total raises no event and does not clamp negative
        /// values.
        /// </summary>
        public long _vspdSendSum { get { return vspdSendSum; } set { vspdSendSum = value; } }

        //监听状态变换设置方法
        public bool _isMonitor { get { return isMonitor; } set { isMonitor = value; } }

        /// <summary>
        /// Port settings kept as ints. InitVspd casts them straight to the library enums, and the
        /// port change handlers below overwrite them.
        /// </summary>
        private int baudRate;
        private int stopBits;
        private int parity;
        private int wordLength;
        private bool isVspdOpen;

        public int _baudRate { get { return baudRate; } set { baudRate = value; } }
        public int _stopBits { get { return stopBits; } set { stopBits = value; } }
        public int _parity { get { return parity; } set { parity = value; } }
        public int _wordLength { get { return wordLength; } set { wordLength = value; } }
        public bool _isVspdOpen { get { return isVspdOpen; } set { isVspdOpen = value; } }

        /// <summary>
        /// 获取波特率字符串
        /// </summary>
        public string _baudRateStr
        {
            get
            {
                return baudRate.ToString();
            }
        }
        /// <summary>
        /// 获取停止位字符串
        /// </summary>
        public string _stopBitsStr
        {
            get
            {
                // Any value other than 1, 15 or 2, including 0 for an unset field, yields the same
                // name as 1.
                switch (this.stopBits)
                {
                    case 1:
                        return "FTVSPCStopBits1";
                    case 15:
                        return "FTVSPCStopBits15";
                    case 2:
                        return "FTVSPCStopBits2";
                    default:
                        return "FTVSPCStopBits1";
                }
            }
        }
        /// <summary>
        /// 获取校验位字符串
        /// </summary>
        public string _parityStr
        {
            get
            {
                // Values 0 to 4 map to the five parity names. Anything else reports the same name
                // as 0.
                switch (this.parity)
                {
                    case 0:
                        return "FTVSPCParityNone";
                    case 1:
                        return "FTVSPCParityOdd";
                    case 2:
                        return "FTVSPCParityEven";
                    case 3:
                        return "FTVSPCParityMark";
                    case 4:
                        return "FTVSPCParitySpace";
                    default:
                        return "FTVSPCParityNone";
                }

            }
        }
        /// <summary>
        /// 获取数据位字符
        /// </summary>
        public string _wordLengthStr
        {
            get
            {
                // Values 5 to 8 map to data-bit names. Anything else, including 0 for an unset
                // field, reports 8.
                switch (this.wordLength)
                {
                    case 5:
                        return "FTVSPCDataBits5";
                    case 6:
                        return "FTVSPCDataBits6";
                    case 7:
                        return "FTVSPCDataBits7";
                    case 8:
                        return "FTVSPCDataBits8";
                    default:
                        return "FTVSPCDataBits8";
                }
            }
        }
        private byte[] vspdReceData;
        private string vspdRemarks;

        public byte[] _vspdReceData
        {
            get
            {
                return vspdReceData;
            }

            set
            {
                // This is a reference comparison. Assigning the same array instance raises
                // nothing, but a new array with identical bytes still raises VspdReceDataChange.
                if (this.vspdReceData == value)
                    return;
                this.vspdReceData = value;
                this.OnVspdReceDataChange(new EventArgs());

            }
        }
        public string _vspdRemarks { get { return vspdRemarks; } set { vspdRemarks = value; } }


        public int _comNum
        {
            get
            {
                // Returns -1 before a name is set. Otherwise it parses everything after the first
                // three characters, so "COM7" gives 7. A tail that is not digits makes
                // Convert.ToInt32 throw FormatException.
                if (this.vspdName == null)
                {
                    return -1;
                }
                return Convert.ToInt32(vspdName.Substring(3));
            }
        }

        /// <summary>
        /// 初始化虚拟串口-监听串口
        /// </summary>
        /// <returns>true——初始化成功；false——初始化失败</returns>
        public bool InitVspd(FTVSPCControl fTVSPC)
        {
            // The port object is created once and reused on later calls, so each call re-applies
            // the stored settings to the same instance before the port is created.
            if (this.ftvspcPort == null)
            {
                this.ftvspcPort = new FTVSPCPort();
            }
            this.ftvspcPort.BaudRate = (uint)baudRate;
            this.ftvspcPort.DataBits = (FTVSPCDataBits)wordLength;
            this.ftvspcPort.Parity = (FTVSPCParity)parity;
            this.ftvspcPort.StopBits = (FTVSPCStopBits)stopBits;

            //创建虚拟串口
            this.ftvspcPort.CreatePort(vspdName, "");
            // Handlers are attached after CreatePort and before Open so the open event can set
            // isVspdOpen. Each call adds one more subscription per event, and DelVspd removes one
            // of each.
            ftvspcPort.OnOpen += new FTVSPCPort.OnOpenHandler(ftvspcPort_OnOpen);
            ftvspcPort.OnRxChar += new FTVSPCPort.OnRxCharHandler(ftvspcPort_OnRxChar);
            ftvspcPort.OnClose += ftvspcPort_OnClose;
            ftvspcPort.OnBaudRate += ftvspcPort_OnBaudRate;
            ftvspcPort.OnDataBits += ftvspcPort_OnDataBits;
            ftvspcPort.OnParity += ftvspcPort_OnParity;
            ftvspcPort.OnStopBits += ftvspcPort_OnStopBits;
            //打开串口监听
            return this.ftvspcPort.Open();
        }
        /// <summary>
        /// 删除虚拟串口
        /// </summary>
        /// <returns>true——删除成功；false——删除失败</returns>
        public bool DelVspd(FTVSPCControl fTVSPC)
        {
            // Requires InitVspd to have run, because ftvspcPort is used without a null check. The
            // handlers are detached before closing so that no later port event reaches this
            // object.
            ftvspcPort.OnOpen -= ftvspcPort_OnOpen;
            ftvspcPort.OnRxChar -= ftvspcPort_OnRxChar;
            ftvspcPort.OnClose -= ftvspcPort_OnClose;
            ftvspcPort.OnBaudRate -= ftvspcPort_OnBaudRate;
            ftvspcPort.OnDataBits -= ftvspcPort_OnDataBits;
            ftvspcPort.OnParity -= ftvspcPort_OnParity;
            ftvspcPort.OnStopBits -= ftvspcPort_OnStopBits;
            //关闭串口监听
            ftvspcPort.ClosePort();
            // The emulator for this port name is released through the control passed in. The
            // method reports true whatever ClosePort or ReleaseEmulator did.
            fTVSPC.ReleaseEmulator(vspdName);
            return true;
        }

        /// <summary>
        /// 监听串口打开事件
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="Path"></param>
        private void ftvspcPort_OnOpen(uint pid, string Path)
        {
            // isVspdOpen gates ftvspcPort_OnRxChar. Data signalled before the open event, or after
            // the close event, is not read.
            isVspdOpen = true;
        }
        /// <summary>
        /// 监听串口关闭事件
        /// </summary>
        private void ftvspcPort_OnClose()
        {
            isVspdOpen = false;
        }
        /// <summary>
        /// 监听波特率改变
        /// </summary>
        /// <param name="Value"></param>
        private void ftvspcPort_OnBaudRate(uint Value)
        {
            // This handler and the three below overwrite the stored settings when the port reports
            // a change. They raise no event, so the display strings show the new values only when
            // they are next read.
            baudRate = (int)Value;
        }
        /// <summary>
        /// 监听数据位改变
        /// </summary>
        /// <param name="Value"></param>
        private void ftvspcPort_OnDataBits(FTVSPCDataBits Value)
        {
            wordLength = (int)Value;
        }
        /// <summary>
        /// 监听校验位改变
        /// </summary>
        /// <param name="Value"></param>
        private void ftvspcPort_OnParity(FTVSPCParity Value)
        {
            parity = (int)Value;
        }
        /// <summary>
        /// 监听停止位改变
        /// </summary>
        /// <param name="Value"></param>
        private void ftvspcPort_OnStopBits(FTVSPCStopBits Value)
        {
            stopBits = (int)Value;
        }
        /// <summary>
        /// 监听收到数据
        /// </summary>
        private void ftvspcPort_OnRxChar()
        {

            if (!isVspdOpen)
            {
                return;
            }
            // Reads exactly the InQue count into a buffer of that size. If InQue is 0, a
            // zero-length array goes through the same counting, publishing and sending steps.
            uint countToRead = ftvspcPort.InQue;
            byte[] buffer = new byte[countToRead];
            ftvspcPort.ReadData(buffer, (uint)buffer.Length);
            // Bytes read from the virtual port go to the network and count in the receive total.
            _vspdReceiveSum += buffer.Length;
            // A new array is assigned on every read, so VspdReceDataChange fires before the bytes
            // are sent on. An exception thrown while sending is not caught in this handler.
            this._vspdReceData = buffer;
            SocketSendByte(buffer);
        }

        /// <summary>
        /// 向串口发送数据
        /// </summary>
        /// <param name="buffer"></param>
        private void ftvspcSendData(byte[] buffer)
        {
            //获取发送无响应计数
            int countToRead = buffer.Length;
            // Copies the input into a new array before writing, so WriteData does not receive the
            // caller's array. The send total grows by the full input length.
            List<byte> buffer4send = new List<byte>();
            for (int i = 0; i < countToRead; i++)
            {
                buffer4send.Add(buffer[i]);
            }

            this.ftvspcPort.WriteData(buffer4send.ToArray(), (uint)buffer.Length);
            _vspdSendSum = _vspdSendSum + countToRead;
        }

        #endregion
        #region VSPD独有参数
        #endregion
        #region TCP独有参数
        /// <summary>
        /// Network settings. tcpType selects the channel in every branch of this class: 1 UDP
        /// server, 2 UDP client, 3 TCP server, 4 TCP client, 5 WebSocket.
        /// </summary>
        private int tcpType;
        private string targetIp;
        private int targetPort;
        private string localIP;
        private int localPort;
        private bool isTorravo;
        private string wwsUrl;
        private string token;
        private string orgID;

        public int _tcpType { get { return tcpType; } set { tcpType = value; } }

        public string _targetIP { get { return targetIp; } set { targetIp = value; } }
        public int _targetPort { get { return targetPort; } set { targetPort = value; } }
        public string _localIP
        {
            get
            {
                return localIP;
            }
            set
            {
                localIP = value;
            }
        }
        public int _localPort { get { return localPort; } set { localPort = value; } }
        public bool _isTorravo { get { return isTorravo; } set { isTorravo = value; } }
        public string _wwsUrl { get { return wwsUrl; } set { wwsUrl = value; } }
        public string _token { get { return token; } set { token = value; } }
        public string _orgID { get { return orgID; } set { orgID = value; } }

        private long tcpReceiveSum;
        private long tcpSendSum;

        //接收线程、发送和监听线程同时使用，所以用线程安全的字典
        private IDictionary<string, Socket> clientConnectionItems = new ConcurrentDictionary<string, Socket>();
        /// <summary>
        /// _targetSocket is the listening socket for type 3 and the connected socket for type 4.
        /// _localSocket is overwritten by each client Recv starts on, so it holds the latest
        /// accepted client.
        /// </summary>
        public Socket _targetSocket;
        public Socket _localSocket;
        /// <summary>
        /// connState drives the TCP receive loops and the client connect loops. Clearing it lets
        /// Recv and TcpClientReceiveDataThread exit after their current Receive returns.
        /// </summary>
        private bool connState = false;
        private string tcpState;
        /// <summary>
        /// A 2 MB buffer reused by TcpClientReceiveDataThread. OpenUDP replaces it with a new
        /// array.
        /// </summary>
        private byte[] bufferRece = new byte[1024 * 1024 * 2];
        private Thread ReceiveData;
        private Socket udpSocketClient;
        /// <summary>
        /// The UDP peer endpoint. ReceiveFrom overwrites it with each sender's address, and type 1
        /// replies to whatever address it holds.
        /// </summary>
        private EndPoint ep;

        public long _tcpReceiveSum
        {

            get
            {
                return tcpReceiveSum;
            }

            set
            {
                // Uses the same early-return and clamp-to-zero rules as _vspdReceiveSum, but
                // raises TcpReceiveSumChange.
                if (this.tcpReceiveSum == value)
                    return;
                if (value < 0)
                {
                    this.tcpReceiveSum = 0;
                }
                else
                {
                    this.tcpReceiveSum = value;
                }
                OnTcpReceiveSumChange(new EventArgs());
            }
        }
        public long _tcpSendSum
        {

            get
            {
                return tcpSendSum;
            }

            set
            {
                tcpSendSum = value;
            }
        }


        /// <summary>
        /// 获取tcp设备类型字符串
        /// </summary>
        public string _TcpTypeStr
        {
            get
            {
                // Returns display text for tcpType values 1 to 4. Type 5 and any unknown value get
                // the generic label.
                if (this.tcpType == 1)
                {
                    return "UDP服务器";
                }

                else if (this.tcpType == 2)
                {
                    return "UDP客户端";
                }
                else if (this.tcpType == 3)
                {
                    return "TCP服务端";
                }
                else if (this.tcpType == 4)
                {
                    return "TCP客户端";
                }
                else
                {
                    return "连接类型";
                }
            }
        }

        public bool _connState
        {
            get
            {
                return connState;
            }
            set
            {
                // Raises ConnStateChange only on a real change. Receive and connect threads set
                // this property, so handlers can run off the UI thread.
                if (this.connState == value)
                    return;
                this.connState = value;
                OnConnStateChange(new EventArgs());
            }
        }
        public string _tcpState
        {
            get
            {
                return tcpState;
            }

            set
            {
                // Uses string equality, so setting the same status text again raises nothing.
                if (this.tcpState == value)
                {
                    return;

                }
                this.tcpState = value;
                OnTcpStateChange(new EventArgs());
            }
        }
        /// <summary>
        /// Set next to the status text but raises no event of its own, so subscribers read it when
        /// other events fire.
        /// </summary>
        public Color _tcpStateColor { get; set; }


        private byte[] tcpReceData;
        public byte[] _tcpReceData
        {
            get
            {
                return tcpReceData;
            }

            set
            {
                // The receive loops publish new arrays built with Take().ToArray(), so each of
                // their receives passes this reference check and raises BufferReceChange.
                if (this.tcpReceData == value)
                    return;

                this.tcpReceData = value;


                // Network data raises BufferReceChange; serial data raises VspdReceDataChange.
                OnBufferReceChange(new EventArgs());
            }
        }
        #endregion

        #region 新加的

        /// <summary>
        /// Holds the accept thread in server mode, or the reconnect thread started by ResetConn.
        /// tcpClose clears the reference.
        /// </summary>
        private Thread TcpClientResetConn;
        /// <summary>
        /// 数据改变事件
        /// </summary>
        public event EventHandler VspdReceiveSumChange;
        /// <summary>
        /// Each event is raised by its matching On... method below, which does nothing when there
        /// are no subscribers.
        /// </summary>
        public event EventHandler VspdReceDataChange;
        public event EventHandler VspdConfigChange;
        public event EventHandler BufferReceChange;
        public event EventHandler ConnStateChange;
        public event EventHandler TcpReceiveSumChange;
        public event EventHandler TcpStateChange;
        public event EventHandler TcpClientReconnect;
        #endregion

        #region 触发事件的实现部分
        /// <summary>
        /// 显示收到的Buffer改变，触发此事件
        /// </summary>
        /// <param name="eventArgs">传递的参数</param>
        private void OnBufferReceChange(EventArgs eventArgs)
        {
            // With no subscribers the event is null and nothing happens. The other On... methods
            // follow the same pattern.
            if (BufferReceChange != null)
            {
                BufferReceChange(this, eventArgs);
            }
        }
        /// <summary>
        /// 显示当前连接状态改变事件，触发此事件
        /// </summary>
        /// <param name="eventArgs">传递的参数</param>
        private void OnConnStateChange(EventArgs eventArgs)
        {
            if (ConnStateChange != null)
            {
                ConnStateChange(this, eventArgs);
            }
        }

        /// <summary>
        /// 虚拟串口接收字节总数改变，触发此事件
        /// </summary>
        /// <param name="eventArgs">传递的参数</param>
        private void OnVspdReceiveSumChange(EventArgs eventArgs)
        {
            if (VspdReceiveSumChange != null)
            {
                VspdReceiveSumChange(this, eventArgs);
            }
        }
        private void OnVspdReceDataChange(EventArgs eventArgs)
        {
            if (VspdReceDataChange != null)
            {
                VspdReceDataChange(this, eventArgs);
            }
        }
        private void OnVspdConfigChange(EventArgs eventArgs)
        {
            if (VspdConfigChange != null)
            {
                VspdConfigChange(this, eventArgs);
            }
        }
        /// <summary>
        /// TCP接字节总数改变，触发此事件
        /// </summary>
        /// <param name="eventArgs">传递的参数</param>
        private void OnTcpReceiveSumChange(EventArgs eventArgs)
        {
            if (TcpReceiveSumChange != null)
            {
                TcpReceiveSumChange(this, eventArgs);
            }
        }
        /// <summary>
        /// Tcp当前状态改变事件，触发此事件
        /// </summary>
        /// <param name="eventArgs">传递的参数</param>
        private void OnTcpStateChange(EventArgs eventArgs)
        {
            if (TcpStateChange != null)
            {
                TcpStateChange(this, eventArgs);
            }
        }


        private void OnTcpClientReconnect(EventArgs eventArgs)
        {
            if (TcpClientReconnect != null)
            {
                TcpClientReconnect(this, eventArgs);
            }
        }
        #endregion
        #region TCP转串口
        public bool tcpOpen()
        {
            // Dispatches on tcpType. Types 1 and 2 share OpenUDP, which branches again. Type 4
            // runs WatchConnecting on the calling thread, so tcpOpen returns only after a connect
            // succeeds. Type 5 starts nothing here; webSocket does that.
            if (this.tcpType == 1)
            {
                OpenUDP();
            }
            else if (this.tcpType == 2)
            {
                OpenUDP();
            }
            else if (this.tcpType == 3)
            {
                OpenServer();
            }
            else if (this.tcpType == 4)
            {
                WatchConnecting();
            }
            // The result reports whether this object is present in MainFrm.List.
            return MainFrm.List.IndexOf(this) != -1;
        }
        public void tcpClose()
        {
            //关闭Tcp监听
            this._connState = false;
            //关闭Socket
            if (this._targetSocket != null)
            {
                // Shutdown and Close make a Receive that is blocked on this socket throw, which
                // ends TcpClientReceiveDataThread's loop.
                this._targetSocket.Shutdown(SocketShutdown.Both);
                this._targetSocket.Close();
                TcpClientResetConn = null;

            }
            //关闭由监听Tcp连接 产生的客户端，Socket
            if (ReceiveData != null)
            {
                // Only the reference is cleared. The receive thread ends through connState or the
                // closed socket.
                ReceiveData = null;
            }
            if (this._localSocket != null)
            {
                this._localSocket.Shutdown(SocketShutdown.Both);
                this._localSocket.Close();
            }

        }
        public void closeTcpServer()
        {
            // Recv removes each closed client from the dictionary, so a copy is enumerated.
            foreach (var item in this.clientConnectionItems.Values.ToList())
            {
                // Closing each client makes its blocked Receive throw, so that client's Recv exits
                // and removes its own entry.
                if (item != null)
                {
                    item.Shutdown(SocketShutdown.Both);
                    item.Close();
                }
            }
            if (ReceiveData != null)
            {
                ReceiveData = null;
            }
            // Clearing connState also stops any Recv loop at its next check.
            this._connState = false;
            //关闭监听Socket，ConnServer随之结束
            if (this._targetSocket != null)
            {
                this._targetSocket.Close();
            }
        }

        public void closeTcpClient()
        {
            // Delete uses this method for types 1, 2 and 4. Each socket that exists is closed: the
            // UDP socket, the connected client socket, and the last server client.
            if (this.udpSocketClient != null)
            {
                this.udpSocketClient.Close();
            }
            //关闭Socket
            if (this._targetSocket != null)
            {
                this._targetSocket.Shutdown(SocketShutdown.Both);
                this._targetSocket.Close();

            }
            if (ReceiveData != null)
            {
                ReceiveData = null;
            }
            if (this._localSocket != null)
            {
                this._localSocket.Shutdown(SocketShutdown.Both);
                this._localSocket.Close();
            }
        }
        #region Websocket
        public void webSocket()
        {
            WebSocketOpen();
        }
        //发送
        public void SocketSendByte(byte[] b)
        {

            // Type 1 replies to ep, the last UDP sender; before anyone has sent, ep is the
            // server's own endpoint and nothing is sent. Type 2 uses the connected UDP peer.
            if (this.tcpType == 1)
            {
                if (!ep.Equals(udpSocketClient.LocalEndPoint))
                {
                    udpSocketClient.SendTo(b, ep);
                }

            }
            else if (this.tcpType == 2)
            {
                udpSocketClient.Send(b);
            }
            else if (this.tcpType == 3)//TCP Server
            {
                // Type 3 broadcasts to every accepted client. An exception from one client skips
                // only that client.
                foreach (var item in clientConnectionItems)
                {
                    try
                    {
                        item.Value.Send(b);
                    }
                    catch (SystemException)
                    {
                    }
                }
            }
            else if (this.tcpType == 4)
            {
                // Type 4 needs the socket that WatchConnecting stored after a successful connect.
                this._targetSocket.Send(b);
            }
            else if (this.tcpType == 5)
            {
                // Type 5 wraps the bytes in the 0x05 pass-through frame built by WebSocketSend.
                this.WebSocketSend(b);
            }
        }

        public bool OpenServer()
        {
            // When monitoring is off, no server is started, yet the method returns true.
            if (this._isMonitor == false)
                return true;
            IPAddress localIP = IPAddress.Parse("127.0.0.1");
            // The 本机IP marker selects the loopback address. Any other text must parse as an IP;
            // Parse runs before the try block, so a parse exception propagates to the caller.
            if (this.localIP == "本机IP")
            {
                localIP = IPAddress.Parse("127.0.0.1");
            }
            else
            {

                localIP = IPAddress.Parse(this.localIP);
            }
            if (localIP == null) { return false; }
            this._targetSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                IPEndPoint localEndPoint = new IPEndPoint(localIP, this.localPort);
                this._targetSocket.Bind(localEndPoint);
                // Allows a backlog of 100 pending connections. Accepting runs on its own thread
                // (ConnServer), so this method returns at once.
                this._targetSocket.Listen(100);
                this.TcpClientResetConn = new Thread(new ThreadStart(this.ConnServer));
                this.TcpClientResetConn.Start();
                return true;

            }
            catch (Exception e)
            {
                // A bind or listen failure is reported through the status text and connState is
                // set false.
                _tcpState = "错误监听端口：[" + this.localPort + "] 已经被占用..." + e.Message;
                _connState = false;
                return false;


            }

        }
        public void WatchConnecting()
        {
            // One TcpClient is reused across attempts. It is replaced only when choosing or
            // binding the local address fails.
            TcpClient tcpClientSocket = new TcpClient();
            if (this.tcpType == 1)
            {
                _tcpState = "正在监听" + this.targetPort + "端口";
            }
            else
            {
                // Loops on the calling thread until connState is true. Each failed attempt shows
                // the exception in the status text, turns the colour red and waits 300 ms before
                // retrying.
                while (connState == false)
                {
                    try
                    {
                        IPAddress targetIP;
                        IPAddress localAddress;
                        if (this.targetIp == "本机IP")
                        {
                            targetIP = IPAddress.Parse("127.0.0.1");
                        }
                        else
                        {
                            // A target that does not parse throws into the outer catch, so it is
                            // reported and retried like a failed connect.
                            targetIP = IPAddress.Parse(this.targetIp);
                        }
                        try
                        {
                            if (this.localIP == "本机IP")
                            {
                                localAddress = IPAddress.Parse("127.0.0.1");
                            }
                            else
                            {
                                localAddress = IPAddress.Parse(this.localIP);
                            }
                            // Binds the client socket to the chosen local address with an
                            // ephemeral port (0). If parsing or binding fails, the old client is
                            // closed and a fresh unbound client is used.
                            tcpClientSocket.Client.Bind(new IPEndPoint(localAddress, 0));


                        }
                        catch (Exception)
                        {
                            tcpClientSocket.Close();
                            tcpClientSocket = new TcpClient();
                        }
                        _tcpState = "正在连接端口...";
                        if (targetIP == null) { return; }
                        // Connect blocks. On success the underlying socket becomes _targetSocket,
                        // which both SocketSendByte and the receive thread use.
                        tcpClientSocket.Connect(targetIP, this.targetPort);
                        _targetSocket = tcpClientSocket.Client;
                        this._connState = true;
                        this._tcpState = "连接成功";
                        _tcpStateColor = Color.FromArgb(0, 192, 0);


                    }
                    catch (Exception ex)
                    {
                        _tcpState = "连接端口失败" + ex;
                        this._connState = false;
                        _tcpStateColor = Color.Red;

                    }
                    Thread.Sleep(300);
                }
                // 连接成功后开始接收服务器的数据
                this.ReceiveData = new Thread(this.TcpClientReceiveDataThread) { IsBackground = true };
                // The receive thread is a background thread, so it does not keep the process
                // alive.
                this.ReceiveData.Start();

            }

        }
        public void Recv(object socketclientpara)
        {
            // Runs on a thread-pool thread, one per accepted client. Setting connState true raises
            // ConnStateChange again if it had been cleared.
            this._connState = true;
            Socket clientSocket = (Socket)socketclientpara;
            this._localSocket = clientSocket;
            //每个客户端用自己的接收缓冲区
            byte[] clientBuffer = new byte[1024 * 1024 * 2];

            // The loop ends on a Receive exception, on a zero-byte read (the peer closed its
            // side), or when connState is found cleared between reads.
            while (connState == true)
            {
                //通过clientSocket接收数据
                int receiveNumber = 0;
                try
                {
                    receiveNumber = clientSocket.Receive(clientBuffer);
                }
                catch (Exception)
                {
                    break;
                }
                if (receiveNumber == 0)
                {
                    break;
                }
                // Only the first receiveNumber bytes of this client's 2 MB buffer are valid. Each
                // Receive overwrites it.
                ftvspcPort.WriteData(clientBuffer, (uint)receiveNumber);
                // Bytes going from the network into the port count toward the port's send total.
                _vspdSendSum += receiveNumber;
                // Only the bytes received are published.
                this._tcpReceData=clientBuffer.Take(receiveNumber).ToArray();

            }
            // Finds the entry by socket reference, because the key is the endpoint text captured
            // at accept time. The loop breaks right after Remove so enumeration does not continue.
            foreach (KeyValuePair<string, Socket> item in clientConnectionItems)
            {
                if (item.Value == clientSocket)
                {
                    clientConnectionItems.Remove(item.Key);
                    break;
                }
            }
            //客户端断开后关闭它的Socket
            clientSocket.Close();

        }
        private void ConnServer()
        {
            while (true)
            {
                Thread.Sleep(100);
                try
                {
                    // Sleeps 100 ms, then polls with a 1 microsecond timeout, so Accept is called
                    // only when a connection is pending. Once the listening socket is closed, Poll
                    // throws and this thread returns.
                    if (this._targetSocket.Poll(1, SelectMode.SelectRead))
                    {
                        Socket serverSocket = this._targetSocket.Accept();
                        try
                        {
                            // The key is the remote address:port text. A duplicate key makes Add
                            // throw, and the inner catch then drops that client without starting
                            // Recv.
                            clientConnectionItems.Add(serverSocket.RemoteEndPoint.ToString(), serverSocket);
                            this._tcpState = "有" + clientConnectionItems.Count + "客户端连接";
                            // Each client gets its own Recv on the thread pool. The status text
                            // shows the current number of dictionary entries.
                            ThreadPool.QueueUserWorkItem(Recv, serverSocket);
                            Thread.Sleep(100);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                catch
                {
                    return;

                }
            }
        }



        /// <summary>
        /// 重连客户端
        /// </summary>
        private void ResetConn()
        {
            // Clearing connState makes ResetConnServer attempt a connect on its first pass.
            this._connState = false;
            this.TcpClientResetConn = new Thread(new ThreadStart(this.ResetConnServer));
            this.TcpClientResetConn.Start();

        }
        private void ResetConnServer()
        {
            TcpClient tcpClientSocket = new TcpClient();
            if (this.tcpType == 1)
            {
                OpenUDP();
            }
            else
            {
                // Unlike WatchConnecting, this loop never exits. Every second it reconnects if
                // connState is false, and otherwise it idles.
                while (true)
                {
                    Thread.Sleep(1000);
                    if (connState == false)
                    {
                        try
                        {
                            IPAddress targetIP;
                            IPAddress localAddress;
                            if (this.targetIp == "本机IP")
                            {
                                targetIP = IPAddress.Parse("127.0.0.1");
                            }
                            else
                            {
                                targetIP = IPAddress.Parse(this.targetIp);
                            }
                            try
                            {
                                if (this.localIP == "本机IP")
                                {
                                    localAddress = IPAddress.Parse("127.0.0.1");
                                }
                                else
                                {
                                    localAddress = IPAddress.Parse(this.localIP);
                                }
                                tcpClientSocket.Client.Bind(new IPEndPoint(localAddress, 0));
                            }
                            catch (Exception)
                            {
                                tcpClientSocket.Close();
                                tcpClientSocket = new TcpClient();
                            }
                            _tcpState = "正在连接端口...";
                            if (targetIP == null) { return; }
                            tcpClientSocket.Connect(targetIP, this.targetPort);
                            _targetSocket = tcpClientSocket.Client;
                            this._connState = true;
                            this._tcpState = "连接成功";
                            _tcpStateColor = Color.FromArgb(0, 192, 0);
                        }
                        catch (Exception ex)
                        {
                            _tcpState = "连接端口失败" + ex;
                            this._connState = false;
                            _tcpStateColor = Color.Red;

                        }
                    }
                }

            }
        }
        private void TcpClientReceiveDataThread()
        {
            // Sets connState true itself and loops while it stays true. A cleared flag, a closed
            // socket or a zero-byte read ends the loop.
            this._connState = true;
            int receiveNumber;
            while (this._connState == true)
            {
                try
                {
                    receiveNumber = this._targetSocket.Receive(this.bufferRece);
                    if (receiveNumber == 0)
                    {
                        break;
                    }
                    _vspdSendSum += receiveNumber;
                    ftvspcPort.WriteData(bufferRece, (uint)receiveNumber);
                    // Publishes a copy of only the received bytes, because the next Receive reuses
                    // bufferRece.
                    this._tcpReceData=bufferRece.Take(receiveNumber).ToArray();

                }
                catch (Exception)
                {
                    break;
                }
            }
            //服务器断开后不再显示连接成功
            this._connState = false;
            // The final state always reports disconnected, however the loop ended.
            this._tcpState = "连接已断开...";
            this._tcpStateColor = Color.Red;
        }
        #region udp
        private void OpenUDP()
        {
            if (this.tcpType == 1)
            {
                // Type 1 binds localIP together with targetPort. It parses localIP directly, so
                // the 本机IP marker makes Parse throw here.
                udpSocketClient = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                IPAddress localIP = IPAddress.Parse(this.localIP);
                //绑定服务器IP和端口号
                IPEndPoint localEndPoint = new IPEndPoint(localIP, this.targetPort);
                udpSocketClient.Bind(localEndPoint);
                // ep starts as the socket's own endpoint. SocketSendByte compares ep with
                // LocalEndPoint to tell whether any client has sent yet.
                ep = localEndPoint;
                this._tcpState = "正在监听" + this.targetPort + "端口";
                this._tcpStateColor = Color.FromArgb(0, 192, 0);
            }
            else if (this.tcpType == 2)
            {
                udpSocketClient = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                IPAddress localIP = IPAddress.Any;
                //绑定服务器IP和端口号
                IPAddress dstIP = IPAddress.Parse(this.targetIp);
                // Type 2 binds any local address on localPort and connects to targetIp:targetPort.
                // This fixes the peer for Send and limits Receive to datagrams from that peer.
                IPEndPoint localEndPoint = new IPEndPoint(localIP, this.localPort);
                udpSocketClient.Bind(localEndPoint);
                ep = localEndPoint;
                IPEndPoint mRemote = new IPEndPoint(dstIP, this.targetPort);
                udpSocketClient.Connect(mRemote);

                // Connecting a UDP socket sends nothing, so success is reported at once and the
                // first status text is replaced straight away.
                _tcpState = "正在连接端口...";

                this._tcpState = "连接成功";
                this._connState = true;
                _tcpStateColor = Color.FromArgb(0, 192, 0);
            }

            bufferRece = new byte[1024 * 1024 * 2];

            // Starts one background receive thread per call, for either UDP type.
            new Thread(udpreceivedata)
            {
                IsBackground = true
            }.Start();

        }
        private void udpreceivedata()
        {


            int recv = 0;
            // Each thread has its own 2 MB array. Each datagram overwrites the array, and only
            // recv bytes are copied out.
            byte[] byteData = new byte[1024 * 1024 * 2];
            try
            {

                while (true)
                {

                    if (this.tcpType == 1)
                    {
                        // Passing ep by ref updates the shared field with every datagram's sender.
                        recv = this.udpSocketClient.ReceiveFrom(byteData, ref ep);
                    }

                    else if (this.tcpType == 2)
                    {
                        try
                        {
                            recv = this.udpSocketClient.Receive(byteData);
                        }
                        catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionRefused || ex.SocketErrorCode == SocketError.ConnectionReset)
                        {
                            //目标端口还没打开时发出的数据会报告这个错误，继续接收
                            continue;
                        }
                    }
                    // recv is the datagram length. A zero-length datagram writes nothing, adds 0
                    // and publishes an empty array.
                    ftvspcPort.WriteData(byteData, (uint)recv);
                    _vspdSendSum += recv;
                    // Publishes just the recv bytes of the reused receive array.
                    this._tcpReceData = byteData.Take(recv).ToArray();
                    // The 10 ms pause between datagrams limits this loop's rate. Any other socket
                    // error ends the thread silently.
                    Thread.Sleep(10);
                }
            }
            catch (Exception)
            {


            }

        }

        #endregion
        #endregion


        #region WebSocket
        private WebSocket ws;

        public bool WebSocketOpen()
        {
            // The token is appended as a query parameter, and only fatal log entries are kept. The
            // URL is written to the tcpState field, not the property, so no TcpStateChange fires
            // for it.
            this.ws = new WebSocket(this.wwsUrl + "?token=" + this._token);
            this.ws.Log.Level = LogLevel.Fatal;

            this.ws.OnMessage += this.ws_OnMessage;
            tcpState = this.wwsUrl;
            this.ws.Connect();
            return true;
        }
        public void refreshWeb()
        {
            if (this.tcpType == 5)
            {
                // Requests a status refresh with command 0x01 for device "1". getcmd turns this
                // into the bytes 0xff 0x01 0x01.
                this.ws.Send(GetMasterCmd(0x01, "1", null));
            }
        }
        public void mes()
        {
            if (this.tcpType == 5)
            {
                // Both branches show the dialog with the shared WebSocket. The flag passed is
                // false only for type 5.
                UIDForm uIDForm = new UIDForm(this.ws, false);
                uIDForm.ShowDialog();
            }
            else
            {
                UIDForm uIDForm = new UIDForm(this.ws, true);
                uIDForm.ShowDialog();
            }
        }



        public void WebSocketSend(byte[] buffer)
        {
            // Frames the serial data as 0x05 0x00 followed by the bytes. The device number is not
            // used on this path.
            this.ws.Send(GetMasterCmd(0x05, "1", buffer));
        }
        /// <summary>
        /// 获取指令
        /// </summary>
        /// <param name="cmd">0x1刷新在线状态,0x5透传模式</param>
        /// <param name="devNumber">蓝色卡片上的DEV号</param>
        /// <param name="b">透传数据</param>
        /// <returns>指令</returns>
        public static byte[] GetMasterCmd(byte cmd, string devNumber, byte[] b)
        {
            // Command 5 puts a two-byte header in front of b, so b must be non-null or Concat
            // throws. Other commands ignore b and build the three-byte frame in getcmd.
            if (cmd == 0x5)
            {
                byte[] r = { 0x5, 0 };
                return r.Concat(b).ToArray();

            }
            else
                return getcmd(cmd, devNumber);
        }
        private static byte[] getcmd(byte cmd, string devNumber)
        {
            byte[] byteLength = new byte[2];
            byteLength[0] = 0xff;
            byteLength[1] = cmd;
            // devNumber is parsed as hex, so "1A" becomes 0x1A. A value above 0xFF makes
            // Convert.ToByte throw OverflowException.
            byte[] devHex = { Convert.ToByte(Convert.ToInt32(devNumber, 16)) };//把DEV号放到帧尾部
            // The result is three bytes: 0xff, cmd, and the device byte.
            return byteLength.Concat(devHex).ToArray();//连接byte[]

        }
        private void WebSocketCloser()
        {
            // Closes the connection, then reports disconnected through the status property so
            // TcpStateChange fires.
            this.ws.Close();
            _tcpState = "连接已断开...";
            this._tcpStateColor = Color.Red;
        }
        #endregion
        #endregion

        /// <summary>
        /// 删除记录
        /// </summary>
        public void Delete(FTVSPCControl fTVSPC)
        {
            // Removes the port first, then closes the network side by tcpType. Types 1, 2 and 4
            // share the client close path, type 3 closes the server, and type 5 closes the
            // WebSocket.
            this.DelVspd(fTVSPC);
            switch (tcpType)
            {
                case 1:
                    this.closeTcpClient();
                    break;
                case 2:
                    this.closeTcpClient();
                    break;
                case 3:
                    this.closeTcpServer();
                    break;
                case 4:
                    this.closeTcpClient();
                    break;
                case 5:
                    this.WebSocketCloser();
                    break;
                default:
                    break;
            }
        }

        public VspdAndTcpInfo()
        {
        }

        private void ws_OnMessage(object sender, MessageEventArgs e)
        {
            // Text frames are ignored. Any binary frame marks the link as connected; tcpState is
            // set through the field, so that text raises no TcpStateChange.
            if (!e.IsBinary)
            {
                return;
            }
            this._connState = true;
            this.tcpState = "已连接";
            // A 4-byte frame whose second byte is 0x02 or 0x03 is handled as a status reply. The
            // colour turns green, a 0x01 refresh (0xff 0x01 0x01) is sent back, and the frame goes
            // no further.
            if (e.RawData.Length == 4)
            {
                if (e.RawData[1] == 0x2 || e.RawData[1] == 0x3)
                {
                    this._tcpStateColor = Color.FromArgb(0, 192, 0);
                    this.ws.Send(GetMasterCmd(0x1, "1", null));
                    return;
                }
            }
            // Only type 5 passes WebSocket payloads on to the virtual port. Other types still
            // publish them through _tcpReceData below.
            if (this.tcpType == 5)
            {
                ftvspcPort.WriteData(e.RawData, (uint)e.RawData.Length);
                _vspdSendSum += e.RawData.Length;
            }

            // The raw message array is published as network data. Subscribers get the same
            // instance the library handed over, not a copy.
            this._tcpReceData = e.RawData;
        }
    }
}
