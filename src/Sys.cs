namespace VspdDTU
{
    /// <summary>
    /// 全局参数
    /// </summary>
    public class Sys
    {
        /// <summary>
        /// 是否输出调试信息
        /// </summary>
        public static bool IsDebug = false;
        /// <summary>
        /// 配置文件中 [Profile] 节的参数
        /// </summary>
        public static IniFile Profile = new IniFile("Profile");
        /// <summary>
        /// 两个监视窗口：0——TX，1——RX
        /// </summary>
        public static MonitorDataForm[] MdfArray = new MonitorDataForm[2];
        /// <summary>
        /// 为 false 时监视窗口打开后直接开始监视
        /// </summary>
        public static bool isMonitorRertult = false;
    }
}
