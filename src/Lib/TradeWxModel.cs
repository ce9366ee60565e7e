/*
 * Holds the fields of one payment trade as settable properties, with no logic, so nothing checks,
 * converts or links the values. TotalFee is the only numeric field. CashFee and every other field
 * are plain strings, so their format is whatever the caller puts in.
 */
using System;

namespace OCR.Lib
{
    public class TradeWxModel
    {

        /// <summary>
        /// 小程序ID
        /// </summary>
        public String AppId { get; set; }
        /// <summary>
        /// 商户号
        /// </summary>
        public String MchId { get; set; }
        /// <summary>
        /// 商品/交易金额
        /// </summary>
        public decimal TotalFee { get; set; }
        /// <summary>
        /// 商户订单号
        /// </summary>
        public String OutTradeNo { get; set; }
        /// <summary>
        /// 商家数据包
        /// </summary>
        public String Attach { get; set; }
        /// <summary>
        /// 银行类型
        /// </summary>
        public String BankType { get; set; }
        /// <summary>
        /// 现金支付金额
        /// </summary>
        public String CashFee { get; set; }
        //设备号
        public String DeviceInfo { get; set; }
        public String AuthCode { get; set; }
        public String FeeType { get; set; }
        /// <summary>
        /// A string rather than a bool, so any text the caller supplies is kept as is.
        /// </summary>
        public String IsSubscribe { get; set; }
        public String NonceStr { get; set; }
        public String OpenId { get; set; }
        public String ResultCode { get; set; }
        public String ReturnMsg { get; set; }
        public String Sign { get; set; }
        public String TimeEnd { get; set; }
        public String TradeType { get; set; }
        public String TransactionId { get; set; }
    }
}
