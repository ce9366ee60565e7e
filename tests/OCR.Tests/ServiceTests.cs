/*
 * Calls the Baidu OCR client that FMain creates, and the SMS helper, directly on the UI thread:
 * local and remote pictures must come back with their text among the recognized words, and an SMS
 * must land in the phone file only when the number is present.
 */
using OCR.SMS;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace OCR.Tests
{
    /// <summary>The project's Baidu and SMS helpers, through the real SDK and the stand-ins.</summary>
    public class ServiceTests
    {
        [Fact]
        public void GeneralBasicReadsTextOfLocalPicture() => App.Ui(() =>
        {
            // Touching Main runs FMain's Load, which creates GlobalVarAndFunc.OCR.
            Assert.NotNull(App.Main);
            Assert.Contains("\"words\": \"PICTURE TEXT 42\"", GlobalVarAndFunc.OCR.GeneralBasicDemo(App.Picture("PICTURE TEXT 42")));
        });

        [Fact]
        public void GeneralBasicUrlReadsTextOfPictureAtAddress() => App.Ui(() =>
        {
            Assert.NotNull(App.Main);
            byte[] png = File.ReadAllBytes(App.Picture("REMOTE IMAGE 7"));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:5077/");
            listener.Start();
            // Serves the same PNG to every request whatever the path; when the finally closes the
            // listener, the blocked GetContext fails and the loop ends.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    context.Response.OutputStream.Write(png, 0, png.Length);
                    context.Response.Close();
                }
            });
            try
            {
                Assert.Contains("\"words\": \"REMOTE IMAGE 7\"", GlobalVarAndFunc.OCR.GeneralBasicUrlDemo("http://127.0.0.1:5077/picture.png"));
            }
            finally
            {
                listener.Close();
            }
        });

        [Fact]
        public void SmsReachesThePhoneAndEmptyNumberIsRefused() => App.Ui(() =>
        {
            // A unique text lets the shared phone file be searched for this send alone.
            string text = "code " + Guid.NewGuid().ToString("N");
            Assert.Equal("成功发送1条短信！", SMSVeriCodeClass.GetResult(SMSVeriCodeClass.SendSMSVeriCode("uid", "key", "13800138000", text)));
            Assert.Contains("13800138000\t" + text, App.PhoneFile());

            Assert.Equal("手机号码为空", SMSVeriCodeClass.GetResult(SMSVeriCodeClass.SendSMSVeriCode("uid", "key", "", text)));
            // Exactly one line carries the text, so the empty-number send added none.
            Assert.Single(App.PhoneFile(), line => line.EndsWith(text));
        });
    }
}
