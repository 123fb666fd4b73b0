/*
 * Passes messages to Debug.WriteLine, which prints only in DEBUG builds.
 */
using System.Diagnostics;

namespace VspdDTU
{
    /// <summary>
    /// 调试输出
    /// </summary>
    public class MyDebug
    {
        public static void WriteLine(string message)
        {
            Debug.WriteLine(message);
        }
    }
}
