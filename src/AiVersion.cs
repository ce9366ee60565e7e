namespace OCR
{
    /// <summary>
    /// Describes a tool's update entry: its name, whether it is shown, and where to download it.
    /// </summary>
    public class AIVersion
    {
        /// <summary>
        /// 工具名
        /// </summary>    
        public string Name { get; set; }
        /// <summary>
        /// 是否显示
        /// </summary>        
        public bool Enabled { get; set; }
        /// <summary>
        /// 下载地址
        /// </summary>
        public string DownloadUrl { get; set; }
        /// <summary>
        /// 备注
        /// </summary>    
        public string Comment { get; set; }
    }
}
