/*
 * Holds the fixed strings for the monitor windows: a two-row column-header table (Chinese, then
 * English), the CSV save-dialog filter, the save and close prompts, and the COM/VADP labels.
 */
namespace VspdDTU
{
    /// <summary>
    /// 监视窗口用到的字符串
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// 监视窗口的列标题，每行一种语言，列数即窗口的列数
        /// </summary>
        public static readonly string[,] UartDataMonitorForm =
        {
            { "类型", "时间", "接口", "字节数", "数据" },
            { "Type", "Timestamp", "Api", "Bytes", "Data" }
        };
        /// <summary>
        /// File dialogs read this as "description|pattern".
        /// </summary>
        public static string FileExtensions = "CSV文件(*.csv)|*.csv";
        public static string FileReadonly = "文件是只读的，无法保存";
        public static string FileExistTitle = "文件已存在，是否替换？";
        public static string Prompt = "提示";
        public static string SaveSuccess = "保存成功";
        public static string SaveFailed = "保存失败";
        public static string StopMonitorData = "停止监视并关闭窗口？";
        public static string COM = "COM";
        public static string VADP = "VADP";
    }
}
