/*
 * Covers sign-in by SMS and the charging of recognitions on the single-picture page, against the
 * running hub and the SMS file. SignIn drives FLogin end to end and returns the message it showed,
 * or null on success; SignInWithYunbi sets a balance on the hub and signs in again so the
 * program's copy of the user carries it. Choose answers the open-file dialog that a click raises.
 * Each test uses its own phone number so balances left by one test don't reach another.
 */
using OCR.Controls;
using Microsoft.AspNetCore.SignalR.Client;
using OCR.Forms;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace OCR.Tests
{
    public class LoginTests
    {
        /// <summary>Signs the number in through the dialog with the code that reaches the phone file, or with the wrong one.</summary>
        static string SignIn(string phone, bool rightCode)
        {
            using (FLogin login = new FLogin())
            {
                login.Show(App.Main);
                App.Find<TextBox>(login, "uiTBPhone").Text = phone;
                // The send must succeed before a code can be read back from the phone file.
                Assert.Equal("成功发送1条短信！", App.Answer(App.Find<Button>(login, "uiBtnSendCode").PerformClick));
                // Lines there are number, tab, message, and the message is the 6-character fixed
                // text before the code, so the code starts phone.Length + 7 characters in, 18 for
                // an 11-digit number; Last picks the newest send, since earlier ones to the same
                // number stay in the file.
                string code = App.PhoneFile().Last(line => line.StartsWith(phone + "\t")).Substring(phone.Length + 7);
                App.Find<TextBox>(login, "uiTBCode").Text = rightCode ? code : "000000";
                // A successful login shows no box, so this returns null.
                return App.Answer(App.Find<Button>(login, "uiBtnLogin").PerformClick);
            }
        }

        /// <summary>Gives the user the balance on the hub, then signs in again so that the program holds it.</summary>
        static void SignInWithYunbi(string phone, int yunbi)
        {
            SignIn(phone, true);
            // Uses the Id from the first sign-in; the second one fetches the user again with the
            // new balance.
            GlobalVarAndFunc._connection.InvokeAsync("SetYunbi", GlobalVarAndFunc.user.Id, yunbi).Wait();
            SignIn(phone, true);
        }

        /// <summary>Runs the action and answers its open-file dialog with the path, typed into File name, then Open.</summary>
        static void Choose(string path, Action action)
        {
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "Open");
                    if (dialog == null) return;
                    // Stopped first, so the dialog is answered only once.
                    timer.Stop();
                    // The file-name box is the plain ComboBox that is still empty; the dialog is
                    // found by the title "Open" and the button by its text.
                    dialog.Controls.OfType<ComboBox>().First(box => box.GetType() == typeof(ComboBox) && box.Text == "").Text = path;
                    dialog.Controls.OfType<Button>().Single(button => button.Text == "Open").PerformClick();
                };
                timer.Start();
                action();
            }
        }

        [Fact]
        public void CodeFromPhoneSignsIn() => App.Ui(() =>
        {
            // bLogin is shared static state, so it is reset to show that this sign-in sets it.
            GlobalVarAndFunc.bLogin = false;
            Assert.Null(SignIn("13912345678", true));
            Assert.True(GlobalVarAndFunc.bLogin);
            Assert.Equal("13912345678", GlobalVarAndFunc.user.Phone);
        });

        [Fact]
        public void WrongCodeOrBadNumberIsRefused() => App.Ui(() =>
        {
            GlobalVarAndFunc.bLogin = false;
            Assert.Equal("验证码不正确", SignIn("13912340000", false));
            Assert.False(GlobalVarAndFunc.bLogin);

            // A malformed number must add no line, i.e. it is refused before anything is sent.
            int sent = App.PhoneFile().Length;
            using (FLogin login = new FLogin())
            {
                login.Show(App.Main);
                App.Find<TextBox>(login, "uiTBPhone").Text = "12345";
                Assert.Equal("手机号格式不正确", App.Answer(App.Find<Button>(login, "uiBtnSendCode").PerformClick));
            }
            Assert.Equal(sent, App.PhoneFile().Length);
        });

        [Fact]
        public void CaptureOnSinglePictureChargesOne() => App.Ui(() =>
        {
            SignIn("13712345678", true);
            // The balance is set only on the hub and the charge after SetPath reaches the hub
            // later, so the test polls until 3 becomes 2.
            GlobalVarAndFunc._connection.InvokeAsync("SetYunbi", GlobalVarAndFunc.user.Id, 3).Wait();
            App.Find<FOnePic>(App.Main, "FOnePic").SetPath(App.Picture("CHARGED TEXT"));
            App.Wait(() => App.HubUser("13712345678").Yunbi == 2);
        });

        [Fact]
        public void ChosenPictureIsReadAndChargedAndOtherFilesAreRefused() => App.Ui(() =>
        {
            SignInWithYunbi("13412345678", 3);
            FOnePic page = App.Find<FOnePic>(App.Main, "FOnePic");
            Button recognize = App.Find<Button>(page, "uiRecognize");
            Choose(App.Picture("CHOSEN 9"), recognize.PerformClick);
            Assert.Contains("CHOSEN 9", App.Find<RichTextBox>(page, "uiTBResult").Text);
            App.Wait(() => App.HubUser("13412345678").Yunbi == 2);

            // A text file with a .tmp name must be refused with a message starting with the
            // open-error text.
            string notes = Path.GetTempFileName();
            File.WriteAllText(notes, "no picture");
            Assert.StartsWith("打开图片出错", App.Answer(() => Choose(notes, recognize.PerformClick)));
        });

        [Fact]
        public void ResultIsCopiedAndAnEmptyOneIsNotSaved() => App.Ui(() =>
        {
            SignInWithYunbi("13612345678", 3);
            FOnePic page = App.Find<FOnePic>(App.Main, "FOnePic");
            RichTextBox result = App.Find<RichTextBox>(page, "uiTBResult");
            result.Text = "";
            page.SetPath(App.Picture("COPY ME 5"));
            App.Find<Button>(page, "uiResCopy").PerformClick();
            // Clipboard access works because App runs tests on an STA thread.
            Assert.Contains("COPY ME 5", Clipboard.GetText());

            result.Text = "";
            // The result is emptied after copying, so save must be refused with the empty-result
            // message.
            Assert.Equal("识别结构为空，请识别后保存！", App.Answer(App.Find<Button>(page, "uiSave").PerformClick));
        });

        [Fact]
        public void CaptureOnSinglePictureWithoutBalanceIsRefused() => App.Ui(() =>
        {
            SignIn("13512345678", true);
            // This number is never given a balance, so the signed-in user holds 0 and the
            // screenshot button is refused.
            Assert.Equal(0, GlobalVarAndFunc.user.Yunbi);
            Assert.Equal("余额不足，请充值！", App.Answer(App.Find<Button>(App.Find<FOnePic>(App.Main, "FOnePic"), "uiBtnScreenShot").PerformClick));
        });
    }
}
