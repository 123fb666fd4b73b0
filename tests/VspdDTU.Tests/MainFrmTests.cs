using System.Linq;
using System.Windows.Forms;
using VspdDTU.Properties;
using Xunit;

namespace VspdDTU.Tests
{
    public class MainFrmTests
    {
        [Fact]
        public void AddAndDeleteBridgeKeepListAndSettings()
        {
            MainFrm frm = new MainFrm();
            frm.Show();
            string name = "COM" + Serial.FreePort();
            Field<TextBox>(frm, "txb_ComName").Text = name;
            Field<TextBox>(frm, "txb_LocalPort").Text = Serial.FreePort().ToString();
            Field<Button>(frm, "btn_Add").PerformClick();
            Assert.Contains(MainFrm.List, info => info._vspdName == name && info._tcpType == 3);
            Assert.Contains(Settings.Default.VspdList.Cast<string>(), item => item.StartsWith(name + "|"));

            DataGridView grid = Field<DataGridView>(frm, "dg_Vspd");
            Serial.WaitFor(() => grid.Rows.Count == MainFrm.List.Count);
            grid.CurrentCell = grid.Rows[MainFrm.List.FindIndex(info => info._vspdName == name)].Cells[0];
            Field<Button>(frm, "btn_Delete").PerformClick();
            Assert.DoesNotContain(MainFrm.List, info => info._vspdName == name);
            Assert.DoesNotContain(Settings.Default.VspdList.Cast<string>(), item => item.StartsWith(name + "|"));
            frm.Close();
        }

        public static T Field<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }
    }
}
