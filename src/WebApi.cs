using System.Collections.Generic;
using System.Windows.Forms;

namespace VspdDTU
{
    /// <summary>
    /// API 业务实现
    /// </summary>
    class WebApi
    {
        #region API 接口列表
        /// <summary>
        /// 获取机构信息
        /// </summary>
        public static object OrgInfo;
        /// <summary>
        /// 获取group列表
        /// </summary>
        public static object GroupList;
        /// <summary>
        /// 根据device_id 获取设备详情
        /// </summary>
        public static object devInfo;
        /// <summary>
        /// 历史时间点数据
        /// </summary>
        public static object devhistory;
        #endregion

        /// <summary>
        /// Held as object although it starts as an OrgInfo, so callers must cast before reading its
        /// fields.
        /// </summary>
        public static object orgInfo = new OrgInfo();
        /// <summary>
        /// Both lists start empty rather than null, so they can be enumerated before any fetch has
        /// filled them.
        /// </summary>
        public static List<GroupList> groupList = new List<GroupList>();
        public static List<DevInfo> devList = new List<DevInfo>();
        /// <summary>
        /// These start as empty strings boxed as object; compare them as strings, not by reference.
        /// </summary>
        public static object getStr = "";
        public static object url = "";
        public static object token = "";
        private static object ws;

        #region API地址

        /// <summary>
        /// 返回WebSocket 服务主机地址
        /// </summary>
        public static string GetWWSUrl(object api_token)
        {
            // Returns null, so callers must handle a missing host address.
            return null;
        }

        /// <summary>
        /// 获取机构详情
        /// </summary>
        public static void Get()
        {
        }


        /// <summary>
        /// 获取机构详情
        /// </summary>
        public static string GetOrg(object gurl, object gtoken)
        {
            return null;
        }

        /// <summary>
        /// 生成GUID
        /// </summary>
        public static string getGUID()
        {
            return null;
        }

        /// <summary>
        /// 休眠线程
        /// </summary>
        public static bool Delay(int delayTime)
        {
            // Returns true at once for any delayTime, including zero or negative values, without
            // waiting.
            return true;
        }
        /// <summary>
        /// 实时获取机构信息
        /// </summary>
        public static string GetOrgId(object Token)
        {
            return null;
        }

        /// <summary>
        /// 返回true 为错误 false 表示正本
        /// </summary>
        public static bool GetCodeOrMessage(object str)
        {
            // Always returns true, which by the rule above means every input, including null, is
            // reported as an error.
            return true;
        }

        /// <summary>
        /// 测试主机连通性
        /// </summary>
        public static bool TestWWSUrl(object wwsUrl)
        {
            // Reports the host as reachable for any argument, including null.
            return true;
        }

        /// <summary>
        /// socket 建立与断开
        /// </summary>
        public static void mes()
        {
        }

        /// <summary>
        /// 根据device_id 获取设备详情,可根据 selatedGroupId 确定属于那个组
        /// </summary>
        public static string GetDevOfGroupUrl(object id, object GroupId)
        {
            return null;
        }

        /// <summary>
        /// 获取Group 列表
        /// </summary>
        public static string GetGroupListUrl(object id)
        {
            return null;
        }
        /// <summary>
        /// 获取设备在本机构中的状态 返回true 设备在本机构中 false设备不属于本机构
        /// </summary>
        public static bool GetDevState(object devNum, object token, ref string devState)
        {
            // Returns true and leaves devState as the caller set it; as a ref argument it must be
            // assigned before the call.
            return true;
        }

        public static string GetConStateUrl(object id, object device_id)
        {
            return null;
        }
        /// <summary>
        /// 获取设备的加密串
        /// </summary>
        public static bool getdevicnid(object token, object devnum, ref string devicnid)
        {
            // Returns true and leaves devicnid unchanged.
            return true;
        }
        /// <summary>
        /// 设置机构信息
        /// </summary>
        public static void SetOrg()
        {
        }
        /// <summary>
        /// 设置分组列表信息
        /// </summary>
        public static void SetGroupList()
        {
        }
        /// <summary>
        /// 设置设备列表信息
        /// </summary>
        public static void SetDevInfo()
        {
        }
        #endregion
    }

    public class OrgInfo
    {
        public string id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Limit and count are strings, so parse them before comparing usage against the limit.
        /// </summary>
        public string device_limit { get; set; }
        /// <summary>
        /// 使用数
        /// </summary>
        public string device_count { get; set; }
    }
}
