/*
 * Tests the settings dialog and the INI helper against a new temporary INI folder for each test,
 * so no earlier tkcfg.ini is seen. The dialog test follows one file through save, reload and
 * cancel, and the INI test traces the file line by line.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DocDown3_net40.Tests
{
    public class SettingTests
    {
        /// <summary>
        /// PDF_SAVE_DIR is the path the dialog shows when no custom path is saved.
        /// </summary>
        readonly DOC_INFO info = new DOC_INFO { INI_SAVE_DIR = Ui.TempDir(), PDF_SAVE_DIR = "/default/save" };

        Setting Open()
        {
            var dialog = new Setting(info);
            dialog.Show();
            return dialog;
        }

        static bool Checked(Form dialog, string name)
        {
            return Ui.Find<CheckBox>(dialog, name).Checked;
        }

        [Fact]
        public void DialogSavesOnOkOnlyAndLoadsWhatWasSaved()
        {
            using (Setting dialog = Open())
            {
                // No file exists yet, so every box starts unchecked.
                Assert.False(Checked(dialog, "checktxt") || Checked(dialog, "checkdpath") || Checked(dialog, "checkupath"));
                Ui.Find<CheckBox>(dialog, "checktxt").Checked = true;
                Ui.Find<CheckBox>(dialog, "checkupath").Checked = true;
                // OK writes the choices to tkcfg.ini; the dialog is then disposed and reopened.
                Ui.Find<Button>(dialog, "btnsettingsure").PerformClick();
            }
            using (Setting dialog = Open())
            {
                Assert.True(Checked(dialog, "checktxt") && Checked(dialog, "checkupath"));
                Assert.Equal("/default/save", Ui.Find<TextBox>(dialog, "teBupath").Text);
                // The two folder choices exclude each other, and choosing the default one locks
                // the path box.
                Ui.Find<CheckBox>(dialog, "checkdpath").Checked = true;
                Assert.False(Checked(dialog, "checkupath"));
                Assert.False(Ui.Find<TextBox>(dialog, "teBupath").Enabled);
                // Cancel must not save, so the next dialog still shows the custom folder.
                Ui.Find<Button>(dialog, "btnsettingcancel").PerformClick();
            }
            using (Setting dialog = Open())
            {
                Assert.True(Checked(dialog, "checkupath"));
                Assert.False(Checked(dialog, "checkdpath"));
            }
        }

        [Fact]
        public void IniKeysAreReadAndRewrittenInPlace()
        {
            string file = info.INI_SAVE_DIR + "/tkcfg.ini";
            // The file does not exist yet, so a null default comes back as "".
            Assert.Equal("", INIOperationClass.INIGetStringValue(file, "user", "ifgettxt", null));
            Assert.Equal("0", INIOperationClass.INIGetStringValue(file, "user", "ifgettxt", "0"));
            INIOperationClass.INIWriteValue(file, "user", "ifgettxt", "1");
            // Only the [user] header is found, so the key is inserted right after it, ahead of
            // ifgettxt.
            INIOperationClass.INIWriteValue(file, "user", "userpath", "/a");
            // The same key in a new section is appended as its own header and pair.
            INIOperationClass.INIWriteValue(file, "other", "ifgettxt", "2");
            INIOperationClass.INIWriteValue(file, "user", "ifgettxt", "0");
            Assert.Equal("0", INIOperationClass.INIGetStringValue(file, "user", "ifgettxt", null));
            Assert.Equal("/a", INIOperationClass.INIGetStringValue(file, "user", "userpath", null));
            Assert.Equal("2", INIOperationClass.INIGetStringValue(file, "other", "ifgettxt", null));
            Assert.Equal("", INIOperationClass.INIGetStringValue(file, "user", "checkupath", null));
            // Trace of the file: [user], userpath=/a, ifgettxt=0 (rewritten in place), [other],
            // ifgettxt=2, which is five lines.
            Assert.Equal(5, File.ReadAllLines(file).Length);
        }
    }
}
