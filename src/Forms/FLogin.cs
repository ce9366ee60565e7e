/*
 * Sends a random verification code by SMS and, when the typed code and number match the last send,
 * signs that number in on the hub. The send handler stores the number and code in two fields that
 * the login handler compares against, so a send must come first. A successful login stores the
 * hub's User in GlobalVarAndFunc.user, sets bLogin and closes the dialog with OK.
 */
using Microsoft.AspNetCore.SignalR.Client;

using OCR.SMS;

using Sunny.UI;

using System;
using System.Windows.Forms;

namespace OCR.Forms
{
    /// <summary>
    /// Sign-in by SMS code: the code goes to the phone through the SMS gateway, and the typed code
    /// signs the number in on the hub.
    /// </summary>
    public class FLogin : UIForm
    {
        /// <summary>
        /// Written together by each send and read only by the login handler; a later send replaces
        /// both, so only the newest code counts, and only for the number it went to.
        /// </summary>
        private string sentPhone = "";
        private string sentCode = "";

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblPhone;
        private System.Windows.Forms.Label lblCode;
        private System.Windows.Forms.TextBox uiTBPhone;
        private System.Windows.Forms.TextBox uiTBCode;
        private Sunny.UI.UIButton uiBtnSendCode;
        private Sunny.UI.UIButton uiBtnLogin;

        public FLogin()
        {
            InitializeComponent();
        }

        private void uiBtnSendCode_Click(object sender, EventArgs e)
        {
            string phone = uiTBPhone.Text.Trim();
            if (!SMSVeriCodeClass.CheckMobilePhone(phone))
            {
                UIMessageBox.Show("手机号格式不正确");
                return;
            }
            sentPhone = phone;
            sentCode = SMSVeriCodeClass.GetSMSValidCode(100000, 1000000);
            // The gateway credentials are the UidName and KeyMD5 values that FMain reads from
            // app.ini.
            string strReturn = SMSVeriCodeClass.SendSMSVeriCode(GlobalVarAndFunc.UidName, GlobalVarAndFunc.KeyMD5, phone, "您的验证码是" + sentCode);
            UIMessageBox.Show(SMSVeriCodeClass.GetResult(strReturn));
        }

        private void uiBtnLogin_Click(object sender, EventArgs e)
        {
            // Refuses until a code has been sent; both fields are trimmed as in the send handler,
            // so surrounding spaces don't matter.
            if (sentCode == "" || uiTBCode.Text.Trim() != sentCode || uiTBPhone.Text.Trim() != sentPhone)
            {
                UIMessageBox.Show("验证码不正确");
                return;
            }
            try
            {
                // Blocks the UI thread until the hub's Login answers; any failure shows the
                // message and leaves bLogin and the dialog as they were.
                GlobalVarAndFunc.user = GlobalVarAndFunc._connection.InvokeAsync<User>("Login", sentPhone).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                UIMessageBox.Show("登录失败：" + ex.Message);
                return;
            }
            GlobalVarAndFunc.bLogin = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器生成的代码

        private void InitializeComponent()
        {
            lblPhone = new Label();
            lblCode = new Label();
            uiTBPhone = new TextBox();
            uiTBCode = new TextBox();
            uiBtnSendCode = new Sunny.UI.UIButton();
            uiBtnLogin = new Sunny.UI.UIButton();
            SuspendLayout();
            // 
            // lblPhone
            // 
            lblPhone.Location = new System.Drawing.Point(20, 25);
            lblPhone.Name = "lblPhone";
            lblPhone.Size = new System.Drawing.Size(70, 25);
            lblPhone.Text = "手机号";
            // 
            // lblCode
            // 
            lblCode.Location = new System.Drawing.Point(20, 70);
            lblCode.Name = "lblCode";
            lblCode.Size = new System.Drawing.Size(70, 25);
            lblCode.Text = "验证码";
            // 
            // uiTBPhone
            // 
            uiTBPhone.Location = new System.Drawing.Point(95, 22);
            uiTBPhone.Name = "uiTBPhone";
            uiTBPhone.Size = new System.Drawing.Size(170, 25);
            uiTBPhone.TabIndex = 1;
            // 
            // uiTBCode
            // 
            uiTBCode.Location = new System.Drawing.Point(95, 67);
            uiTBCode.Name = "uiTBCode";
            uiTBCode.Size = new System.Drawing.Size(170, 25);
            uiTBCode.TabIndex = 3;
            // 
            // uiBtnSendCode
            // 
            uiBtnSendCode.Cursor = Cursors.Hand;
            uiBtnSendCode.Location = new System.Drawing.Point(275, 18);
            uiBtnSendCode.Name = "uiBtnSendCode";
            uiBtnSendCode.Size = new System.Drawing.Size(100, 32);
            uiBtnSendCode.TabIndex = 2;
            uiBtnSendCode.Text = "获取验证码";
            uiBtnSendCode.Click += uiBtnSendCode_Click;
            // 
            // uiBtnLogin
            // 
            uiBtnLogin.Cursor = Cursors.Hand;
            uiBtnLogin.Location = new System.Drawing.Point(140, 115);
            uiBtnLogin.Name = "uiBtnLogin";
            uiBtnLogin.Size = new System.Drawing.Size(100, 35);
            uiBtnLogin.TabIndex = 4;
            uiBtnLogin.Text = "登录";
            uiBtnLogin.Click += uiBtnLogin_Click;
            // 
            // FLogin
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(395, 170);
            Controls.Add(lblPhone);
            Controls.Add(lblCode);
            Controls.Add(uiTBPhone);
            Controls.Add(uiTBCode);
            Controls.Add(uiBtnSendCode);
            Controls.Add(uiBtnLogin);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "FLogin";
            StartPosition = FormStartPosition.CenterParent;
            Text = "登录";
            ResumeLayout(false);
        }
        #endregion
    }
}
