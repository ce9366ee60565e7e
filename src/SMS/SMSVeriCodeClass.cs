/*
 * Supports SMS verification codes with static helpers that share no fields. A code is drawn from a
 * cryptographic random source. It is sent by SendSMSVeriCode, which builds a URL-encoded query and
 * hands it to GetFromUrl, and GetResult turns that string reply into a Chinese message.
 * CheckMobilePhone tests number format with three patterns. Three update methods change per-IP
 * rows in the SQL Server table tIP through separate connections, and GetLocalIP finds this
 * machine's first IPv4 address.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Security.Cryptography;


namespace OCR.SMS
{
    public class SMSVeriCodeClass
    {
        //在[MinSeed, MaxSeed)范围内随机生成验证码
        public static string GetSMSValidCode(int MinSeed, int MaxSeed)
        {
            // Equal bounds are allowed and return MinSeed, since the range is empty-ended but the
            // code still needs a value.
            if (MinSeed > MaxSeed)
            {
                throw new ArgumentOutOfRangeException("MinSeed");
            }

            // Computed as long so extreme bounds cannot overflow: MinSeed int.MinValue and MaxSeed
            // int.MaxValue give 4294967295.
            long range = (long)MaxSeed - MinSeed;
            if (range == 0)
            {
                return MinSeed.ToString();
            }

            byte[] bytes = new byte[8];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            // Eight random bytes become one unsigned 64-bit value, which the modulo below folds
            // into 0 to range minus 1.
            ulong value = BitConverter.ToUInt64(bytes, 0);

            // With MinSeed 100000 and MaxSeed 1000000 the range is 900000, so a value of 900123
            // gives 123 and the code "100123", always six digits.
            return (MinSeed + (long)(value % (ulong)range)).ToString();
        }

        /// <summary>
        /// 发送短信验证码
        /// </summary>
        /// <param name="UidName">账户名</param>
        /// <param name="KeyMD5">密钥，非账户登陆密码</param>
        /// <param name="Phone">手机号</param>
        /// <param name="TextContent">短信内容</param>
        /// <returns>服务器返回值，请求失败返回null</returns>
        public static string SendSMSVeriCode(string UidName,string KeyMD5,string Phone,string TextContent)
        {
            //文件头
            string strUrl = @"http://utf8.sms.webchinese.cn/?";

            //请求变量
            string strUid = "Uid=";
            // Every part after the first starts with '&'; values are URL-encoded, so '&', '#' or
            // '+' in them stays part of the value.
            string strKey = "&key=";
            string strSmsMob = "&smsMob=";
            string strSmsText = "&smsText=";

            //拼接短信请求字符串
            strUrl = strUrl + strUid + Uri.EscapeDataString(UidName) + strKey + Uri.EscapeDataString(KeyMD5)
                + strSmsMob + Uri.EscapeDataString(Phone) + strSmsText + Uri.EscapeDataString(TextContent);

            //发送短信请求
            string strReturn = GetFromUrl(strUrl);

            // This is GetFromUrl's result, so it is null when the request fails, after the user
            // has already seen an error box.
            return strReturn;
        }

        //获取URL地址返回值
        public static string GetFromUrl(string url)
        {  
            string strVal = null;
             
            // A null, empty or all-space URL returns null at once without any request or message.
            if (url == null || url.Trim() == "")
            {
                return strVal;
            }

            try
            {
                HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(url);
                hwr.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
                hwr.Method = "GET";
                // Thirty minutes, 1800000 ms; the calling thread blocks on GetResponse until a
                // reply, an error or this limit.
                hwr.Timeout = 30 * 60 * 1000;
                // Reply bytes are decoded with the system ANSI code page from Encoding.Default.
                // Disposing the reader closes the response and frees its connection; unclosed
                // responses use up the connection limit and later requests wait forever.
                using (StreamReader sr = new StreamReader(hwr.GetResponse().GetResponseStream(), Encoding.Default))
                {
                    strVal = sr.ReadToEnd();
                }
            }
            catch (Exception exp) //异常处理
            {
                // Any failure, including DNS, timeout or an HTTP error status, yields null and
                // pops a message box, so callers run on a thread that can show UI.
                strVal = null;
                MessageBox.Show(exp.Message);
            }

            return strVal;
           
        }

        /// <summary>
        /// 发送短信返回状态
        /// </summary>
        /// <param name="strReturn">服务器返回值</param>
        /// <returns>中文描述</returns>
        public static string GetResult(string strReturn)
        {
            int iReturn = 0;

            try
            {
                // A null or non-numeric reply throws here and is caught below, so the exception's
                // message is returned in place of a status text.
                iReturn = int.Parse(strReturn);

                switch (iReturn)
                {
                    case -1:
                        strReturn = "没有该用户账户";
                        break;
                    case -2:
                        strReturn = "接口密钥不正确,不是账户登陆密码";
                        break;
                    case -21:
                        strReturn = "MD5接口密钥加密不正确";
                        break;
                    case -3:
                        strReturn = "短信数量不足";
                        break;
                    case -11:
                        strReturn = "该用户被禁用";
                        break;
                    case -14:
                        strReturn = "短信内容出现非法字符";
                        break;
                    case -4:
                        strReturn = "手机号格式不正确";
                        break;
                    case -41:
                        strReturn = "手机号码为空";
                        break;
                    case -42:
                        strReturn = "短信内容为空";
                        break;
                    case -51:
                        strReturn = "短信签名格式不正确,接口签名格式为：【签名内容】";
                        break;
                    case -52:
                        strReturn = "短信签名太长";
                        break;
                    case -6:
                        strReturn = "IP限制";
                        break;
                    // Every number not listed above, including 0 and unlisted negatives such as
                    // -5, falls here and is worded as a count sent, so "1" becomes 成功发送1条短信！.
                    default:
                        strReturn = "成功发送" + iReturn.ToString() + "条短信！";
                        break;
                }
            }
            catch (Exception e)
            {
                strReturn = e.Message;
            }

            return strReturn;
        }

        /// <summary>
        /// 判断手机号码是否合法
        /// </summary>
        /// <param name="phone">手机号</param>
        /// <returns>true,false</returns>
        public static bool CheckMobilePhone(string phone)
        {
            //手机号码正则表达式
            //移动正则表达式
            Regex regex1 = new Regex(@"^1[3578][01379]\d{8}$");

            //联通正则表达式
            Regex regex2 = new Regex(@"^1[34578][01256]\d{8}$");

            //电信正则表达式
            Regex regex3 = new Regex(@"^(134[012345678]\d{7}|1[34578][012356789]\d{8})$");

            // Any one match accepts: "13800138000" fails the first two patterns on its third digit
            // 8 but matches the second branch of the third. A null phone makes IsMatch throw
            // rather than return false.
            if (regex1.IsMatch(phone) || regex2.IsMatch(phone)||regex3.IsMatch(phone))
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 重置IP发送短信验证码的次数
        /// </summary>
        public static int ResetSendTimes(String IP)
        {
            // Each call opens and disposes its own connection from
            // GlobalVarAndFunc.SMSConnectionString, so calls share no transaction.
            using (SqlConnection sqlcnn = new SqlConnection(GlobalVarAndFunc.SMSConnectionString))
            {
                sqlcnn.Open();
                String sqlcmd = "update tIP set SendSMSTimes=0 where IP=@IP";
                SqlCommand cmd = new SqlCommand(sqlcmd, sqlcnn);
                // A null IP is sent as an empty string, since a null parameter value would leave
                // the parameter unsupplied and the command would fail.
                cmd.Parameters.AddWithValue("@IP", IP ?? "");
                int n = cmd.ExecuteNonQuery();

                // The count of rows changed; 0 means tIP has no row for this IP, and none of these
                // methods inserts one.
                return n;
            }
        }

        /// <summary>
        /// 每发送一次短信后更新值
        /// </summary>
        public static int UpdateSendTimes(String IP)
        {
            using (SqlConnection sqlcnn = new SqlConnection(GlobalVarAndFunc.SMSConnectionString))
            {
                sqlcnn.Open();
                // The increment runs inside the single UPDATE, so two calls at once each add one
                // instead of both writing the same value read earlier.
                String sqlcmd = "update tIP set SendSMSTimes = SendSMSTimes + 1 where IP=@IP";
                SqlCommand cmd = new SqlCommand(sqlcmd, sqlcnn);
                cmd.Parameters.AddWithValue("@IP", IP ?? "");
                int n = cmd.ExecuteNonQuery();

                return n;
            }
        }

        public static int UpdateSMSCodeTime(String IP)
        {
            using (SqlConnection sqlcnn = new SqlConnection(GlobalVarAndFunc.SMSConnectionString))
            {
                sqlcnn.Open();
                // getdate() stamps the database server's clock, not this machine's.
                String sqlcmd = "update tIP set SMSVeriCodeTime=getdate() where IP=@IP";
                SqlCommand cmd = new SqlCommand(sqlcmd, sqlcnn);
                cmd.Parameters.AddWithValue("@IP", IP ?? "");
                int n = cmd.ExecuteNonQuery();

                return n;
            }
        }


        

        public static string GetLocalIP()
        {
            try
            {
                //1.1使用System.Net.Dns类来获取指定的地址信息
                System.Net.IPHostEntry IpEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                // Only the first IPv4 entry in the resolver's list is returned, so on a machine
                // with several adapters the result follows that list's order.
                for (int i = 0; i < IpEntry.AddressList.Length; i++)
                {
                    //1.2从IP地址列表中筛选出IPv4类型的IP地址
                    //AddressFamily.InterNetwork表示此IP为IPv4,
                    //AddressFamily.InterNetworkV6表示此地址为IPv6类型
                    if (IpEntry.AddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        return IpEntry.AddressList[i].ToString();
                    }
                }
                // No IPv4 address gives an empty string, the same value returned after an error,
                // so callers cannot tell the two apart.
                return "";
            }
            catch (Exception ex)
            {
                MessageBox.Show("GetLocalIP Error!" + ex.Message);
                return "";
            }
        }


    }
}
