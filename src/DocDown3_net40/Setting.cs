/*
 * Settings dialog that loads and saves download options in tkcfg.ini, under the directory given by
 * the DOC_INFO passed to the constructor. On load it reads the user section's ifgettxt, checkdpath
 * and checkupath flags, where "1" means checked, along with the userpath text. OK writes the same
 * keys back and closes the form, while Cancel closes without writing anything. The two path
 * checkboxes switch each other off when checked. The custom path box is read-only, so it can only
 * be filled through the folder browser.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace DocDown3_net40
{
    public class Setting : System.Windows.Forms.Form
    {
        /// <summary>
        /// Kept so that a blank custom path can fall back to its PDF_SAVE_DIR when saving.
        /// </summary>
        DOC_INFO s_doc_info;
        string iniinfopath;

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnupathview;
        private System.Windows.Forms.TextBox teBupath;
        private System.Windows.Forms.CheckBox checkupath;
        private System.Windows.Forms.CheckBox checkdpath;
        private System.Windows.Forms.CheckBox checktxt;
        private System.Windows.Forms.Button btnsettingsure;
        private System.Windows.Forms.Button btnsettingcancel;
        private System.ComponentModel.IContainer components = null;

        public Setting(DOC_INFO _doc_info)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            s_doc_info = _doc_info;
            // Every read and write in this form targets this one file, and the constructor sets it
            // before Load can fire.
            iniinfopath = s_doc_info.INI_SAVE_DIR + "\\tkcfg.ini";
        }

        private void checkdpath_CheckedChanged(object sender, System.EventArgs e)
        {
            // Only checking reacts; unchecking leaves the other box and the path controls as they
            // are.
            if (checkdpath.Checked)
            {
                checkupath.Checked = false;
                teBupath.Enabled = false;
                btnupathview.Enabled = false;
            }
        }

        private void checkupath_CheckedChanged(object sender, System.EventArgs e)
        {
            if (checkupath.Checked)
            {
                checkdpath.Checked = false;
                // Enables the browse button, which is the only way to change the read-only path
                // box.
                teBupath.Enabled = true;
                btnupathview.Enabled = true;
            }
        }

        private void btnsettingcancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void Setting_Load(object sender, System.EventArgs e)
        {
            //用于设置ini文件信息
            string initemp = INIOperationClass.INIGetStringValue(iniinfopath, "user", "ifgettxt", null);
            // Only the exact string "1" checks the box; "0" or any other text leaves it unchecked.
            if (initemp.Equals("1"))
            {
                checktxt.Checked = true;
            }
            else
            {
                checktxt.Checked = false;
            }

            initemp = INIOperationClass.INIGetStringValue(iniinfopath, "user", "checkdpath", null);
            if (initemp.Equals("1"))
            {
                checkdpath.Checked = true;
            }
            else
            {
                checkdpath.Checked = false;
            }

            // Setting these boxes fires their CheckedChanged handlers, and checkupath is set last.
            // If both are stored as "1", checkupath ends up checked, checkdpath is cleared and the
            // path controls are enabled.
            initemp = INIOperationClass.INIGetStringValue(iniinfopath, "user", "checkupath", null);
            if (initemp.Equals("1"))
            {
                checkupath.Checked = true;
            }
            else
            {
                checkupath.Checked = false;
            }

            // Loaded whatever checkupath holds, so a path saved earlier still shows when the box
            // is off.
            teBupath.Text = INIOperationClass.INIGetStringValue(iniinfopath, "user", "userpath", null);
        }

        private void btnsettingsure_Click(object sender, System.EventArgs e)
        {
            //保存设置，保存ini文件信息
            if (checktxt.Checked)
            {
                INIOperationClass.INIWriteValue(iniinfopath, "user", "ifgettxt", "1");
            }
            else
            {
                INIOperationClass.INIWriteValue(iniinfopath, "user", "ifgettxt", "0");
            }

            //保存到默认下载路径
            if (checkdpath.Checked)
            {
                INIOperationClass.INIWriteValue(iniinfopath, "user", "checkdpath", "1");
            }
            else
            {
                INIOperationClass.INIWriteValue(iniinfopath, "user", "checkdpath", "0");
            }

            //保存到自定义下载路径
            if (checkupath.Checked)
            {
                INIOperationClass.INIWriteValue(iniinfopath, "user", "checkupath", "1");

                //判断为空
                if (!string.IsNullOrEmpty(teBupath.Text.Trim()))
                {

                    INIOperationClass.INIWriteValue(iniinfopath, "user", "userpath", teBupath.Text.Trim());
                }
                else
                {
                    INIOperationClass.INIWriteValue(iniinfopath, "user", "userpath", s_doc_info.PDF_SAVE_DIR);
                }
            }
            else
            {
                // userpath is left untouched here, so the last custom path stays in the file.
                INIOperationClass.INIWriteValue(iniinfopath, "user", "checkupath", "0");
            }
            this.Close();
        }

        private void btnupathview_Click(object sender, System.EventArgs e)
        {
            // The selected path replaces the box text only when the user confirms with OK;
            // cancelling keeps the old path.
            FolderBrowserDialog fileDialog = new FolderBrowserDialog();//文件存储DIALOG
            fileDialog.Description = "请选择文件路径";
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                teBupath.Text = fileDialog.SelectedPath;
            }
        }



        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnupathview = new System.Windows.Forms.Button();
            this.teBupath = new System.Windows.Forms.TextBox();
            this.checkupath = new System.Windows.Forms.CheckBox();
            this.checkdpath = new System.Windows.Forms.CheckBox();
            this.checktxt = new System.Windows.Forms.CheckBox();
            this.btnsettingsure = new System.Windows.Forms.Button();
            this.btnsettingcancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnupathview);
            this.groupBox1.Controls.Add(this.teBupath);
            this.groupBox1.Controls.Add(this.checkupath);
            this.groupBox1.Controls.Add(this.checkdpath);
            this.groupBox1.Controls.Add(this.checktxt);
            this.groupBox1.Location = new System.Drawing.Point(21, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(313, 159);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "文件保存路径";
            // 
            // btnupathview
            // 
            this.btnupathview.Location = new System.Drawing.Point(251, 122);
            this.btnupathview.Name = "btnupathview";
            this.btnupathview.Size = new System.Drawing.Size(56, 23);
            this.btnupathview.TabIndex = 4;
            this.btnupathview.Text = "浏览";
            this.btnupathview.UseVisualStyleBackColor = true;
            this.btnupathview.Click += new System.EventHandler(this.btnupathview_Click);



            // 
            // teBupath
            // 
            this.teBupath.Location = new System.Drawing.Point(6, 122);
            this.teBupath.Name = "teBupath";
            this.teBupath.ReadOnly = true;
            this.teBupath.Size = new System.Drawing.Size(239, 21);
            this.teBupath.TabIndex = 3;
            // 
            // checkupath
            // 
            this.checkupath.AutoSize = true;
            this.checkupath.Location = new System.Drawing.Point(6, 82);
            this.checkupath.Name = "checkupath";
            this.checkupath.Size = new System.Drawing.Size(132, 16);
            this.checkupath.TabIndex = 2;
            this.checkupath.Text = "自定义文档下载路径";
            this.checkupath.UseVisualStyleBackColor = true;
            this.checkupath.CheckedChanged += new System.EventHandler(this.checkupath_CheckedChanged);
            // 
            // checkdpath
            // 
            this.checkdpath.AutoSize = true;
            this.checkdpath.Location = new System.Drawing.Point(6, 56);
            this.checkdpath.Name = "checkdpath";
            this.checkdpath.Size = new System.Drawing.Size(96, 16);
            this.checkdpath.TabIndex = 1;
            this.checkdpath.Text = "使用默认路径";
            this.checkdpath.UseVisualStyleBackColor = true;
            this.checkdpath.CheckedChanged += new System.EventHandler(this.checkdpath_CheckedChanged);
            // 
            // checktxt
            // 
            this.checktxt.AutoSize = true;
            this.checktxt.Location = new System.Drawing.Point(6, 31);
            this.checktxt.Name = "checktxt";
            this.checktxt.Size = new System.Drawing.Size(90, 16);
            this.checktxt.TabIndex = 0;
            this.checktxt.Text = "导出txt格式";
            this.checktxt.UseVisualStyleBackColor = true;
            // 
            // btnsettingsure
            // 
            this.btnsettingsure.Location = new System.Drawing.Point(186, 184);
            this.btnsettingsure.Name = "btnsettingsure";
            this.btnsettingsure.Size = new System.Drawing.Size(75, 23);
            this.btnsettingsure.TabIndex = 1;
            this.btnsettingsure.Text = "确定";
            this.btnsettingsure.UseVisualStyleBackColor = true;
            this.btnsettingsure.Click += new System.EventHandler(this.btnsettingsure_Click);
            // 
            // btnsettingcancel
            // 
            this.btnsettingcancel.Location = new System.Drawing.Point(277, 184);
            this.btnsettingcancel.Name = "btnsettingcancel";
            this.btnsettingcancel.Size = new System.Drawing.Size(75, 23);
            this.btnsettingcancel.TabIndex = 2;
            this.btnsettingcancel.Text = "取消";
            this.btnsettingcancel.UseVisualStyleBackColor = true;
            this.btnsettingcancel.Click += new System.EventHandler(this.btnsettingcancel_Click);
            // 
            // Setting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(364, 219);
            this.Controls.Add(this.btnsettingcancel);
            this.Controls.Add(this.btnsettingsure);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Setting";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "系统设置";
            this.Load += new System.EventHandler(this.Setting_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
