/*
 * Checks the about dialog against a registration stored in the shared GoingKernel: what its labels
 * show, how the expiry date is formatted, how the dialog closes, and whether its register button
 * starts the registration utility. The launch is detected through the log that the launched tool
 * appends its name and arguments to.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SolnoVel.Tests
{
    /// <summary>
    /// Classes in one xUnit collection run one after another, which these tests need because they
    /// set state on the GoingKernel.Instance singleton.
    /// </summary>
    [Collection("UI")]
    public class AboutDialogTests
    {
        private static IMECopyRightFormGoing ShowDialogWith(string expiredDate)
        {
            GoingKernel.Instance.SetRegistration("王小明", "2026/12/01", "SN-1", "DISK-1", expiredDate, "0");
            IMECopyRightFormGoing dialog = new IMECopyRightFormGoing(new EngineDouble());
            dialog.Show();
            return dialog;
        }

        private static string Text(Form dialog, string label)
        {
            return Ui.Field<Label>(dialog, label).Text;
        }

        [Fact]
        public void Dialog_ShowsTheRegistrationTheEngineGave()
        {
            using (IMECopyRightFormGoing dialog = ShowDialogWith("2000/12/31"))
            {
                Assert.Equal("2026/12/01", Text(dialog, "lblBuidDate"));
                Assert.Equal("王小明", Text(dialog, "lblUserName"));
                Assert.Equal("SN-1", Text(dialog, "lblProductSN"));
                Assert.Equal("DISK-1", Text(dialog, "lblDiskSN"));
                Assert.Contains(Environment.Is64BitOperatingSystem ? " 64bit " : " 32bit ", Text(dialog, "lblWindowOs"));
            }
            // The other edition shows the build date and the engine's output line.
            using (IMECopyRightForm dialog = new IMECopyRightForm(new EngineDouble()))
            {
                dialog.Show();
                // No SetRegistration call comes before this dialog, so it depends on the
                // registration that ShowDialogWith stored above; the expected build date ends with
                // a comma.
                Assert.Equal("2026/12/01,", Text(dialog, "lblBuidDate"));
            }
        }

        [Fact]
        public void ExpiryDate_FollowsTheDisplayRules()
        {
            // A year-2000 date and a year-3000 date both count as permanent, so the label shows
            // the permanent-use text instead of a date.
            foreach (string permanent in new[] { "2000/12/31", "3000/12/31" })
                using (Form dialog = ShowDialogWith(permanent))
                    Assert.Equal("永久使用", Text(dialog, "lblExpireDate"));

            // The date is formatted with ToShortDateString, so the expected text follows the
            // culture the tests run under.
            using (Form dialog = ShowDialogWith("2027/01/15"))
                Assert.Equal(new DateTime(2027, 1, 15).ToShortDateString(), Text(dialog, "lblExpireDate"));

            using (Form dialog = ShowDialogWith(""))
                Assert.Equal("", Text(dialog, "lblExpireDate"));

            // A date that does not parse stops the display there: the labels after it stay empty.
            using (Form dialog = ShowDialogWith("not a date"))
            {
                // Because DISK-1 is shown while the user name and serial number stay blank, the
                // disk serial must be filled before the expiry date is parsed, and those two after
                // it.
                Assert.Equal("DISK-1", Text(dialog, "lblDiskSN"));
                Assert.Equal("", Text(dialog, "lblExpireDate"));
                Assert.Equal("", Text(dialog, "lblUserName"));
                Assert.Equal("", Text(dialog, "lblProductSN"));
            }
        }

        [Fact]
        public void Dialog_ClosesByEscOrTheCloseLabel_AndRegisterStartsTheUtility()
        {
            Form dialog = ShowDialogWith("");
            // OnKeyDown is protected, so reflection calls it as a key press would.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(dialog, new object[] { new KeyEventArgs(Keys.Escape) });
            Assert.True(dialog.IsDisposed);

            dialog = ShowDialogWith("");
            Ui.Mouse(Ui.Field<Label>(dialog, "lblClose"), "OnMouseClick");
            Assert.True(dialog.IsDisposed);

            string log = Path.Combine(UiFixture.UserDataDir, "ExternalTool.log");
            // The log is deleted first, so the wait below sees only the write that this click
            // causes.
            File.Delete(log);
            dialog = ShowDialogWith("");
            Ui.Field<Button>(dialog, "btnRegister").PerformClick();
            Assert.True(dialog.IsDisposed);
            Stopwatch watch = Stopwatch.StartNew();
            // The tool runs as a separate process, so the test polls every 100 ms for up to 30
            // seconds.
            while (!File.Exists(log) && watch.ElapsedMilliseconds < 30000)
                Thread.Sleep(100);
            // The tool writes its file name and arguments as one line, so exactly one launch of
            // Go9Util.exe with /openreg is expected.
            Assert.Equal(new[] { "Go9Util.exe /openreg" }, File.ReadAllLines(log));
        }
    }
}
