namespace OCR.Controls
{
    partial class Catch
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Catch));
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "png文件|*.png|jpg文件|*.jpg";
            this.saveFileDialog1.Title = "保存截图";
            // 
            // Catch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Catch";
            this.ShowInTaskbar = false;
            this.Text = "截图";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Catch_Closing);
            this.Load += new System.EventHandler(this.Catch_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Catch_KeyDown);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Catch_MouseClick);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Catch_MouseDoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Catch_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Catch_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Catch_MouseUp);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    }
}
