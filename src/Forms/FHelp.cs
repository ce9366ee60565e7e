/*
 * Defines a Sunny.UI form with an 800 by 450 client area, titled with its class name, whose
 * designer container is released when the form is disposed.
 */
using Sunny.UI;

namespace OCR.Forms
{
    public class FHelp : UIForm
    {
        private System.ComponentModel.IContainer components;

        public FHelp()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "FHelp";
        }
    }
}
