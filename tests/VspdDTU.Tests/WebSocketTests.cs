/*
 * Checks the type-5 bridge through the relay started by RelayServer. The relay hands each binary
 * message to every other session, so bytes from the device reach the bridge and bytes from the
 * bridge reach the device. xUnit builds a new instance for each test, so every test gets its own
 * relay, device connection and bridge. Dispose tears them down in reverse order.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Relay;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

namespace VspdDTU.Tests
{
    /// <summary>
    /// 每个测试启动中转替身，一个连接扮演设备，一个类型5的通道连到中转
    /// </summary>
    public class WebSocketTests : IDisposable
    {
        private string url;
        private WebSocketServer relay;
        private WebSocket device;
        /// <summary>
        /// Filled on WebSocketSharp's callback thread and drained on the test thread; Next waits up
        /// to 5000 ms for the next message.
        /// </summary>
        private BlockingCollection<byte[]> received = new BlockingCollection<byte[]>();
        private VspdAndTcpInfo info;

        public WebSocketTests()
        {
            int port = Serial.FreePort();
            this.url = "ws://127.0.0.1:" + port + "/";
            this.relay = RelayServer.Start(port);
            this.device = new WebSocket(this.url);
            this.device.OnMessage += (sender, e) => this.received.Add(e.RawData);
            this.device.Connect();
            this.info = Serial.Start(5, "", 0, 0, this.url);
            // Both sessions, the device and the bridge, must be registered before a test sends, or
            // the relay has no one to forward to.
            Serial.WaitFor(() => this.relay.WebSocketServices["/"].Sessions.Count == 2);
        }

        public void Dispose()
        {
            Serial.Delete(this.info);
            this.device.Close();
            this.relay.Stop();
        }

        private byte[] Next()
        {
            Assert.True(this.received.TryTake(out byte[] data, 5000), "设备没有收到消息");
            return data;
        }

        [Fact]
        public void RelayMessageReachesPort()
        {
            using (FileStream serial = Serial.Open(this.info))
            {
                this.device.Send(Encoding.ASCII.GetBytes("dev"));
                Assert.Equal("dev", Serial.ReadText(serial, 3));
                // _vspdSendSum must reach the 3 bytes written to the serial side.
                Serial.WaitFor(() => this.info._vspdSendSum == 3);
            }
        }

        [Fact]
        public void PortDataReachesRelayAsPassThroughFrame()
        {
            Serial.Send(this.info, "com");
            // Serial data goes out framed: first byte 0x05, then 0x00, then the payload bytes
            // unchanged.
            Assert.Equal(new byte[] { 0x05, 0, (byte)'c', (byte)'o', (byte)'m' }, this.Next());
        }

        [Fact]
        public void StatusReplyIsAnsweredWithRefresh()
        {
            // When the device sends the four bytes 00 02 00 00, the bridge must answer FF 01 01
            // and set its status color to RGB(0, 192, 0).
            this.device.Send(new byte[] { 0, 0x02, 0, 0 });
            Assert.Equal(new byte[] { 0xff, 0x01, 0x01 }, this.Next());
            Assert.Equal(Color.FromArgb(0, 192, 0), this.info._tcpStateColor);
        }

        [Fact]
        public void UidDialogSendsDevNumberFrame()
        {
            // The dialog gets its own relay connection, so the relay forwards its frame to both
            // the device and the bridge. The text "1A" must become the byte 0x1A in the frame FF
            // 01 1A.
            using (WebSocket ws = new WebSocket(this.url))
            {
                ws.Connect();
                UIDForm form = new UIDForm(ws, false);
                form.Show();
                MainFrmTests.Field<TextBox>(form, "txb_DevNumber").Text = "1A";
                MainFrmTests.Field<Button>(form, "btn_OK").PerformClick();
                Assert.Equal(new byte[] { 0xff, 0x01, 0x1A }, this.Next());
                form.Close();
            }
        }
    }
}
