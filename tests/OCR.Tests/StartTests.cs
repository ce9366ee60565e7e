using OCR.Controls;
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
    }
}
