/*
 * Builds the main window. On Load it adds the two recognition pages as tabs, reads app.ini into
 * GlobalVarAndFunc, creates the OCR client and starts the SignalR hub connection that login and
 * the pages use. The login button opens FLogin modally and then shows the held user's nickname;
 * the help button opens FHelp without blocking.
 */
using Microsoft.AspNetCore.SignalR.Client;

using OCR.Controls;
using OCR.OCR;

using Sunny.UI;

using System;
using System.IO;
using System.Windows.Forms;

namespace OCR.Forms
{
    /// <summary>
    /// Main window: reads app.ini, creates the OCR client and the hub connection, and holds the
    /// recognition pages, the login button and help.
    /// </summary>
    public class FMain : UIForm
    {
        private System.ComponentModel.IContainer components = null;
        private Sunny.UI.UIButton uiBtnLogin;
        private Sunny.UI.UIButton uiBtnHelp;
        private System.Windows.Forms.TabControl tabPages;

        public FMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows a page form inside a tab; as a child form its ParentForm is this window. Called
        /// once this window exists, so the page's Load records its designed sizes before it fills
        /// its tab.
        /// </summary>
        private void AddPage(UIPage page)
        {
            // WinForms refuses to add a top-level form to another control's collection, so this
            // must come before the Add.
            page.TopLevel = false;
            TabPage tab = new TabPage(page.Text);
            tab.Controls.Add(page);
            tabPages.TabPages.Add(tab);
            page.Show();
            page.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Sets the matching GlobalVarAndFunc fields from the key=value lines of app.ini.
        /// </summary>
        private void ReadIni()
        {
            // A missing app.ini makes ReadAllLines throw out of Load.
            foreach (string line in File.ReadAllLines(GlobalVarAndFunc.iniFilePath))
            {
                string[] pair = line.Split(new[] { '=' }, 2);
                if (pair.Length < 2) continue;
                string value = pair[1].Trim();
                switch (pair[0].Trim())
                {
                    case "hubUrl": GlobalVarAndFunc.hubUrl = value; break;
                    case "API_KEY": GlobalVarAndFunc.API_KEY = value; break;
                    case "SECRET_KEY": GlobalVarAndFunc.SECRET_KEY = value; break;
                    case "UidName": GlobalVarAndFunc.UidName = value; break;
                    case "KeyMD5": GlobalVarAndFunc.KeyMD5 = value; break;
                    case "SMSConnectionString": GlobalVarAndFunc.SMSConnectionString = value; break;
                }
            }
        }

        private void FMain_Load(object sender, EventArgs e)
        {
            AddPage(new FOnePic());
            AddPage(new FScreenshot());
            // Must run before the connection is built, since the hub address comes from the file.
            ReadIni();
            GlobalVarAndFunc.OCR = new BaiduOCR();
            GlobalVarAndFunc._connection = new HubConnectionBuilder().WithUrl(GlobalVarAndFunc.hubUrl).Build();
            // Not awaited: Load returns while the connection starts, so hub calls have to wait
            // until it is connected, as the tests do.
            GlobalVarAndFunc._connection.StartAsync();
        }

        private void uiBtnLogin_Click(object sender, EventArgs e)
        {
            using (FLogin login = new FLogin())
            {
                login.ShowDialog(this);
            }
            // Runs whatever the dialog's result, so a cancelled login leaves the nickname of the
            // user already held.
            uiBtnLogin.Text = GlobalVarAndFunc.user.NickName;
        }

        private void uiBtnHelp_Click(object sender, EventArgs e)
        {
            new FHelp().Show(this);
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

        /// <summary>
        /// The login button's text reads GlobalVarAndFunc.user.NickName during construction, so
        /// user must already be set when FMain is created.
        /// </summary>
        private void InitializeComponent()
        {
            uiBtnLogin = new Sunny.UI.UIButton();
            uiBtnHelp = new Sunny.UI.UIButton();
            tabPages = new TabControl();
            SuspendLayout();
            // 
            // uiBtnLogin
            // 
            uiBtnLogin.Cursor = Cursors.Hand;
            uiBtnLogin.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiBtnLogin.Location = new System.Drawing.Point(760, 8);
            uiBtnLogin.Name = "uiBtnLogin";
            uiBtnLogin.Size = new System.Drawing.Size(110, 35);
            uiBtnLogin.TabIndex = 1;
            uiBtnLogin.Text = GlobalVarAndFunc.user.NickName;
            uiBtnLogin.Click += uiBtnLogin_Click;
            // 
            // uiBtnHelp
            // 
            uiBtnHelp.Cursor = Cursors.Hand;
            uiBtnHelp.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)134));
            uiBtnHelp.Location = new System.Drawing.Point(876, 8);
            uiBtnHelp.Name = "uiBtnHelp";
            uiBtnHelp.Size = new System.Drawing.Size(100, 35);
            uiBtnHelp.TabIndex = 2;
            uiBtnHelp.Text = "帮助";
            uiBtnHelp.Click += uiBtnHelp_Click;
            // 
            // tabPages
            // 
            tabPages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabPages.Location = new System.Drawing.Point(0, 50);
            tabPages.Name = "tabPages";
            tabPages.Size = new System.Drawing.Size(984, 540);
            tabPages.TabIndex = 3;
            // 
            // FMain
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(984, 590);
            Controls.Add(tabPages);
            Controls.Add(uiBtnHelp);
            Controls.Add(uiBtnLogin);
            Name = "FMain";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "OCR文字识别";
            Load += FMain_Load;
            ResumeLayout(false);
        }
        #endregion
    }
}
