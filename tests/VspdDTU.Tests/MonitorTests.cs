/*
 * Tests the two traffic monitor windows, indexes 0 and 1 of Sys.MdfArray, after the TX and RX
 * buttons are clicked. A third test uses a MonitorDataForm created on its own. Grid contents are
 * read through Rows as "Api Data" strings. They are polled with Serial.WaitFor, because rows can
 * appear after AddLog or the network traffic returns.
 */
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace VspdDTU.Tests
{
    public class MonitorTests
    {
        /// <summary>
        /// The traffic is net, com, net, and both windows must show all three in that order with
        /// the hex of each payload. The windows differ only in the Api label. Window 1 tags network
        /// data "VADP" and serial data "COM"; window 0 does the reverse.
        /// </summary>
        [Fact]
        public void BothWindowsLogBothDirections()
        {
            MainFrm frm = MainFrmTests.Show();
            MainFrmTests.Field<Button>(frm, "btn_TX").PerformClick();
            MainFrmTests.Field<Button>(frm, "btn_RX").PerformClick();
            int port = Serial.FreePort();
            string name = "COM" + Serial.FreePort();
            VspdAndTcpInfo info = MainFrmTests.AddBridge(frm, name, port);
            using (FileStream serial = Serial.Open(info))
            using (TcpClient client = Serial.Connect(port))
            {
                Serial.WaitFor(() => info._tcpState == "有1客户端连接");
                Serial.Write(client.GetStream(), "net");
                Serial.ReadText(serial, 3);
                Serial.Send(info, "com");
                Serial.ReadText(client.GetStream(), 3);
                Serial.Write(client.GetStream(), "net");
                Serial.ReadText(serial, 3);
            }
            // "net" = 6E6574 来自网络，"com" = 636F6D 来自串口
            Serial.WaitFor(() => Rows(Sys.MdfArray[1]).SequenceEqual(new[] { "VADP 6E6574", "COM 636F6D", "VADP 6E6574" })
                && Rows(Sys.MdfArray[0]).SequenceEqual(new[] { "COM 6E6574", "VADP 636F6D", "COM 6E6574" }));
            MainFrmTests.DeleteBridge(frm, name);
            Sys.MdfArray[0].Close();
            Sys.MdfArray[1].Close();
            frm.Close();
        }

        /// <summary>
        /// AddLog(true, …) on form 0 must give a row of type TX with Api "COM". The file is read as
        /// UTF-16 (Encoding.Unicode). In the row, Bytes is 2 and Data is upper-case hex with no
        /// separator ("0AFF"). Each line ends in a comma, and the timestamp only has to be
        /// non-empty and free of commas.
        /// </summary>
        [Fact]
        public void SaveCsvWritesHeadersAndRows()
        {
            MonitorDataForm form = new MonitorDataForm(0);
            form.Show();
            form.AddLog(true, new byte[] { 0x0A, 0xFF });
            Serial.WaitFor(() => Rows(form).Length == 1);
            string path = Path.GetTempFileName();
            Assert.True(form.SaveCSV(path));
            string[] lines = File.ReadAllLines(path, Encoding.Unicode);
            Assert.Equal("Type,Timestamp,Api,Bytes,Data,", lines[0]);
            Assert.Matches("^TX,[^,]+,COM,2,0AFF,$", lines[1]);
            File.Delete(path);
            form.Close();
        }

        /// <summary>
        /// Twelve rows, 00 to 0B, go to form 1. Keeping ten drops the two oldest, 00 and 01, so the
        /// first row left is "VADP 02". Waiting for 0B as the last row first makes sure all twelve
        /// were handled before counting.
        /// </summary>
        [Fact]
        public void KeepsTheTenNewestRows()
        {
            MonitorDataForm form = new MonitorDataForm(1);
            form.Show();
            for (byte i = 0; i < 12; i++)
            {
                form.AddLog(false, new byte[] { i });
            }
            Serial.WaitFor(() => Rows(form).LastOrDefault() == "VADP 0B");
            Assert.Equal(10, Rows(form).Length);
            Assert.Equal("VADP 02", Rows(form)[0]);
            form.Close();
        }

        /// <summary>
        /// 每行的 Api 和 Data 两列
        /// </summary>
        private static string[] Rows(MonitorDataForm form)
        {
            DataGridView grid = MainFrmTests.Field<DataGridView>(form, "dg_MonitorData");
            // Each cell value is joined with a space, giving strings such as "VADP 0B"; a null
            // cell leaves that part empty.
            return grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells[2].Value + " " + row.Cells[4].Value).ToArray();
        }
    }
}
