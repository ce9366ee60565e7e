/*
 * Lets a logged-in user with a balance of at least 1 read the text in one picture, chosen from a
 * file dialog or captured from the screen, and then copy or save that text. Each path passes the
 * image file to GlobalVarAndFunc.OCR.GeneralBasicDemo, turns the JSON reply into lines through
 * WriteTo, shows the image in pictureBox1, and sends a Consume call over
 * GlobalVarAndFunc._connection carrying the result text. For a capture, ScreenShot opens a Catch
 * window whose events report back to SetisScreenShot and SetPath. ASC takes control sizes on Load
 * and rescales them on SizeChanged.
 */
using CYQ.Data.Tool;

using Microsoft.AspNetCore.SignalR.Client;

using Sunny.UI;

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace OCR.Controls
{
    public class FOnePic : UIPage
    {
        /// <summary>
        /// Set only through SetisScreenShot by the Catch window's event; while it is true,
        /// ScreenShot opens no second capture window.
        /// </summary>
        private bool isScreenShot = false;

        private System.ComponentModel.IContainer components = null;
        private Sunny.UI.UIRichTextBox uiTBResult;
        private Sunny.UI.UILine uiLine3;
        private Sunny.UI.UILine uiLine1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Sunny.UI.UIButton uiSave;
        private Sunny.UI.UIButton uiRecognize;
        private Sunny.UI.UIButton uiBtnScreenShot;
        private Sunny.UI.UIButton uiResCopy;

        public FOnePic()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ControlInitializeSize runs once on Load and ControlAutoSize on every SizeChanged, both
        /// with this page.
        /// </summary>
        readonly AutoSizeFormClass ASC = new AutoSizeFormClass();
        private void FOnePic_Load(object sender, EventArgs e)
        {
            ASC.ControlInitializeSize(this);
        }

        /// <summary>
        /// Joins the words of each words_result entry with CRLF and appends one extra CRLF, so
        /// entries "A" and "B" append "A\r\nB\r\n\r\n". A reply that fails to parse, or that has no
        /// words_result list, throws inside the try and only shows a message box.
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

        private void FOnePic_SizeChanged(object sender, EventArgs e)
        {
            ASC.ControlAutoSize(this);
        }

        /// <summary>
        /// Shared by the recognize button and a double-click on the preview; the login and balance
        /// checks run before any dialog opens.
        /// </summary>
        private void OpenPicRecognize()
        {
            if (!GlobalVarAndFunc.bLogin)
            {
                UIMessageBox.Show("请登录后操作！");
                return;
            }
            if (GlobalVarAndFunc.user.Yunbi < 1)
            {
                UIMessageBox.Show("余额不足，请充值！");
                return;
            }
            OpenFileDialog ofDialog = new OpenFileDialog();
            ofDialog.InitialDirectory = Application.StartupPath;
            ofDialog.Filter = "All files(*.*)|*.*|image files|*.jpg;*.png;*.bmp";
            // FilterIndex counts from 1, so 2 makes the image-files entry the default filter.
            ofDialog.FilterIndex = 2;
            ofDialog.RestoreDirectory = true;

            // 单图识别 一次性只识别一张图片 ----按键选择图片识别
            if (ofDialog.ShowDialog() == DialogResult.OK)
            {
                // Cleared first so that the text sent with the charge below holds only this
                // picture's result.
                uiTBResult.Text = "";
                string path = ofDialog.FileName;
                WriteTo(GlobalVarAndFunc.OCR.GeneralBasicDemo(path));
                // A file that is no picture is refused and not charged; the picture shown before
                // stays until a new one has loaded, and is then released.
                try
                {
                    Image previous = pictureBox1.Image;
                    pictureBox1.Image = Image.FromFile(path);
                    previous?.Dispose();
                }
                catch (Exception ex)
                {
                    UIMessageBox.Show("打开图片出错，出错原因：" + ex.Message);
                    return;
                }
                // Sends the user id, amount 1, kind DZTP and the recognized text; the call is not
                // awaited, so this handler returns before the server answers.
                GlobalVarAndFunc._connection.InvokeAsync("Consume",GlobalVarAndFunc.user.Id,1,ConsumeType.DZTP, uiTBResult.Text);
            }
        }

        private void uiRecognize_Click(object sender, EventArgs e)
        {
            OpenPicRecognize();
        }

        /// <summary>
        /// Saving is refused unless the user is logged in, the balance is at least 1 and there is
        /// result text.
        /// </summary>
        private void uiSave_Click(object sender, EventArgs e)
        {

            if (!GlobalVarAndFunc.bLogin)
            {
                UIMessageBox.Show("请登录后操作！");
                return;
            }
            if (GlobalVarAndFunc.user.Yunbi < 1)
            {
                UIMessageBox.Show("余额不足，请充值！");
                return;
            }
            if (uiTBResult.Text.IsNullOrEmpty())
            {
                UIMessageBox.Show("识别结构为空，请识别后保存！");
                return;
            }
            SaveFileDialog DObj;
            DObj = new SaveFileDialog();
            DObj.Title = "请选择要保存的⽂件路径";
            DObj.InitialDirectory = Application.StartupPath;
            DObj.Filter = "⽂本⽂件|*.txt|所有⽂件|*.*";

            // 获取选择保存路径的结果，其结果信息存储在枚举类型DialogResult中
            // DialogResult：⽤于指定对话框的返回值类型。
            // 此处，检测打开对话框返回的返回值，⻅如果点击的是选择⾃路径按钮，则该按钮的返回值是DialogResult类中
            // 的OK，否则是DialogResult类中的Cancel。
            // 因此，可以通过判断("打开"按钮的返回值 == DialogResult.OK)来判断⽤户是否点击了选择保存路径按钮
            if (DObj.ShowDialog() == DialogResult.OK)
            {
                // 创建⽂件对象m_FileStream
                // FileStream：实例化FileStream类可以为该类属性进⾏赋值，另外也可以通过FileStream类获取基础操作系统⽂件句柄
                // FileMode：实⽤于指定操作系统打开⽂件的方式。
                // FileAccess：实例化FileAccess可以设置⽂件的访问权限，如读权限、写权限，此处设置为：可以向⽂件中写⼊数据。
                using (FileStream m_FileStream = new FileStream(DObj.FileName, FileMode.Create, FileAccess.Write))
                {
                    // 获取⽤户在TextBox控件中输⼊的信息

                    // Encoding类：表示字符编码，该类提供了常⽤字符编码的实现
                    byte[] m_TextBoxContent = System.Text.Encoding.Default.GetBytes(uiTBResult.Text.Trim());

                    // The stream was opened with FileMode.Create, so the trimmed text replaces any
                    // earlier content of the chosen file.
                    m_FileStream.Write(m_TextBoxContent, 0, m_TextBoxContent.Length);
                }
            }
        }

        /// <summary>
        /// Only wires the Catch window's two events to this page and shows it; the recognition
        /// itself starts when SetPath is called with the captured file.
        /// </summary>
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
        /// True hides the hosting form for the capture and false shows it again.
        /// </summary>
        public void SetisScreenShot(bool isScreenShot)
        {
            this.isScreenShot = isScreenShot;
            if (isScreenShot)
            {
                ParentForm.Hide();
                return;
            }
            ParentForm.Show();
        }

        /// <summary>
        /// Called by the Catch window with the captured file; it recognizes the file, shows it and
        /// charges one unit of kind DZJT with the result text.
        /// </summary>
        public void SetPath(string path)
        {
            WriteTo(GlobalVarAndFunc.OCR.GeneralBasicDemo(path));
            pictureBox1.Image = Image.FromFile(path);
            GlobalVarAndFunc._connection.InvokeAsync("Consume", GlobalVarAndFunc.user.Id, 1, ConsumeType.DZJT, uiTBResult.Text);
        }


        private void uiBtnScreenShot_Click(object sender, EventArgs e)
        {
            if (!GlobalVarAndFunc.bLogin)
            {
                UIMessageBox.Show("请登录后操作！");
                return;
            }
            if (GlobalVarAndFunc.user.Yunbi < 1)
            {
                UIMessageBox.Show("余额不足，请充值！");
                return;
            }
            // The result box and the old image are cleared before capture, so SetPath later sends
            // only this capture's text.
            uiTBResult.Text = "";
            // Disposed, then set to null so the box never paints a disposed image; Refresh blanks
            // it at once.
            pictureBox1.Image?.Dispose();
            pictureBox1.Image = null;
            pictureBox1.Refresh();
            ScreenShot();
        }
        /// <summary>
        /// Replaces the result box with clipboard text, only when the clipboard holds text.
        /// </summary>
        private void PasteClipboard()
        {
            IDataObject rem = Clipboard.GetDataObject();
            if (rem.GetDataPresent(DataFormats.Text))
            {
                this.uiTBResult.Text = (string)rem.GetData(DataFormats.Text);
            }
        }

        private void uiWebRecognize_Click(object sender, EventArgs e)
        {
            if (!GlobalVarAndFunc.bLogin)
            {
                UIMessageBox.Show("请登录后操作！");
                return;
            }
            if (GlobalVarAndFunc.user.Yunbi < 1)
            {
                UIMessageBox.Show("余额不足，请充值！");
                return;
            }
            this.uiTBResult.Text = "";

        }

        /// <summary>
        /// The empty check also keeps Clipboard.SetText from being given an empty string, which it
        /// rejects.
        /// </summary>
        private void uiResCopy_Click(object sender, EventArgs e)
        {

            if (!GlobalVarAndFunc.bLogin)
            {
                UIMessageBox.Show("请登录后操作！");
                return;
            }
            if (GlobalVarAndFunc.user.Yunbi < 1)
            {
                UIMessageBox.Show("余额不足，请充值！");
                return;
            }
            if (uiTBResult.Text.IsNullOrEmpty())
            {
                UIMessageBox.Show("识别结构为空，请识别后保存！");
                return;
            }
            Clipboard.SetText(uiTBResult.Text);
        }

        /// <summary>
        /// Double-clicking the preview starts the same pick-and-recognize flow as the button.
        /// </summary>
        private void pictureBox1_DoubleClick(object sender, EventArgs e)
        {
            OpenPicRecognize();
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
            uiTBResult = new Sunny.UI.UIRichTextBox();
            uiLine3 = new Sunny.UI.UILine();
            uiLine1 = new Sunny.UI.UILine();
            pictureBox1 = new PictureBox();
            uiSave = new Sunny.UI.UIButton();
            uiRecognize = new Sunny.UI.UIButton();
            uiBtnScreenShot = new Sunny.UI.UIButton();
            uiResCopy = new Sunny.UI.UIButton();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // uiTBResult
            // 
            uiTBResult.FillColor = System.Drawing.Color.White;
            uiTBResult.Font = new System.Drawing.Font("微软雅黑", 12F);
            uiTBResult.Location = new System.Drawing.Point(465, 66);
            uiTBResult.Margin = new Padding(4, 5, 4, 5);
            uiTBResult.MinimumSize = new System.Drawing.Size(1, 1);
            uiTBResult.Name = "uiTBResult";
            uiTBResult.Padding = new Padding(2);
            uiTBResult.ShowText = false;
            uiTBResult.Size = new System.Drawing.Size(367, 415);
            uiTBResult.TabIndex = 34;
            uiTBResult.TextAlignment = ContentAlignment.MiddleCenter;
            uiTBResult.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // uiLine3
            // 
            uiLine3.Font = new System.Drawing.Font("微软雅黑", 12F);
            uiLine3.Location = new System.Drawing.Point(465, 38);
            uiLine3.MinimumSize = new System.Drawing.Size(16, 16);
            uiLine3.Name = "uiLine3";
            uiLine3.Size = new System.Drawing.Size(367, 20);
            uiLine3.TabIndex = 52;
            uiLine3.Text = "识别结果";
            uiLine3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            uiLine3.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // uiLine1
            // 
            uiLine1.Font = new System.Drawing.Font("微软雅黑", 12F);
            uiLine1.Location = new System.Drawing.Point(12, 38);
            uiLine1.MinimumSize = new System.Drawing.Size(16, 16);
            uiLine1.Name = "uiLine1";
            uiLine1.Size = new System.Drawing.Size(446, 20);
            uiLine1.TabIndex = 53;
            uiLine1.Text = "图片预览";
            uiLine1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            uiLine1.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // pictureBox1
            // 
            pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            pictureBox1.Location = new System.Drawing.Point(12, 66);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(446, 415);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 54;
            pictureBox1.TabStop = false;
            pictureBox1.DoubleClick += pictureBox1_DoubleClick;
            // 
            // uiSave
            // 
            uiSave.Cursor = Cursors.Hand;
            uiSave.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiSave.Location = new System.Drawing.Point(843, 442);
            uiSave.MinimumSize = new System.Drawing.Size(1, 1);
            uiSave.Name = "uiSave";
            uiSave.Size = new System.Drawing.Size(100, 35);
            uiSave.TabIndex = 78;
            uiSave.Text = "保存结果";
            uiSave.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiSave.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            uiSave.Click += uiSave_Click;
            // 
            // uiRecognize
            // 
            uiRecognize.Cursor = Cursors.Hand;
            uiRecognize.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiRecognize.Location = new System.Drawing.Point(843, 333);
            uiRecognize.MinimumSize = new System.Drawing.Size(1, 1);
            uiRecognize.Name = "uiRecognize";
            uiRecognize.Size = new System.Drawing.Size(100, 35);
            uiRecognize.TabIndex = 78;
            uiRecognize.Text = "选图识别";
            uiRecognize.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiRecognize.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            uiRecognize.Click += uiRecognize_Click;
            // 
            // uiBtnScreenShot
            // 
            uiBtnScreenShot.Cursor = Cursors.Hand;
            uiBtnScreenShot.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiBtnScreenShot.Location = new System.Drawing.Point(843, 282);
            uiBtnScreenShot.MinimumSize = new System.Drawing.Size(1, 1);
            uiBtnScreenShot.Name = "uiBtnScreenShot";
            uiBtnScreenShot.Size = new System.Drawing.Size(100, 35);
            uiBtnScreenShot.TabIndex = 79;
            uiBtnScreenShot.Text = "截图识别";
            uiBtnScreenShot.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiBtnScreenShot.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            uiBtnScreenShot.Click += uiBtnScreenShot_Click;
            // 
            // uiResCopy
            // 
            uiResCopy.Cursor = Cursors.Hand;
            uiResCopy.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiResCopy.Location = new System.Drawing.Point(843, 386);
            uiResCopy.MinimumSize = new System.Drawing.Size(1, 1);
            uiResCopy.Name = "uiResCopy";
            uiResCopy.Size = new System.Drawing.Size(100, 35);
            uiResCopy.TabIndex = 78;
            uiResCopy.Text = "复制结果";
            uiResCopy.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiResCopy.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            uiResCopy.Click += uiResCopy_Click;
            // 
            // FOnePic
            // 
            AllowShowTitle = true;
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(970, 500);
            Controls.Add(uiBtnScreenShot);
            Controls.Add(uiResCopy);
            Controls.Add(uiRecognize);
            Controls.Add(uiSave);
            Controls.Add(pictureBox1);
            Controls.Add(uiLine1);
            Controls.Add(uiLine3);
            Controls.Add(uiTBResult);
            Name = "FOnePic";
            Padding = new Padding(0, 35, 0, 0);
            ShowTitle = true;
            Symbol = 61462;
            Text = "单图识别";
            Load += FOnePic_Load;
            SizeChanged += FOnePic_SizeChanged;
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
