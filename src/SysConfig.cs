using System;

namespace OCR
{
    /// <summary>
    /// One named setting. Value is stored as a string whatever it represents, and Status marks
    /// whether the entry is active.
    /// </summary>
    public class SysConfig
    {
        /// <summary>
        /// 名称
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// 配置代码
        /// </summary>
        public String Code { get; set; }
        /// <summary>
        /// 配置值
        /// </summary>
        public String Value { get; set; }
        /// <summary>
        /// 系统标记
        /// </summary>
        public String SysFlag { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public CommonStatus Status { get; set; }
        /// <summary>
        /// 分组Code
        /// </summary>
        public String GroupCode { get; set; }
    }   
    
}
