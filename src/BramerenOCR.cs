/*
 * Declares two enums whose Description attributes carry Chinese display labels, including
 * ConsumeType, the charge kind sent with each Consume call.
 */
using Microsoft.AspNetCore.SignalR.Client;

using Newtonsoft.Json;

using Sunny.UI;

using System.ComponentModel;
using System.Net.Http;

namespace OCR
{
    public enum CommonStatus
    {
        [Description("正常")]
        ENABLE = 0,
        [Description("停用")]
        DISABLE = 1,
        [Description("删除")]
        DELETED = 2
    }
    public enum ConsumeType
    {
        [Description("单张截图")]
        DZJT,
        [Description("单张图片")]
        DZTP,
    }
}
