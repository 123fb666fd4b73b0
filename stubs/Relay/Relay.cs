// 替身（stand-in）：WebSocket 中转服务器的简易替身，不是真正的中转服务。
// 监听 127.0.0.1 上参数给出的端口，把每个连接发来的二进制消息转给其他连接并以十六进制打印；
// 控制台输入的每一行（十六进制，如 01 02 00 00）作为二进制消息发给所有连接，用来扮演设备。
using System;
using System.Linq;
using System.Net;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace Relay
{
    public class RelayBehavior : WebSocketBehavior
    {
        protected override void OnMessage(MessageEventArgs e)
        {
            if (!e.IsBinary)
            {
                return;
            }
            Console.WriteLine(this.ID + ": " + BitConverter.ToString(e.RawData));
            foreach (string id in this.Sessions.ActiveIDs.Where(id => id != this.ID).ToList())
            {
                this.Sessions.SendTo(e.RawData, id);
            }
        }
    }

    public static class RelayServer
    {
        public static WebSocketServer Start(int port)
        {
            WebSocketServer server = new WebSocketServer(IPAddress.Loopback, port);
            server.AddWebSocketService<RelayBehavior>("/");
            server.Start();
            return server;
        }

        static void Main(string[] args)
        {
            WebSocketServer server = Start(int.Parse(args[0]));
            Console.WriteLine("中转替身已启动：ws://127.0.0.1:" + server.Port + "/");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string hex = line.Replace(" ", "");
                try
                {
                    byte[] data = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
                    server.WebSocketServices["/"].Sessions.Broadcast(data);
                }
                catch (FormatException)
                {
                    Console.WriteLine("请输入十六进制，如 01 02 00 00");
                }
            }
            server.Stop();
        }
    }
}
