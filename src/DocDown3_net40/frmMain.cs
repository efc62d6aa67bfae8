/*
 * Takes a document address and fetches the document's page on a background thread. That thread
 * fills the shared DOC_INFO with the name, type and data-request patterns, then calls BAIDU.Run
 * with this form. Worker code reaches the grid and the download button through AddGridView and
 * ChangeBtnSubmitText, which move the call onto the window's thread. The save folder and text
 * export come from tkcfg.ini, read at start and again after the settings dialog closes.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
namespace DocDown3_net40
{
    /// <summary>
    /// Main window. The download button starts a task on a thread of its own, and the grid shows
    /// each task's progress in its own row.
    /// </summary>
    public class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// One DOC_INFO shared by the window and the running task: the click handler sets the
        /// address and id, and the worker thread sets the rest.
        /// </summary>
        public DOC_INFO _DOC_INFO = new DOC_INFO();
        /// <summary>
        /// Grid row that the current task writes into.
        /// </summary>
        public ushort RowCountTemp = 0;
        /// <summary>
        /// ushort.MaxValue + 1 = 65536 slots, so every RowCountTemp value is a valid index.
        /// </summary>
        public string[] InfoStr = new string[ushort.MaxValue + 1];
        /// <summary>
        /// Set by LoadSetting when ifgettxt is "1".
        /// </summary>
        public bool savetxtflag = false;
        public string ver_old = Application.ProductVersion;
        public string qudaohao = "0";

        private System.Windows.Forms.Label labUrl;
        private System.Windows.Forms.TextBox teBurl;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.DataGridView dgvTask;
        private System.ComponentModel.IContainer components = null;

        public frmMain()
        {
            InitializeComponent();

            // tkcfg.ini and tklist.ini live in the program's folder.
            _DOC_INFO.INI_SAVE_DIR = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
            // Must come after the INI_SAVE_DIR assignment, since LoadSetting builds the tkcfg.ini
            // path from it.
            LoadSetting();
        }

        private void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // The pattern is anchored at the start only, so text after .html is ignored: for an
            // address ending view/ab12.html?x=1, m.Value stops at .html and group 1 is ab12.
            // Because \w+ cannot match '/', a path such as list/... or view/a/b.html is refused.
            Match m = Regex.Match(teBurl.Text.Trim(), @"^http://wenku\.baidu\.com/view/(\w+)\.html");
            if (!m.Success)
            {
                MessageBox.Show("请输入正确的文档地址", this.Text);
                return;
            }
            _DOC_INFO.WenKu_URL = m.Value;
            _DOC_INFO.DOC_ID = m.Groups[1].Value;
            AddGridView(RowCountTemp, (int)GridView_Index.DocUrl, _DOC_INFO.WenKu_URL);
            // Disabled before the thread starts, so no second click can start a task on the same
            // _DOC_INFO while this one runs.
            ChangeBtnSubmitText(false);
            // Background, so an unfinished download does not keep the process alive after the
            // window closes.
            new Thread(Download) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Reads the document's page for its name and type, then runs the download. Each chunk of
        /// DATA_URL starts with a JSON header (group 1 of DATA_REGEX); a TXT document's text follows
        /// it (group 2), a SWF document's pages each start with the FWS signature.
        /// </summary>
        private void Download()
        {
            // GetText returns an empty string on a WebException; the matches below then give an
            // empty name and type instead of throwing.
            _DOC_INFO.resphtml_CN = new crifanLib().GetText(_DOC_INFO.WenKu_URL, Global._FILE_ENCODING.CN);
            // Non-greedy, and '.' stops at line breaks, so a title split across lines gives an
            // empty name.
            _DOC_INFO.DOC_NAME = Regex.Match(_DOC_INFO.resphtml_CN, "<title>(.*?)</title>").Groups[1].Value;
            // Reads the quoted word after 'docType':, for example 'docType' : 'txt' gives txt.
            _DOC_INFO.DOC_TYPE = Regex.Match(_DOC_INFO.resphtml_CN, @"'docType'\s*:\s*'(\w*)'").Groups[1].Value;
            _DOC_INFO.RN = "5";
            _DOC_INFO.DATA_URL = "http://wenku.baidu.com/play/{0}?pn={1}&rn={2}";
            // Group 1 is the shortest run from a leading { to the first }, so a header with nested
            // braces ends at the inner }. Group 2 takes everything after it, line breaks included.
            _DOC_INFO.DATA_REGEX = @"^(\{.*?\})([\s\S]*)";
            // Each match runs from FWS up to the next FWS or the end, without consuming the next
            // FWS: FWSaaFWSbb gives FWSaa and FWSbb. Bytes before the first FWS belong to no
            // match.
            _DOC_INFO.DATA_PAGE_REGEX = @"FWS[\s\S]*?(?=FWS|$)";
            // Takes the first adapter whose address string is neither empty nor all zeros; the
            // result is null when no adapter qualifies.
            _DOC_INFO.macaddr = NetworkInterface.GetAllNetworkInterfaces()
                .Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(a => a.Trim('0') != "");
            // The name goes into the same row whose address the click handler already wrote.
            AddGridView(RowCountTemp, (int)GridView_Index.DocName, _DOC_INFO.DOC_NAME);
            // Runs on this worker thread, with the form passed in.
            new BAIDU(this).Run();
        }

        private void btnSetting_Click(object sender, System.EventArgs e)
        {
            using (Setting setting = new Setting(_DOC_INFO))
            {
                setting.ShowDialog(this);
            }
            // Rereads the file whether the dialog was confirmed or cancelled; after a cancel, the
            // file still holds the earlier values.
            LoadSetting();
        }

        /// <summary>
        /// Applies the "user" section of tkcfg.ini: the txt export, and the custom save folder where
        /// checkupath is on, else the default one.
        /// </summary>
        private void LoadSetting()
        {
            string iniinfopath = _DOC_INFO.INI_SAVE_DIR + "\\tkcfg.ini";
            // A null default comes back as "", so Equals is never called on null; a missing key
            // means no text export.
            savetxtflag = INIOperationClass.INIGetStringValue(iniinfopath, "user", "ifgettxt", null).Equals("1");
            string userpath = INIOperationClass.INIGetStringValue(iniinfopath, "user", "userpath", null);
            // Both checkupath = 1 and a non-empty userpath are needed. Otherwise, for example with
            // checkupath = 1 and no path, saving falls back to My Documents.
            if (INIOperationClass.INIGetStringValue(iniinfopath, "user", "checkupath", null).Equals("1") && userpath != "")
                _DOC_INFO.PDF_SAVE_DIR = userpath;
            else
                _DOC_INFO.PDF_SAVE_DIR = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// Writes text into the grid's cell, adding rows up to row where needed. Tasks call it from
        /// their own thread.
        /// </summary>
        public void AddGridView(int row, int column, string text)
        {
            if (InvokeRequired)
            {
                // Invoke waits until the UI thread has run the call, so the worker blocks until
                // the cell is set; a UI thread that is not pumping messages stalls the task.
                Invoke(new Action<int, int, string>(AddGridView), row, column, text);
                return;
            }
            // For row 0 on an empty grid, one row is added; rows that already exist are reused.
            while (dgvTask.Rows.Count <= row)
                dgvTask.Rows.Add();
            // Column numbers are GridView_Index values, matching the order in which
            // InitializeComponent adds the columns.
            dgvTask.Rows[row].Cells[column].Value = text;
        }

        /// <summary>
        /// true: the download button is ready again; false: it shows the task is busy.
        /// </summary>
        public void ChangeBtnSubmitText(bool ready)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<bool>(ChangeBtnSubmitText), ready);
                return;
            }
            btnSubmit.Enabled = ready;
            btnSubmit.Text = ready ? "下载" : "下载中...";
        }

        /// <summary>
        /// One \uXXXX escape to its character.
        /// </summary>
        public string Unicodetostr(string str)
        {
            return ((char)Convert.ToInt32(str.Substring(2), 16)).ToString();
        }

        #region Windows Form Designer generated code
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
            this.labUrl = new System.Windows.Forms.Label();
            this.teBurl = new System.Windows.Forms.TextBox();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.btnSetting = new System.Windows.Forms.Button();
            this.dgvTask = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTask)).BeginInit();
            this.SuspendLayout();
            // 
            // labUrl
            // 
            this.labUrl.AutoSize = true;
            this.labUrl.Location = new System.Drawing.Point(12, 17);
            this.labUrl.Name = "labUrl";
            this.labUrl.Text = "文档地址";
            // 
            // teBurl
            // 
            this.teBurl.Location = new System.Drawing.Point(71, 14);
            this.teBurl.Name = "teBurl";
            this.teBurl.Size = new System.Drawing.Size(371, 21);
            this.teBurl.TabIndex = 0;
            // 
            // btnSubmit
            // 
            this.btnSubmit.Image = global::DocDown3_net40.Properties.Resources.down_SF;
            this.btnSubmit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSubmit.Location = new System.Drawing.Point(448, 12);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(80, 25);
            this.btnSubmit.TabIndex = 1;
            this.btnSubmit.Text = "下载";
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // btnSetting
            // 
            this.btnSetting.Location = new System.Drawing.Point(534, 12);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(70, 25);
            this.btnSetting.TabIndex = 2;
            this.btnSetting.Text = "设置";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // dgvTask
            // 
            this.dgvTask.AllowUserToAddRows = false;
            this.dgvTask.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvTask.Columns.Add("colName", "文档名称");
            this.dgvTask.Columns.Add("colUrl", "文档地址");
            this.dgvTask.Columns.Add("colStatus", "状态");
            this.dgvTask.Location = new System.Drawing.Point(12, 47);
            this.dgvTask.Name = "dgvTask";
            this.dgvTask.ReadOnly = true;
            this.dgvTask.Size = new System.Drawing.Size(592, 280);
            this.dgvTask.TabIndex = 3;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(616, 339);
            this.Controls.Add(this.labUrl);
            this.Controls.Add(this.teBurl);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.btnSetting);
            this.Controls.Add(this.dgvTask);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "文档下载";
            ((System.ComponentModel.ISupportInitialize)(this.dgvTask)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
