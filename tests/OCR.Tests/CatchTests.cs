/*
 * Drives the Catch screen-capture overlay by calling its private mouse handlers directly. One test
 * drags out a region and checks the saved picture and the events raised; the other sets the
 * private selection and flag, then grabs the top-right corner and checks the resize.
 */
using OCR.Controls;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace OCR.Tests
{
    public class CatchTests
    {
        static MouseEventArgs Left(int x, int y) => new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);

        [Fact]
        public void CaptureSavesFramedPartAsPngAndHandsOnItsPath() => App.Ui(() =>
        {
            List<bool> states = new List<bool>();
            string path = null;
            Catch cat = new Catch();
            cat.SetICSEvent += new SetICS(states.Add);
            cat.SetImagePathEvent += new SetImagePath(p => path = p);
            cat.Show();
            // Beyond the overlay's designed client size of 284x261.
            App.Call(cat, "Catch_MouseDown", cat, Left(300, 280));
            App.Call(cat, "Catch_MouseMove", cat, Left(360, 320));
            App.Call(cat, "Catch_MouseUp", cat, Left(360, 320));

            Assert.Contains(path, Directory.GetFiles("SCreenShot"));
            using (Bitmap image = new Bitmap(path))
            {
                Assert.Equal(ImageFormat.Png, image.RawFormat);
                // 60x40 is the drag from (300, 280) to (360, 320).
                Assert.Equal(new Size(60, 40), image.Size);
                Assert.Equal(255, image.GetPixel(59, 39).A);
            }
            // SetICS is raised with true and then false, in that order.
            Assert.Equal(new[] { true, false }, states);
        });

        [Fact]
        public void TopRightCornerGrabbedOffItsRowResizesBothWays() => App.Ui(() =>
        {
            Catch cat = new Catch();
            FieldInfo rect = typeof(Catch).GetField("rect", BindingFlags.Instance | BindingFlags.NonPublic);
            rect.SetValue(cat, new Rectangle(100, 100, 200, 100));
            typeof(Catch).GetField("isCatched", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cat, true);
            // The real cursor is moved to the press point and the test waits until
            // Control.MousePosition reports it.
            Cursor.Position = new Point(300, 102);
            App.Wait(() => Control.MousePosition == new Point(300, 102));
            App.Call(cat, "Catch_MouseDown", cat, Left(300, 102));
            App.Call(cat, "Catch_MouseMove", cat, new MouseEventArgs(MouseButtons.Left, 0, 320, 80, 0));
            // The press at (300, 102) is on the right edge but two pixels below the top; moving to
            // (320, 80) lifts the top by 20 and pushes the right out by 20, so (100,100,200,100)
            // becomes (100,80,220,120) with left and bottom fixed.
            Assert.Equal(new Rectangle(100, 80, 220, 120), rect.GetValue(cat));
        });
    }
}
