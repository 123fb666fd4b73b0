using System.Net;
using System.Net.Sockets;
using System.Text;
using VspdDTU;
using Xunit;

namespace VspdDTU.Tests
{
    public class BridgeTests
    {
        [Fact]
        public void TcpServerCarriesBothWays()
        {
            int port = Serial.FreePort();
            VspdAndTcpInfo info = Serial.Start(3, "本机IP", port, 0);
            using (var serial = Serial.Open(info))
            using (var client = Serial.Connect(port))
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
    }
}
