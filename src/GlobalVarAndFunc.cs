/*
 * Holds process-wide state as static fields: the SignalR hub connection and its endpoint, the
 * signed-in user and login flag, configuration paths and strings, credentials and the OCR client
 * instance.
 */
using Microsoft.AspNetCore.SignalR.Client;
using OCR.OCR;
using System;

namespace OCR
{
    public static class GlobalVarAndFunc
    {
       
        /// <summary>
        /// Not initialized here, so it stays null until something assigns it.
        /// </summary>
        public static HubConnection _connection;

        public static User user = new User();//当前用户

        public static Boolean bLogin = false;//是否已登录

     
        public static string screenshotPath = "";//百度截图路径
        /// <summary>
        /// 全局通讯接口
        /// </summary>
        public static string hubUrl = "http://203.0.113.10:5000/hubs/aihub";
        /// <summary>
        /// 官方公告网址
        /// </summary>
        public static string informUrl = "";   
        /// <summary>
        /// 官方网址
        /// </summary>
        public static string officialUrl = "";   
      
        //机器码
        public static string machineCode = "";
        //版本日期
        public static string version = "20220730";
        //使用说明
        public static string rule = "";
        /// <summary>
        /// Resolved from the current working directory when the class is first used, so later
        /// directory changes do not move the ini path.
        /// </summary>
        public static string iniFilePath = Environment.CurrentDirectory + "\\app.ini";
        public static AIVersion updateVersion = new AIVersion();
    
        //服务器
        public static string UidName = "";//授权用户
        public static string KeyMD5 = "";//密钥
        public static string SMSConnectionString = "";//短信计数数据库连接

        public static string API_KEY = "";
        public static string SECRET_KEY = "";
        /// <summary>
        /// Starts null and must be assigned before any OCR call goes through it.
        /// </summary>
        public static BaiduOCR OCR = null;
    }
}
