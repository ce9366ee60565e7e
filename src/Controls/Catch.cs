/*
 * Lets the user pick a rectangle on a frozen picture of the primary screen. It then copies that
 * region to the clipboard, saves it as a PNG and reports the file path through an event. Loading
 * grabs the screen once into an untouched bitmap and shows a dimmed copy as the form background.
 * Painting redraws the selected rectangle from the untouched bitmap, so it appears undimmed, with
 * handles and a size label. The mouse handlers share the rect field and three flags: a press
 * starts a new drag, or near an existing selection a move or resize whose anchor CursorLocation
 * records, and a left release over a non-empty selection saves and closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;

namespace OCR.Controls
{
    public partial class Catch : Form
    {
        /// <summary>
        /// Which part of the selection the pointer grabbed: a corner handle, an edge, the interior
        /// or outside, as decided by the 2-pixel band tests in CursorLocation.
        /// </summary>
        enum MouseLocation
        {
            LeftUpPoint,
            LeftDownPoint,
            RightUpPoint,
            RightDownPoint,
            LeftLine,
            RightLine,
            UpLine,
            DownLine,
            InRectangle,
            OutOfRectangle
        }

        /// <summary>
        /// Set by CursorLocation and read by the resize switch in Catch_MouseMove; corner values
        /// match no case there, so both width and height follow the pointer.
        /// </summary>
        MouseLocation mouseLocation;
        Bitmap originBmp;//原图
        /// <summary>
        /// Client coordinates of the last left press; a new selection spans from here to the
        /// pointer, and a move adds the pointer's offset from here.
        /// </summary>
        Point mouseDownPoint;
        /// <summary>
        /// Anchor that stays put during an adjust drag: the corner opposite a grabbed corner, a
        /// corner on the far side of a grabbed edge, or the rectangle's top-left when moving.
        /// </summary>
        Point fixedPoint;
        /// <summary>
        /// isDraw means a new selection is being dragged out; isCatched means a selection exists,
        /// so presses near it adjust rather than redraw; isAdjust means an existing selection is
        /// being moved or resized.
        /// </summary>
        bool isDraw;
        bool isCatched;
        bool isAdjust;
        /// <summary>
        /// Current selection in client coordinates, which equal originBmp pixel coordinates; a zero
        /// width means nothing is selected and OnPaint draws nothing extra.
        /// </summary>
        System.Drawing.Rectangle rect;

        /// <summary>
        /// Raised with true when the form loads and false when it closes; both events are invoked
        /// directly, so handlers must be attached before the form is shown.
        /// </summary>
        [Description("设置终端是否在截图状态")]
        public event SetICS SetICSEvent;

        /// <summary>
        /// Receives the relative path of the saved PNG just before the form closes.
        /// </summary>
        [Description("设置OCR识别的图片路径")]
        public event SetImagePath SetImagePathEvent;

        public Catch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides the form while grabbing so its own window isn't in the picture, then shows and
        /// activates it so key presses reach Catch_KeyDown.
        /// </summary>
        private void Catch_Load(object sender, EventArgs e)
        {
            SetICSEvent(true);
            Hide();
            // Covers the primary screen before the picture is taken, so the picture, the dimmed
            // background and the frame all have the screen's size, whether or not a window manager
            // has applied Maximized yet.
            Bounds = Screen.PrimaryScreen.Bounds;
            //获取截屏图
            originBmp = new Bitmap(this.Width, this.Height);
            // Copies from screen origin (0,0) at the form's size. Since the form covers the screen
            // and is borderless, bitmap pixels line up with client coordinates.
            using (Graphics g = Graphics.FromImage(originBmp))
            {
                g.CopyFromScreen(0, 0, 0, 0, this.Size);
            }
            //绘制遮罩图
            BackgroundImage = new Bitmap(originBmp);
            // Darkens the copy with a black fill at alpha 100 of 255, while originBmp keeps the
            // clean pixels that OnPaint and the crop code read.
            using (Graphics g = Graphics.FromImage(BackgroundImage))
            {
                using (SolidBrush shadowBrush = new SolidBrush(Color.FromArgb(100, 0, 0, 0)))
                {
                    g.FillRectangle(shadowBrush, 0, 0, this.Width, this.Height);
                }
            }
            this.Show();
            this.Activate();
        }

        /// <summary>
        /// With a selection, the right button clears all three flags and the rectangle so the next
        /// left press starts a new drag; with none, it closes the form.
        /// </summary>
        private void Catch_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (isCatched)
                {
                    isCatched = false;
                    isAdjust = false;
                    isDraw = false;
                    rect = new Rectangle(0, 0, 0, 0);
                    this.Refresh();
                }
                else
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// With no selection, a press starts drawing; with a selection, only a press inside the
        /// rectangle grown by 2 pixels on each side starts an adjust, and elsewhere nothing starts.
        /// MousePosition is in screen coordinates but matches client coordinates because the form
        /// covers the primary screen from (0,0).
        /// </summary>
        private void Catch_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (isCatched == false)
                {
                    isDraw = true;
                }
                else if (MousePosition.X > rect.Left - 3 && MousePosition.X < rect.Right + 3 && MousePosition.Y > rect.Top - 3 && MousePosition.Y < rect.Bottom + 3)
                {
                    isAdjust = true;
                }
                // Must follow the isAdjust assignment, since CursorLocation records the grab's
                // mouseLocation and fixedPoint only while isAdjust is true.
                CursorLocation();
                mouseDownPoint = new Point(e.X, e.Y);
            }
        }

        private void Catch_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDraw)
            {
                // The first move of a draw marks the selection as existing, so a later right-click
                // clears it instead of closing.
                isCatched = true;
                // Normalises the drag to a top-left corner and positive size; e.g. a press at
                // (100,50) with the pointer at (80,70) gives point (80,50) and size 20 x 20. A
                // zero size is raised to 1.
                Point point = new Point(mouseDownPoint.X, mouseDownPoint.Y);
                if (e.X < mouseDownPoint.X)
                {
                    point.X = e.X;
                }
                if (e.Y < mouseDownPoint.Y)
                {
                    point.Y = e.Y;
                }
                int width = Math.Abs(mouseDownPoint.X - e.X);
                int height = Math.Abs(mouseDownPoint.Y - e.Y);
                if (width == 0) width++;
                if (height == 0) height++;
                rect = new Rectangle(point.X, point.Y, width, height);
                this.Refresh();
            }
            else if (isCatched)
            {
                // Without an adjust in progress, the pointer only updates the cursor shape over
                // handles and edges.
                if (isAdjust == false)
                {
                    CursorLocation();
                }
                else
                {
                    // Same normalisation as drawing but from fixedPoint, so dragging a handle past
                    // the anchor flips the rectangle instead of giving a negative size.
                    Point point = new Point(fixedPoint.X, fixedPoint.Y);
                    if (e.X < fixedPoint.X)
                    {
                        point.X = e.X;
                    }
                    if (e.Y < fixedPoint.Y)
                    {
                        point.Y = e.Y;
                    }
                    int width = Math.Abs(fixedPoint.X - e.X);
                    int height = Math.Abs(fixedPoint.Y - e.Y);
                    switch (mouseLocation)
                    {
                        // Moving keeps the size and shifts the top-left saved at press time by the
                        // pointer's travel. It then clamps inside the form, keeping one spare
                        // pixel at right and bottom; e.g. with form width 1920 and rect width 200,
                        // point.X 1750 becomes 1719.
                        case MouseLocation.InRectangle:
                            point.X = fixedPoint.X + e.X - mouseDownPoint.X;
                            point.Y = fixedPoint.Y + e.Y - mouseDownPoint.Y;
                            width = rect.Width;
                            height = rect.Height;
                            if (point.X < 0)
                                point.X = 0;
                            if (point.Y < 0)
                                point.Y = 0;
                            if (point.X + width >= this.Width)
                                point.X = this.Width - width - 1;
                            if (point.Y + height >= this.Height)
                                point.Y = this.Height - height - 1;
                            break;
                        // Side edges change only the width, so the vertical extent is restored
                        // from the current rect.
                        case MouseLocation.LeftLine:
                        case MouseLocation.RightLine:
                            point.Y = rect.Y;
                            height = rect.Height;
                            break;
                        // Top and bottom edges change only the height, so the horizontal extent is
                        // restored from the current rect.
                        case MouseLocation.UpLine:
                        case MouseLocation.DownLine:
                            point.X = rect.X;
                            width = rect.Width;
                            break;
                    }
                    if (width == 0) width++;
                    if (height == 0) height++;
                    rect = new Rectangle(point.X, point.Y, width, height);
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Paints over the dimmed background: the selection copied undimmed from originBmp, a
        /// 1-pixel blue frame, eight 4 x 4 handles centred on the corners and edge midpoints, and a
        /// 70 x 15 size label.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (rect.Width != 0)
            {
                Graphics g = e.Graphics;
                g.DrawImage(originBmp, rect, rect, GraphicsUnit.Pixel);
                using (Pen pen = new Pen(Color.FromArgb(255, 0, 174, 255), 1))
                {
                    g.DrawRectangle(pen, rect);

                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(255, 0, 174, 255)))
                    {
                        g.FillRectangle(brush, rect.X - 2, rect.Y - 2, 4, 4);
                        g.FillRectangle(brush, rect.Right - 2, rect.Y - 2, 4, 4);
                        g.FillRectangle(brush, rect.X - 2, rect.Bottom - 2, 4, 4);
                        g.FillRectangle(brush, rect.Right - 2, rect.Bottom - 2, 4, 4);
                        g.FillRectangle(brush, rect.X - 2, (rect.Y + rect.Bottom) / 2 - 2, 4, 4);
                        g.FillRectangle(brush, (rect.X + rect.Right) / 2 - 2, rect.Y - 2, 4, 4);
                        g.FillRectangle(brush, (rect.X + rect.Right) / 2 - 2, rect.Bottom - 2, 4, 4);
                        g.FillRectangle(brush, rect.Right - 2, (rect.Y + rect.Bottom) / 2 - 2, 4, 4);
                    }
                }

                using (SolidBrush brush = new SolidBrush(Color.FromArgb(150, 0, 0, 0)))
                {
                    // The label box sits 16 pixels above the selection, or just inside its top
                    // edge when there's no room above. It moves 71 pixels left when the selection
                    // starts within 71 pixels of the form's right edge.
                    if (rect.Y < 16)
                    {
                        if (rect.X > this.Width - 71)
                            g.FillRectangle(brush, rect.X - 71, rect.Y, 70, 15);
                        else
                            g.FillRectangle(brush, rect.X, rect.Y, 70, 15);
                    }
                    else
                    {
                        if (rect.X > this.Width - 71)
                            g.FillRectangle(brush, rect.X - 71, rect.Y - 16, 70, 15);
                        else
                            g.FillRectangle(brush, rect.X, rect.Y - 16, 70, 15);
                    }
                }
                using (Font font = new Font("Arial", 9.0f))
                {
                    using (SolidBrush brush = new SolidBrush(Color.White))
                    {
                        // The text positions repeat the box tests above, so the label always lands
                        // on its dark box.
                        string rectStr = rect.Width.ToString() + " x " + rect.Height.ToString();
                        if (rect.Y < 16)
                        {
                            if (rect.X > this.Width - 71)
                                g.DrawString(rectStr, font, brush, new Point(rect.X - 71, rect.Y));//文字内容，字型，颜色，文字位置
                            else
                                g.DrawString(rectStr, font, brush, new Point(rect.X, rect.Y));
                        }
                        else
                        {
                            if (rect.X > this.Width - 71)
                                g.DrawString(rectStr, font, brush, new Point(rect.X - 71, rect.Y - 16));
                            else
                                g.DrawString(rectStr, font, brush, new Point(rect.X, rect.Y - 16));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ending any left drag finishes the capture: the selection is cropped from originBmp into
        /// a bitmap of its own size, copied to the clipboard and passed to SaveFile, which closes
        /// the form. A release with a zero-size rect, such as a click with no drag, only clears the
        /// flags.
        /// </summary>
        private void Catch_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isDraw = false;
                isAdjust = false;
                if (rect.Width == 0 || rect.Height == 0)
                    return;
                Bitmap bmp = new Bitmap(rect.Width, rect.Height);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.DrawImage(originBmp, new Rectangle(0, 0, rect.Width, rect.Height), rect, GraphicsUnit.Pixel);
                }
                Clipboard.SetImage(bmp);
                SaveFile(bmp);
            }
        }

        /// <summary>
        /// A double-click with a selection does the same crop, clipboard copy and save as a
        /// release.
        /// </summary>
        private void Catch_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && isCatched == true)
            {
                Bitmap bmp = new Bitmap(rect.Width, rect.Height);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.DrawImage(originBmp, new Rectangle(0, 0, rect.Width, rect.Height), rect, GraphicsUnit.Pixel);
                }
                Clipboard.SetImage(bmp);
                SaveFile(bmp);
            }
        }

        /// <summary>
        /// Builds the file name from the current time's culture-formatted text with every '/', ':'
        /// and space dropped. Other separators the culture uses stay, and two captures in the same
        /// second get the same name.
        /// </summary>
        private void SaveFile(Bitmap bmp)
        {
            string FileName;
            string str;
            DateTime dt = DateTime.Now;
            str = dt.ToString();
            FileName = null;
            foreach (char ch in str)
            {
                switch (ch)
                {
                    case '/':
                        continue;
                    case ':':
                        continue;
                    case ' ':
                        continue;
                    default:
                        FileName += ch.ToString();
                        continue;
                }
            }


            // The folder is a relative path, so it is resolved against the process's current
            // directory.
            if (Directory.Exists("SCreenShot") == false)//如果不存在就创建截图文件夹
            {
                Directory.CreateDirectory("SCreenShot");
            }
            string path = Path.Combine("SCreenShot", "截图" + FileName + ".png");
            bmp.Save(path, ImageFormat.Png);

            // Reports the path before Close, so the handler runs while the form is still open.
            SetImagePathEvent(path);
            Close();
        }

        /// <summary>
        /// Runs for Escape, a right-click with no selection and a save alike, so subscribers learn
        /// the capture has ended on each of these paths.
        /// </summary>
        private void Catch_Closing(object sender, EventArgs e)
        {
            SetICSEvent(false);
        }

        /// <summary>
        /// Classifies the pointer against rect by elimination, using MousePosition. More than 2
        /// pixels inside is the interior, more than 2 pixels outside is outside, and what remains
        /// is a 5-pixel band along the edges. That band is tested for the left column, then the
        /// right, then the top, so the final else is the bottom edge. The cursor shape is always
        /// set, but a grab is recorded only while isAdjust is true.
        /// </summary>
        private void CursorLocation()
        {
            int mouse_x = MousePosition.X;
            int mouse_y = MousePosition.Y;
            if (mouse_x > rect.Left + 2 && mouse_x < rect.Right - 2 && mouse_y > rect.Top + 2 && mouse_y < rect.Bottom - 2)
            {
                Cursor.Current = Cursors.SizeAll;
                if (isAdjust)
                {
                    mouseLocation = MouseLocation.InRectangle;
                    fixedPoint = new Point(rect.Left, rect.Top);
                }
            }
            else if (mouse_x < rect.Left - 2 || mouse_x > rect.Right + 2 || mouse_y < rect.Top - 2 || mouse_y > rect.Bottom + 2)
            {
                Cursor.Current = Cursors.Default;
                mouseLocation = MouseLocation.OutOfRectangle;
            }
            else if (mouse_x > rect.Left - 3 && mouse_x < rect.Left + 3)
            {
                if (mouse_y > rect.Top - 3 && mouse_y < rect.Top + 3)
                {
                    Cursor.Current = Cursors.SizeNWSE;
                    if (isAdjust)
                    {
                        mouseLocation = MouseLocation.LeftUpPoint;
                        fixedPoint = new Point(rect.Right, rect.Bottom);
                    }
                }
                else if (mouse_y > rect.Bottom - 3 && mouse_y < rect.Bottom + 3)
                {
                    Cursor.Current = Cursors.SizeNESW;
                    if (isAdjust)
                    {
                        mouseLocation = MouseLocation.LeftDownPoint;
                        fixedPoint = new Point(rect.Right, rect.Top);
                    }
                }
                else
                {
                    Cursor.Current = Cursors.SizeWE;
                    if (isAdjust)
                    {
                        mouseLocation = MouseLocation.LeftLine;
                        fixedPoint = new Point(rect.Right, rect.Top);
                    }
                }
            }
            else if (mouse_x > rect.Right - 3 && mouse_x < rect.Right + 3)
            {
                if (mouse_y > rect.Top - 3 && mouse_y < rect.Top + 3)
                {
                    Cursor.Current = Cursors.SizeNESW;
                    if (isAdjust)
                    {
                        mouseLocation = MouseLocation.RightUpPoint;
                        fixedPoint = new Point(rect.Left, rect.Bottom);
                    }
                }
                else if (mouse_y > rect.Bottom - 3 && mouse_y < rect.Bottom + 3)
                {
                    Cursor.Current = Cursors.SizeNWSE;
                    if (isAdjust)
                    {
                        mouseLocation = MouseLocation.RightDownPoint;
                        fixedPoint = new Point(rect.Left, rect.Top);
                    }
                }
                else
                {
                    Cursor.Current = Cursors.SizeWE;
                    if (isAdjust)
                    {
                        mouseLocation = MouseLocation.RightLine;
                        fixedPoint = new Point(rect.Left, rect.Top);
                    }
                }
            }
            else if (mouse_y > rect.Top - 3 && mouse_y < rect.Top + 3)
            {
                Cursor.Current = Cursors.SizeNS;
                if (isAdjust)
                {
                    mouseLocation = MouseLocation.UpLine;
                    fixedPoint = new Point(rect.Left, rect.Bottom);
                }
            }
            else
            {
                Cursor.Current = Cursors.SizeNS;
                if (isAdjust)
                {
                    mouseLocation = MouseLocation.DownLine;
                    fixedPoint = new Point(rect.Left, rect.Top);
                }
            }
        }

        /// <summary>
        /// Escape closes the form whatever the selection state, discarding any selection without
        /// saving.
        /// </summary>
        private void Catch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Escape)
            {
                this.Close();
            }
        }
    }
}
