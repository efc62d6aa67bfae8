/*
 * Drives the main window end to end against the local site started by SiteFixture. Each test types
 * an address, clicks download and pumps messages until the task is logged. It then checks the grid
 * status, the tklist.ini log line, the saved PDF page count or text, and that no temporary page
 * files are left. State carries between tests through the INI files in the program folder, which
 * the constructor removes.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using Xunit;

namespace DocDown3_net40.Tests
{
    public class MainWindowTests : IClassFixture<SiteFixture>
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test saves into its own empty folder.
        /// </summary>
        readonly string saveDir = Ui.TempDir();

        public MainWindowTests()
        {
            // Removes settings and the task log left by earlier tests; File.Delete does nothing
            // when the file is absent.
            File.Delete(Ui.Bin + "/tklist.ini");
            File.Delete(Ui.Bin + "/tkcfg.ini");
        }

        static frmMain Open()
        {
            var form = new frmMain();
            // Shown so the window handle exists, which the worker's Invoke calls need.
            form.Show();
            return form;
        }

        /// <summary>
        /// Types the document's address, clicks download and waits until the task is logged.
        /// </summary>
        static void Download(frmMain form, string docId)
        {
            Ui.Find<TextBox>(form, "teBurl").Text = "http://wenku.baidu.com/view/" + docId + ".html";
            Ui.Find<Button>(form, "btnSubmit").PerformClick();
            // Pumping lets the worker's Invoke calls run on this thread; sleeping without pumping
            // would leave the worker blocked in AddGridView.
            Ui.Pump(() => form.RowCountTemp > 0);
        }

        frmMain DownloadToSaveDir(string docId)
        {
            frmMain form = Open();
            // Overrides the folder that LoadSetting chose in the constructor; with no tkcfg.ini,
            // that was My Documents.
            form._DOC_INFO.PDF_SAVE_DIR = saveDir;
            Download(form, docId);
            return form;
        }

        static string Status(frmMain form)
        {
            // Each test uses a fresh window, so its one task is in row 0.
            return (string)Ui.Find<DataGridView>(form, "dgvTask").Rows[0].Cells[(int)GridView_Index.WorkStatus].Value;
        }

        static string[] Log()
        {
            return File.ReadAllText(Ui.Bin + "/tklist.ini", Global._FILE_ENCODING.CN).Split(new[] { '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        static int PdfPages(string path)
        {
            var reader = new PdfReader(path);
            int pages = reader.NumberOfPages;
            // Closed so that the PDF file is released.
            reader.Close();
            return pages;
        }

        [Fact]
        public void MainWindowStartsReady()
        {
            using (frmMain form = Open())
            {
                Assert.True(form.Visible);
                Assert.True(Ui.Find<Button>(form, "btnSubmit").Enabled);
                Assert.NotNull(Ui.Find<Button>(form, "btnSubmit").Image);
                Assert.Equal(3, Ui.Find<DataGridView>(form, "dgvTask").Columns.Count);
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("http://wenku.baidu.com/list/chunks.html")]
        public void AddressThatIsNoDocumentPageIsRefused(string address)
        {
            using (frmMain form = Open())
            {
                Form message = null;
                // Hooked before the click, because MessageBox.Show blocks the click until it is
                // closed. The timer ticks inside the message box's loop and closes it.
                Ui.WhenModal(m => { message = m; m.Close(); });
                Ui.Find<TextBox>(form, "teBurl").Text = address;
                Ui.Find<Button>(form, "btnSubmit").PerformClick();
                Assert.NotNull(message);
                // Nothing was queued: no row was added, and the button stays enabled.
                Assert.Empty(Ui.Find<DataGridView>(form, "dgvTask").Rows);
                Assert.True(Ui.Find<Button>(form, "btnSubmit").Enabled);
            }
        }

        [Fact]
        public void SwfDocumentOfSeveralChunksBecomesPdf()
        {
            // With RN 5, a six-page document spans more than one data request, and all six pages
            // must reach the PDF.
            using (frmMain form = DownloadToSaveDir("chunks"))
            {
                Assert.Equal(6, PdfPages(saveDir + "/多页文档.pdf"));
                Assert.Equal(Global._WORK_STATUS_INFO.SUCCESS, Status(form));
                // The log line holds the name, status, RN and address, separated by spaces.
                Assert.Equal("多页文档 下载成功 5 http://wenku.baidu.com/view/chunks.html", Log().Single());
                // Temporary .swf and .jpg pages are removed once the PDF is made.
                Assert.Empty(Directory.GetFiles(Ui.Bin, "*.swf").Concat(Directory.GetFiles(Ui.Bin, "*.jpg")));
                Assert.True(Ui.Find<Button>(form, "btnSubmit").Enabled);
                // Text export is off without saved settings, so no .txt file is written.
                Assert.False(File.Exists(saveDir + "/多页文档.txt"));
            }
        }

        [Fact]
        public void EmptyFirstChunkUsesThePageList()
        {
            // The first data chunk holds no pages, so the document's page list supplies them, and
            // three pages still reach the PDF.
            using (frmMain form = DownloadToSaveDir("pagelist"))
            {
                Assert.Equal(3, PdfPages(saveDir + "/列表文档.pdf"));
                Assert.Equal(Global._WORK_STATUS_INFO.SUCCESS, Status(form));
            }
        }

        [Fact]
        public void SavedSettingsExportTextIntoTheChosenFolder()
        {
            using (frmMain form = Open())
            {
                // Registered before the click, because ShowDialog blocks. OK saves the text export
                // and the custom folder, and LoadSetting applies them when the dialog closes.
                Ui.WhenModal(dialog =>
                {
                    Ui.Find<CheckBox>(dialog, "checktxt").Checked = true;
                    Ui.Find<CheckBox>(dialog, "checkupath").Checked = true;
                    Ui.Find<TextBox>(dialog, "teBupath").Text = saveDir;
                    Ui.Find<Button>(dialog, "btnsettingsure").PerformClick();
                });
                Ui.Find<Button>(form, "btnSetting").PerformClick();
                Download(form, "chunks");
                Assert.Equal(6, PdfPages(saveDir + "/多页文档.pdf"));
                // Page texts are joined with nothing between them.
                Assert.Equal("第一页文字第二页文字第三页文字第四页文字第五页文字第六页文字",
                    File.ReadAllText(saveDir + "/多页文档.txt", Global._FILE_ENCODING.CN));
            }
        }

        [Fact]
        public void TxtDocumentIsSavedAsTextAcrossChunks()
        {
            using (frmMain form = DownloadToSaveDir("plain"))
            {
                // Lines from every chunk are kept in order.
                Assert.Equal("第一行\n第二行\n第三行\n第四行\n第五行\n第六行\n", File.ReadAllText(saveDir + "/文本文档.txt"));
                Assert.Equal(Global._WORK_STATUS_INFO.SUCCESS, Status(form));
            }
        }

        [Theory]
        [InlineData("nopages", "坏文档")]
        [InlineData("notext", "坏文本")]
        public void DocumentWithoutPagesFailsOnce(string docId, string name)
        {
            using (frmMain form = DownloadToSaveDir(docId))
            {
                // Lets a second, wrong log line show up before the checks.
                System.DateTime settled = System.DateTime.Now.AddSeconds(1);
                Ui.Pump(() => System.DateTime.Now > settled);
                // A document with no pages ends as a download error, not a success.
                Assert.Equal(Global._WORK_STATUS_INFO.DOWN_ERROR, Status(form));
                // Exactly one log line, marked 失败, so the failure is recorded once.
                Assert.Equal(name + " 失败 5 http://wenku.baidu.com/view/" + docId + ".html", Log().Single());
                // One task ran, so the row counter stands at 1.
                Assert.Equal(1, form.RowCountTemp);
                // Nothing is saved for a failed document.
                Assert.Empty(Directory.GetFiles(saveDir));
            }
        }
    }
}
