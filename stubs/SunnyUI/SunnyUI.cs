// Stand-in for the Sunny.UI control set (not served by any package registry): the controls and
// helpers that the program uses, each drawn or handled on plain Windows Forms.
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIForm : Form
    {
    }

    /// <summary>A borderless form shown as a page inside a window; with ShowTitle its Text is drawn as a band in the top padding.</summary>
    public class UIPage : Form
    {
        public UIPage()
        {
            FormBorderStyle = FormBorderStyle.None;
        }

        public bool AllowShowTitle { get; set; }
        public bool ShowTitle { get; set; }
        public int Symbol { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!ShowTitle) return;
            e.Graphics.FillRectangle(Brushes.SteelBlue, 0, 0, Width, Padding.Top);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(8, 0, Width - 8, Padding.Top), Color.White,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }

    public class UIRichTextBox : RichTextBox
    {
        public Color FillColor { get => BackColor; set => BackColor = value; }
        public bool ShowText { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    /// <summary>A caption followed by a horizontal line through the middle of the control.</summary>
    public class UILine : Control
    {
        public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleLeft;
        public Rectangle ZoomScaleRect { get; set; }

        public UILine()
        {
            ResizeRedraw = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Size size = TextRenderer.MeasureText(Text, Font);
            int x = TextAlign == ContentAlignment.MiddleCenter ? (Width - size.Width) / 2
                : TextAlign == ContentAlignment.MiddleRight ? Width - size.Width : 0;
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(x, (Height - size.Height) / 2), ForeColor);
            int y = Height / 2;
            e.Graphics.DrawLine(Pens.SteelBlue, 0, y, x - 2, y);
            e.Graphics.DrawLine(Pens.SteelBlue, x + size.Width + 2, y, Width, y);
        }
    }

    public class UIButton : Button
    {
        public Font TipsFont { get; set; }
        public Rectangle ZoomScaleRect { get; set; }
    }

    /// <summary>A modal box with the message and an OK button.</summary>
    public class UIMessageBox : UIForm
    {
        private UIMessageBox(string message)
        {
            Text = "提示";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(360, 150);
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(140, 105), Size = new Size(80, 30) };
            Controls.Add(new Label { Text = message, Location = new Point(15, 15), Size = new Size(330, 80) });
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public static void Show(string message)
        {
            using (UIMessageBox box = new UIMessageBox(message))
            {
                box.ShowDialog();
            }
        }
    }

    public static class StringExtension
    {
        public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);
    }
}
