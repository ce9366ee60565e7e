/*
 * Captures part of the screen and shows its recognized text next to the captured image. The button
 * calls ScreenShot, which opens a Catch window and subscribes to its two events. The window
 * reports its capturing state to SetisScreenShot and the saved file path to SetPath. SetPath runs
 * GeneralBasicDemo on that file, appends the lines through WriteTo and shows the image. On this
 * page nothing is charged and no login is checked.
 */
using CYQ.Data.Tool;

using Newtonsoft.Json;

using Sunny.UI;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace OCR.Controls
{
    /// <summary>
    /// FOnePic and FScreenshot both subscribe to the Catch window's events through these two
    /// delegates: SetICS carries the capturing flag and SetImagePath the captured file's path.
    /// </summary>
    public delegate void SetICS(bool isScreenShot);
    public delegate void SetImagePath(string path);
    public class FScreenshot : UIPage
    {
        /// <summary>
        /// While true, a click opens no new Catch window; only SetisScreenShot changes it.
        /// </summary>
        private bool isScreenShot = false;

        private System.ComponentModel.IContainer components = null;
        #region 显示界面
        private Sunny.UI.UIButton uiBtnScreenShot;
        private Sunny.UI.UILine uiLine1;
        private Sunny.UI.UILine uiLine3;
        private Sunny.UI.UIRichTextBox uiTBResult;
        private System.Windows.Forms.PictureBox pbScreenShot;
        #endregion
        private void FScreenshot_Load(object sender, EventArgs e)
        {

        }

        public FScreenshot()
        {
            InitializeComponent();
        }
        private void ScreenShot()
        {
            if (!isScreenShot)
            {
                Catch cat = new Catch();
                cat.SetICSEvent += new SetICS(SetisScreenShot);
                cat.SetImagePathEvent += new SetImagePath(SetPath);
                cat.Show();
            }
        }
        /// <summary>
        /// Unlike FOnePic, only the flag is stored and the hosting form stays visible.
        /// </summary>
        public void SetisScreenShot(bool isScreenShot)
        {
            this.isScreenShot = isScreenShot;
        }
        private void uiBtnScreenShot_Click(object sender, EventArgs e)
        {
            ScreenShot();
        }

        /// <summary>
        /// The result box is never cleared on this page, so the text of successive captures
        /// accumulates, each block followed by a blank line.
        /// </summary>
        public void WriteTo(string returnstr)
        {
            try
            {
                ReturnJson returnjson = JsonHelper.ToEntity<ReturnJson>(returnstr);
                string result = "";
                for (int i = 0; i < returnjson.words_result.Count; i++)
                {
                    result += returnjson.words_result[i].words + "\r\n";
                }
                uiTBResult.AppendText(result + "\r\n");
            }
            catch (Exception ex)
            {
                MessageBox.Show("解析出错，出错原因：" + ex.Message);
            }
        }

        public void SetPath(string path)
        {
            WriteTo(GlobalVarAndFunc.OCR.GeneralBasicDemo(path));
            // Image.FromFile keeps the file open while the image is shown; the previous capture's
            // is released first.
            pbScreenShot.Image?.Dispose();
            pbScreenShot.Image = Image.FromFile(path);
        }
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            uiBtnScreenShot = new Sunny.UI.UIButton();
            uiLine1 = new Sunny.UI.UILine();
            uiLine3 = new Sunny.UI.UILine();
            uiTBResult = new Sunny.UI.UIRichTextBox();
            pbScreenShot = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)pbScreenShot).BeginInit();
            SuspendLayout();
            // 
            // uiBtnScreenShot
            // 
            uiBtnScreenShot.Cursor = Cursors.Hand;
            uiBtnScreenShot.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiBtnScreenShot.Location = new System.Drawing.Point(340, 454);
            uiBtnScreenShot.MinimumSize = new System.Drawing.Size(1, 1);
            uiBtnScreenShot.Name = "uiBtnScreenShot";
            uiBtnScreenShot.Size = new System.Drawing.Size(100, 35);
            uiBtnScreenShot.TabIndex = 1;
            uiBtnScreenShot.Text = "截图";
            uiBtnScreenShot.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiBtnScreenShot.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            uiBtnScreenShot.Click += new System.EventHandler(uiBtnScreenShot_Click);
            // 
            // uiLine1
            // 
            uiLine1.Font = new System.Drawing.Font("微软雅黑", 12F);
            uiLine1.Location = new System.Drawing.Point(35, 57);
            uiLine1.MinimumSize = new System.Drawing.Size(16, 16);
            uiLine1.Name = "uiLine1";
            uiLine1.Size = new System.Drawing.Size(331, 20);
            uiLine1.TabIndex = 55;
            uiLine1.Text = "图片预览";
            uiLine1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            uiLine1.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // uiLine3
            // 
            uiLine3.Font = new System.Drawing.Font("微软雅黑", 12F);
            uiLine3.Location = new System.Drawing.Point(425, 57);
            uiLine3.MinimumSize = new System.Drawing.Size(16, 16);
            uiLine3.Name = "uiLine3";
            uiLine3.Size = new System.Drawing.Size(326, 20);
            uiLine3.TabIndex = 54;
            uiLine3.Text = "识别结果";
            uiLine3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            uiLine3.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // uiTBResult
            // 
            uiTBResult.FillColor = System.Drawing.Color.White;
            uiTBResult.Font = new System.Drawing.Font("微软雅黑", 12F);
            uiTBResult.Location = new System.Drawing.Point(425, 83);
            uiTBResult.Margin = new Padding(4, 5, 4, 5);
            uiTBResult.MinimumSize = new System.Drawing.Size(1, 1);
            uiTBResult.Name = "uiTBResult";
            uiTBResult.Padding = new Padding(2);
            uiTBResult.ShowText = false;
            uiTBResult.Size = new System.Drawing.Size(331, 353);
            uiTBResult.TabIndex = 56;
            uiTBResult.TextAlignment = ContentAlignment.MiddleCenter;
            uiTBResult.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // pbScreenShot
            // 
            pbScreenShot.BorderStyle = BorderStyle.FixedSingle;
            pbScreenShot.Location = new System.Drawing.Point(35, 83);
            pbScreenShot.Name = "pbScreenShot";
            pbScreenShot.Size = new System.Drawing.Size(331, 353);
            pbScreenShot.SizeMode = PictureBoxSizeMode.StretchImage;
            pbScreenShot.TabIndex = 55;
            pbScreenShot.TabStop = false;
            // 
            // FScreenshot
            // 
            AllowShowTitle = true;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(800, 498);
            Controls.Add(pbScreenShot);
            Controls.Add(uiTBResult);
            Controls.Add(uiLine1);
            Controls.Add(uiLine3);
            Controls.Add(uiBtnScreenShot);
            Name = "FScreenshot";
            Padding = new Padding(0, 35, 0, 0);
            ShowTitle = true;
            Symbol = 61636;
            Text = "截图识别";
            Load += FScreenshot_Load;
            ((System.ComponentModel.ISupportInitialize)pbScreenShot).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
