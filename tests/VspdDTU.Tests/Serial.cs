/*
 * Helpers shared by all test classes: they create and delete bridges the way MainFrm does, act as
 * the serial program through the port's link file, connect to bridge sockets and wait for
 * conditions. Every wait goes through WaitFor, which pumps the WinForms message loop. This lets
 * callbacks posted to the UI thread's synchronization context run while the test thread waits. The
 * assembly attribute turns off test parallelism, because tests share the static MainFrm.List, the
 * Control instance and ports taken from FreePort.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FabulaTech.VSPC;
using VspdDTU;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VspdDTU.Tests
{
    /// <summary>
    /// 测试用的串口程序与通道
    /// </summary>
    static class Serial
    {
        public static FTVSPCControl Control = new FTVSPCControl();

        /// <summary>
        /// Binding a listener to port 0 lets the OS pick an unused loopback port. The listener is
        /// stopped and the number returned, so the port is only known to be free at the time of the
        /// call. Tests also use the number as a unique suffix for port names, as in "COM" + number.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// 像 MainFrm 一样创建串口，再在后台打开网络连接
        /// </summary>
        public static VspdAndTcpInfo Start(int tcpType, string localIP, int localPort, int targetPort, string wsUrl = "")
        {
            VspdAndTcpInfo info = new VspdAndTcpInfo();
            info._vspdName = "COM" + FreePort();
            info._baudRate = 9600;
            info._wordLength = 8;
            info._stopBits = 1;
            info._tcpType = tcpType;
            info._localIP = localIP;
            info._localPort = localPort;
            info._targetIP = "127.0.0.1";
            info._targetPort = targetPort;
            info._wwsUrl = wsUrl;
            info._token = "t";
            info.InitVspd(Control);
            MainFrm.List.Add(info);
            // The network side runs on a background thread, so a connect that waits or retries
            // does not block the test, and IsBackground keeps the thread from holding the process
            // open. Type 5 uses webSocket with wsUrl; every other type uses tcpOpen.
            new Thread(() =>
            {
                if (tcpType == 5)
                {
                    info.webSocket();
                }
                else
                {
                    info.tcpOpen();
                }
            }) { IsBackground = true }.Start();
            return info;
        }

        public static void Delete(VspdAndTcpInfo info)
        {
            info.Delete(Control);
            MainFrm.List.Remove(info);
        }

        /// <summary>
        /// 像串口程序一样打开通道的串口链接来读（替身已把它设为原始模式）
        /// </summary>
        public static FileStream Open(VspdAndTcpInfo info)
        {
            // A buffer size of 1 turns off FileStream buffering, so no read-ahead bytes are held
            // back. FileShare.ReadWrite lets Send open the same link for writing while this reader
            // is open.
            return new FileStream(FTVSPCPort.LinkPath(info._vspdName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
        }

        /// <summary>
        /// 串口程序写串口
        /// </summary>
        public static void Send(VspdAndTcpInfo info, string text)
        {
            // Each call opens its own write handle and closes it at the end of the using block,
            // after Write has flushed.
            using (FileStream stream = new FileStream(FTVSPCPort.LinkPath(info._vspdName), FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
            {
                Write(stream, text);
            }
        }

        public static byte[] Read(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int n = 0;
            while (n < count)
            {
                // ReadAsync lets WaitFor keep pumping messages while bytes are pending. A read may
                // return fewer bytes than asked for, so results are added up until count is
                // reached. Each chunk gets WaitFor's 5-second limit.
                Task<int> read = stream.ReadAsync(buffer, n, count - n);
                WaitFor(() => read.IsCompleted);
                n += read.Result;
            }
            return buffer;
        }

        public static string ReadText(Stream stream, int count)
        {
            return Encoding.ASCII.GetString(Read(stream, count));
        }

        public static void Write(Stream stream, string text)
        {
            // text.Length serves as the byte count; this matches because ASCII encodes each
            // character as one byte.
            stream.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
            stream.Flush();
        }

        /// <summary>
        /// 连接通道的TCP服务端，等它开始监听
        /// </summary>
        public static TcpClient Connect(int port)
        {
            TcpClient client = null;
            // Creating the client throws SocketException until the bridge listens, so the attempt
            // repeats for up to 5 seconds.
            WaitFor(() =>
            {
                try
                {
                    client = new TcpClient("127.0.0.1", port);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            });
            return client;
        }

        /// <summary>
        /// 处理窗口消息，直到条件成立或超时
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 5000 ms, calling Application.DoEvents so posted UI
            // callbacks run. The Assert checks the condition once more, so it fails with the
            // timeout message only if the condition is still false at the end.
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition(), "等待超时");
        }
    }
}
