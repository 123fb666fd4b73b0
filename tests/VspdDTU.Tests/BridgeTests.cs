/*
 * Runs the bridge's four socket modes end to end. Serial.Start builds a VspdAndTcpInfo with a
 * tcpType from 1 to 4 and runs its network side on a background thread. The test plays both the
 * serial program, through the port's link file, and the network peer. Each test waits on the
 * _tcpState text before sending, then checks the bytes that come out the other side. Serial.Delete
 * at the end releases the entry in the shared MainFrm.List and the network port for the next test.
 * In this code type 1 listens for UDP, type 2 sends UDP to a target, type 3 accepts TCP and type 4
 * connects out over TCP.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using FabulaTech.VSPC;
using VspdDTU;
using Xunit;

namespace VspdDTU.Tests
{
    public class BridgeTests
    {
        /// <summary>
        /// Type 1 listens on the port passed as the target port, as its status text shows, and
        /// sends serial data to the peer that sent to it. The five bytes of "early" arrive before
        /// any peer is known. The test waits until _vspdReceiveSum reaches 5 so they are counted
        /// first. The later reads of exactly "net" on the serial side and "com" on the peer would
        /// fail if those bytes had been echoed back to the serial side or held for the peer.
        /// </summary>
        [Fact]
        public void UdpServerAnswersLastSender()
        {
            int port = Serial.FreePort();
            VspdAndTcpInfo info = Serial.Start(1, "127.0.0.1", 0, port);
            using (FileStream serial = Serial.Open(info))
            using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                Serial.WaitFor(() => info._tcpState == "正在监听" + port + "端口");
                // 还没有客户端发来数据时，串口数据不能回到串口
                Serial.Send(info, "early");
                Serial.WaitFor(() => info._vspdReceiveSum == 5);
                peer.Send(Encoding.ASCII.GetBytes("net"), 3, new IPEndPoint(IPAddress.Loopback, port));
                Assert.Equal("net", Serial.ReadText(serial, 3));
                Serial.Send(info, "com");
                Assert.Equal("com", Receive(peer));
            }
            Serial.Delete(info);
        }

        /// <summary>
        /// Type 2 binds localPort and sends to targetPort. "lost" is written while nothing is bound
        /// to the peer port, so it cannot arrive. The peer binds only afterwards, which makes "com"
        /// the first datagram it can receive. The test then checks that the bridge still delivers
        /// datagrams sent to localPort.
        /// </summary>
        [Fact]
        public void UdpClientSendsToTarget()
        {
            int localPort = Serial.FreePort();
            int peerPort = Serial.FreePort();
            VspdAndTcpInfo info = Serial.Start(2, "", localPort, peerPort);
            using (FileStream serial = Serial.Open(info))
            {
                Serial.WaitFor(() => info._tcpState == "连接成功");
                // 目标端口还没打开时发出数据，之后仍要收到目标的数据
                Serial.Send(info, "lost");
                Serial.WaitFor(() => info._vspdReceiveSum == 4);
                using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, peerPort)))
                {
                    Serial.Send(info, "com");
                    Assert.Equal("com", Receive(peer));
                    peer.Send(Encoding.ASCII.GetBytes("net"), 3, new IPEndPoint(IPAddress.Loopback, localPort));
                    Assert.Equal("net", Serial.ReadText(serial, 3));
                }
            }
            Serial.Delete(info);
        }

        /// <summary>
        /// After one round trip each way, _vspdReceiveSum holds the 4 bytes read from the serial
        /// side ("com!") and _vspdSendSum the 3 bytes written to it ("net"). Because the two
        /// lengths differ, the asserts would catch the counters being swapped.
        /// </summary>
        [Fact]
        public void TcpServerCarriesBothWays()
        {
            int port = Serial.FreePort();
            VspdAndTcpInfo info = Serial.Start(3, "本机IP", port, 0);
            using (FileStream serial = Serial.Open(info))
            using (TcpClient client = Serial.Connect(port))
            {
                Serial.WaitFor(() => info._tcpState == "有1客户端连接");
                Serial.Write(client.GetStream(), "net");
                Assert.Equal("net", Serial.ReadText(serial, 3));
                Serial.Send(info, "com!");
                Assert.Equal("com!", Serial.ReadText(client.GetStream(), 4));
                Assert.Equal(4, info._vspdReceiveSum);
                Assert.Equal(3, info._vspdSendSum);
            }
            Serial.Delete(info);
        }

        /// <summary>
        /// Type 4 starts before anything listens, so its first connect fails and the status starts
        /// with the failure text. The listener started afterwards only sees Pending if the bridge
        /// tries again, which proves it retries. Closing the accepted socket must move the status
        /// to the disconnected text.
        /// </summary>
        [Fact]
        public void TcpClientRetriesThenCarriesBothWays()
        {
            int port = Serial.FreePort();
            VspdAndTcpInfo info = Serial.Start(4, "本机IP", 0, port);
            Serial.WaitFor(() => info._tcpState != null && info._tcpState.StartsWith("连接端口失败"));
            TcpListener server = new TcpListener(IPAddress.Loopback, port);
            server.Start();
            Serial.WaitFor(() => server.Pending());
            using (FileStream serial = Serial.Open(info))
            using (TcpClient client = server.AcceptTcpClient())
            {
                Serial.WaitFor(() => info._tcpState == "连接成功");
                Serial.Write(client.GetStream(), "net");
                Assert.Equal("net", Serial.ReadText(serial, 3));
                Serial.Send(info, "com");
                Assert.Equal("com", Serial.ReadText(client.GetStream(), 3));
                client.Close();
                Serial.WaitFor(() => info._tcpState == "连接已断开...");
                Serial.Delete(info);
            }
            server.Stop();
        }

        /// <summary>
        /// Checks that Delete gives everything back. The link file must be gone, and a new type-3
        /// bridge must be able to listen on the same TCP port. After a type-1 bridge on that port
        /// number is deleted, the final UdpClient bind throws SocketException if the port is still
        /// held.
        /// </summary>
        [Fact]
        public void DeletedBridgePortsOpenAgain()
        {
            int port = Serial.FreePort();
            VspdAndTcpInfo info = Serial.Start(3, "本机IP", port, 0);
            using (TcpClient client = Serial.Connect(port))
            {
                Serial.WaitFor(() => info._tcpState == "有1客户端连接");
                Serial.Delete(info);
            }
            Assert.False(File.Exists(FTVSPCPort.LinkPath(info._vspdName)));
            VspdAndTcpInfo again = Serial.Start(3, "本机IP", port, 0);
            using (TcpClient client = Serial.Connect(port))
            {
                Serial.WaitFor(() => again._tcpState == "有1客户端连接");
            }
            Serial.Delete(again);

            VspdAndTcpInfo udp = Serial.Start(1, "127.0.0.1", 0, port);
            Serial.WaitFor(() => udp._tcpState == "正在监听" + port + "端口");
            Serial.Delete(udp);
            new UdpClient(new IPEndPoint(IPAddress.Loopback, port)).Close();
        }

        /// <summary>
        /// UdpClient.Receive blocks for at most 5000 ms and throws SocketException on timeout, so a
        /// missing datagram fails the test instead of hanging it.
        /// </summary>
        private static string Receive(UdpClient peer)
        {
            peer.Client.ReceiveTimeout = 5000;
            IPEndPoint from = null;
            return Encoding.ASCII.GetString(peer.Receive(ref from));
        }
    }
}
