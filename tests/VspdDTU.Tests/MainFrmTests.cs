/*
 * Drives MainFrm the way a user would: controls are found by name, filled in and clicked with
 * PerformClick. The results are read back from the static MainFrm.List and
 * Settings.Default.VspdList. Show, AddBridge, DeleteBridge and Field are shared with MonitorTests.
 */
using System.Linq;
using System.Windows.Forms;
using VspdDTU.Properties;
using Xunit;

namespace VspdDTU.Tests
{
    public class MainFrmTests
    {
        /// <summary>
        /// With only a name and a local port filled in, the added entry must have tcpType 3. Its
        /// saved string must start with the port name followed by "|", which is what StartsWith
        /// looks for. Deleting must remove both the list entry and the saved string.
        /// </summary>
        [Fact]
        public void AddAndDeleteBridgeKeepListAndSettings()
        {
            MainFrm frm = Show();
            string name = "COM" + Serial.FreePort();
            AddBridge(frm, name, Serial.FreePort());
            Assert.Contains(MainFrm.List, info => info._vspdName == name && info._tcpType == 3);
            Assert.Contains(Settings.Default.VspdList.Cast<string>(), item => item.StartsWith(name + "|"));
            DeleteBridge(frm, name);
            Assert.DoesNotContain(MainFrm.List, info => info._vspdName == name);
            Assert.DoesNotContain(Settings.Default.VspdList.Cast<string>(), item => item.StartsWith(name + "|"));
            frm.Close();
        }

        /// <summary>
        /// 清空保存的通道后打开主窗口
        /// </summary>
        public static MainFrm Show()
        {
            Settings.Default.VspdList = null;
            MainFrm frm = new MainFrm();
            frm.Show();
            return frm;
        }

        /// <summary>
        /// 在主窗口填写串口名和本机端口，添加一个TCP服务端通道
        /// </summary>
        public static VspdAndTcpInfo AddBridge(MainFrm frm, string name, int localPort)
        {
            Field<TextBox>(frm, "txb_ComName").Text = name;
            Field<TextBox>(frm, "txb_LocalPort").Text = localPort.ToString();
            Field<Button>(frm, "btn_Add").PerformClick();
            // Single throws if the click added no entry with this name or more than one, so a
            // failed add fails the test here.
            return MainFrm.List.Single(info => info._vspdName == name);
        }

        /// <summary>
        /// 在表格中选中通道后点删除
        /// </summary>
        public static void DeleteBridge(MainFrm frm, string name)
        {
            DataGridView grid = Field<DataGridView>(frm, "dg_Vspd");
            // The grid may fill in after the click, so the code waits until its row count matches
            // MainFrm.List. The row is then chosen by the entry's index in List, which relies on
            // rows following List order.
            Serial.WaitFor(() => grid.Rows.Count == MainFrm.List.Count);
            grid.CurrentCell = grid.Rows[MainFrm.List.FindIndex(info => info._vspdName == name)].Cells[0];
            Field<Button>(frm, "btn_Delete").PerformClick();
        }

        public static T Field<T>(Form form, string name) where T : Control
        {
            // Passing true makes Controls.Find search nested containers too. Single throws when
            // the name matches no control or several, and the cast throws if the control has
            // another type.
            return (T)form.Controls.Find(name, true).Single();
        }
    }
}
