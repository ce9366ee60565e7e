/*
 * Wraps the Baidu AIP OCR client for general text recognition, on a local image file or a remote
 * image URL. The constructor builds one client from the keys in GlobalVarAndFunc, and both methods
 * then use it. Each method calls the service twice: first without options, printing that reply to
 * the console, then with language, direction and probability options, returning that reply as
 * text.
 */
using Baidu.Aip.Ocr;
using System;
using System.Collections.Generic;
using System.IO;

namespace OCR.OCR
{
    public class BaiduOCR
    {
        private Baidu.Aip.Ocr.Ocr client;

        public BaiduOCR()
        {
            // 初始化一个AipOcr
            client = new Baidu.Aip.Ocr.Ocr(GlobalVarAndFunc.API_KEY, GlobalVarAndFunc.SECRET_KEY);
            client.Timeout = 60000;  // 修改超时时间
        }

        public string GeneralBasicDemo(string filename) {
            // The whole file is read into memory and sent as bytes; a missing or unreadable file
            // throws here before any request.
            var image = File.ReadAllBytes(filename);

            // 调用通用文字识别, 图片参数为本地图片
            Console.WriteLine(client.GeneralBasic(image));

            // 如果有可选参数
            var options = new Dictionary<string, object>{
                {"language_type", "CHN_ENG"},
                {"detect_direction", "true"},
                {"detect_language", "true"},
                {"probability", "true"}
            };
            // 带参数调用通用文字识别, 图片参数为本地图片
            return client.GeneralBasic(image, options).ToString();
        }

        /// <summary>
        /// The URL is passed to the service as is, so the service fetches the image itself and the
        /// local machine never reads it.
        /// </summary>
        public string GeneralBasicUrlDemo(string url)
        {
            // 调用通用文字识别, 图片参数为远程url图片
            Console.WriteLine(client.GeneralBasicUrl(url));

            // 如果有可选参数
            var options = new Dictionary<string, object>{
                {"language_type", "CHN_ENG"},
                {"detect_direction", "true"},
                {"detect_language", "true"},
                {"probability", "true"}
            };
            // 带参数调用通用文字识别, 图片参数为远程url图片
            return client.GeneralBasicUrl(url, options).ToString();
        }

        
    }
}
