/*
 * Checks the started main window: the screenshot page reads a picture through the OCR client FMain
 * created, help opens FHelp, and the single-picture page and its save button scale with the
 * window.
 */
using OCR.Controls;
using OCR.Forms;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace OCR.Tests
{
    public class StartTests
    {
        [Fact]
        public void ScreenshotPageReadsPictureThroughStartedClient() => App.Ui(() =>
        {
            FScreenshot page = App.Find<FScreenshot>(App.Main, "FScreenshot");
            page.SetPath(App.Picture("HELLO OCR 2026"));
            Assert.Contains("HELLO OCR 2026", App.Find<RichTextBox>(page, "uiTBResult").Text);
            Assert.NotNull(App.Find<PictureBox>(page, "pbScreenShot").Image);
        });

        [Fact]
        public void HelpButtonOpensHelp() => App.Ui(() =>
        {
            App.Find<Button>(App.Main, "uiBtnHelp").PerformClick();
            // Single also proves only one help window opened; closing it leaves none for later
            // tests.
            Application.OpenForms.OfType<FHelp>().Single().Close();
        });

        [Fact]
        public void SinglePicturePageFollowsTheWindowInProportion() => App.Ui(() =>
        {
            FOnePic page = App.Find<FOnePic>(App.Main, "FOnePic");
            Button save = App.Find<Button>(page, "uiSave");
            Size before = page.Size, grow = new Size(300, 200);
            App.Main.Size += grow;
            // The page grows by exactly the window's growth, since the tab control is anchored on
            // all sides and the page docks to fill it.
            Assert.Equal(before + grow, page.Size);
            // 保存结果 is designed at (843, 442) with a size of 100x35 on a page of 970x500.
            Assert.Equal(843.0 / 970, (double)save.Left / page.Width, 0.005);
            // Ratios must hold to within 0.005, e.g. 843/970 ≈ 0.869 for the left edge.
            Assert.Equal(100.0 / 970, (double)save.Width / page.Width, 0.005);
            Assert.Equal(442.0 / 500, (double)save.Top / page.Height, 0.005);
            Assert.Equal(35.0 / 500, (double)save.Height / page.Height, 0.005);
            // Main is shared, so its size is restored for the other tests.
            App.Main.Size -= grow;
        });
    }
}
