// 替身（stand-in）：FabulaTech.VSPC 是商用虚拟串口驱动，这里不重写它。
// 本文件只提供 VspdAndTcpInfo 用到的成员：虚拟串口用 Linux 伪终端（pty）代替，
// 临时目录中以串口名（COM5 …）命名的链接指向 pty 的从端，任何串口程序都可以打开它。
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace FabulaTech.VSPC
{
    public enum FTVSPCDataBits
    {
        FTVSPCDataBits5 = 5,
        FTVSPCDataBits6 = 6,
        FTVSPCDataBits7 = 7,
        FTVSPCDataBits8 = 8
    }

    public enum FTVSPCParity
    {
        FTVSPCParityNone = 0,
        FTVSPCParityOdd = 1,
        FTVSPCParityEven = 2,
        FTVSPCParityMark = 3,
        FTVSPCParitySpace = 4
    }

    public enum FTVSPCStopBits
    {
        FTVSPCStopBits1 = 1,
        FTVSPCStopBits15 = 15,
        FTVSPCStopBits2 = 2
    }

    /// <summary>
    /// 替身：只负责按名字删除虚拟串口的链接
    /// </summary>
    public class FTVSPCControl
    {
        public void ReleaseEmulator(string name)
        {
            File.Delete(FTVSPCPort.LinkPath(name));
        }
    }

    /// <summary>
    /// 替身：一个虚拟串口就是一个伪终端，串口程序写入的数据排队后由 ReadData 取出，WriteData 交给串口程序
    /// </summary>
    public class FTVSPCPort
    {
        public delegate void OnOpenHandler(uint pid, string path);
        public delegate void OnRxCharHandler();
        public delegate void OnCloseHandler();
        public delegate void OnBaudRateHandler(uint value);
        public delegate void OnDataBitsHandler(FTVSPCDataBits value);
        public delegate void OnParityHandler(FTVSPCParity value);
        public delegate void OnStopBitsHandler(FTVSPCStopBits value);

        public event OnOpenHandler OnOpen;
        public event OnRxCharHandler OnRxChar;
        public event OnCloseHandler OnClose;
        public event OnBaudRateHandler OnBaudRate;
        public event OnDataBitsHandler OnDataBits;
        public event OnParityHandler OnParity;
        public event OnStopBitsHandler OnStopBits;

        public uint BaudRate { get; set; }
        public FTVSPCDataBits DataBits { get; set; }
        public FTVSPCParity Parity { get; set; }
        public FTVSPCStopBits StopBits { get; set; }

        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const int O_NONBLOCK = 0x800;
        private const int F_SETFL = 4;

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)]
        private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)]
        private static extern int unlockpt(int fd);
        [DllImport("libc")]
        private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);
        [DllImport("libc")]
        private static extern int close(int fd);
        [DllImport("libc")]
        private static extern int fcntl(int fd, int cmd, int arg);
        [DllImport("libc")]
        private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")]
        private static extern int tcsetattr(int fd, int actions, byte[] termios);
        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string link);
        [DllImport("libc")]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        private int master = -1;
        private int slave = -1;
        private string slavePath;
        private volatile bool running;
        private readonly Queue<byte> inQueue = new Queue<byte>();
        private SynchronizationContext context;

        public static string LinkPath(string name)
        {
            return Path.Combine(Path.GetTempPath(), name);
        }

        public void CreatePort(string name, string options)
        {
            this.context = SynchronizationContext.Current as WindowsFormsSynchronizationContext;
            this.master = posix_openpt(O_RDWR | O_NOCTTY);
            if (this.master < 0 || grantpt(this.master) != 0 || unlockpt(this.master) != 0)
            {
                throw new IOException("无法创建伪终端，错误 " + Marshal.GetLastWin32Error());
            }
            this.slavePath = Marshal.PtrToStringAnsi(ptsname(this.master));
            // 自己保持从端打开，没有串口程序时读主端也不会出错
            this.slave = open(this.slavePath, O_RDWR | O_NOCTTY);
            byte[] termios = new byte[64];
            tcgetattr(this.slave, termios);
            cfmakeraw(termios);
            tcsetattr(this.slave, 0, termios);
            fcntl(this.master, F_SETFL, O_NONBLOCK);
            if (symlink(this.slavePath, LinkPath(name)) != 0)
            {
                int error = Marshal.GetLastWin32Error();
                this.ClosePort();
                throw new IOException("串口 " + name + " 已存在或无法创建，错误 " + error);
            }
        }

        public bool Open()
        {
            this.running = true;
            this.Raise(() => this.OnOpen?.Invoke(0, this.slavePath));
            new Thread(this.Reader) { IsBackground = true }.Start();
            return true;
        }

        public void ClosePort()
        {
            this.running = false;
            lock (this.inQueue)
            {
                if (this.master >= 0)
                {
                    close(this.master);
                    close(this.slave);
                    this.master = -1;
                }
            }
        }

        public uint InQue
        {
            get
            {
                lock (this.inQueue)
                {
                    return (uint)this.inQueue.Count;
                }
            }
        }

        public uint ReadData(byte[] buffer, uint count)
        {
            lock (this.inQueue)
            {
                uint n = 0;
                while (n < count && this.inQueue.Count > 0)
                {
                    buffer[n++] = this.inQueue.Dequeue();
                }
                return n;
            }
        }

        /// <summary>
        /// 不阻塞：伪终端缓冲区满时放不下的字节被丢弃，返回实际写入的字节数
        /// </summary>
        public int WriteData(byte[] buffer, uint count)
        {
            lock (this.inQueue)
            {
                if (this.master < 0)
                {
                    return 0;
                }
                byte[] data = new byte[count];
                Array.Copy(buffer, data, count);
                return Math.Max(0, (int)write(this.master, data, (IntPtr)count));
            }
        }

        private void Reader()
        {
            byte[] buffer = new byte[4096];
            while (this.running)
            {
                int n;
                lock (this.inQueue)
                {
                    n = this.master < 0 ? 0 : (int)read(this.master, buffer, (IntPtr)buffer.Length);
                    for (int i = 0; i < n; i++)
                    {
                        this.inQueue.Enqueue(buffer[i]);
                    }
                }
                if (n > 0)
                {
                    this.Raise(() => this.OnRxChar?.Invoke());
                }
                else
                {
                    Thread.Sleep(10);
                }
            }
        }

        private void Raise(Action action)
        {
            if (this.context == null)
            {
                action();
            }
            else
            {
                this.context.Post(state => action(), null);
            }
        }
    }
}
