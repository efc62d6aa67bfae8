/*
 * Base for download jobs: each subclass implements Run, sets totalPage and then calls the shared
 * steps here. GetJPG renders page SWF files 1 through totalPage as JPG files. GetPDF stacks those
 * JPGs onto A2 pages of one PDF, so GetJPG must run first. Both methods report progress into the
 * main form's grid row RowCountTemp. DownError marks that row as failed, logs it and moves on to
 * the next row.
 */
using System;
using System.IO;
using System.Windows.Forms;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace DocDown3_net40
{
    abstract public class Work : Iwork
    {
        protected frmMain _frmMain;
        /// <summary>
        /// Number of pages to process; both loops run from 1 through it, so with 0 they only post
        /// the starting status.
        /// </summary>
        protected int totalPage;
        abstract public void Run();
        /// <summary>
        /// Set by DownError so that a caller can tell the job failed.
        /// </summary>
        protected bool ErrorFlag = false;

        public Work(frmMain _frmMain)
        {
            this._frmMain = _frmMain;
        }

        //任务:转换图片格式
        protected void GetJPG()
        {
            _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, Global._WORK_STATUS_INFO.CONVERT_JPG);

            SWFToImage.SWFToImageObject converter = new SWFToImage.SWFToImageObject();
            // Every page is rendered at the same fixed size from Global.
            converter.ImageWidth = Global._JPG_SIZE.W;
            converter.ImageHeight = Global._JPG_SIZE.H;
            converter.ImageOutputType = SWFToImage.TImageOutputType.iotJPG;

            for (int _i = 1; _i <= totalPage; _i++)
            {
                // The input path is formatted with the application base directory and the page
                // number, and the output path with the page number alone. GetPDF reads the output
                // back using that same format.
                converter.InputSWFFileName = string.Format(Global._FILE_PATH.SWF_FULL_PATH, AppDomain.CurrentDomain.BaseDirectory, _i);
                converter.Execute();
                converter.SaveToFile(string.Format(Global._FILE_PATH.JPG_SMALL_PATH, _i));

                //进度
                string _jindu = _i.ToString() + @"/" + totalPage.ToString();
                // Gives a progress suffix such as "3/10" after page 3 of 10.
                _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, Global._WORK_STATUS_INFO.CONVERT_JPG + _jindu);
            }
        }

        //任务: 创建PDF文件
        protected void GetPDF()
        {
            _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, Global._WORK_STATUS_INFO.CREATE_PDF);

            // A2 pages with a 5-point margin on each side.
            var doc = new Document(PageSize.A2, 5, 5, 5, 5);
            // FileMode.Create overwrites any existing PDF with the same document name in
            // PDF_SAVE_DIR.
            PdfWriter.GetInstance(doc, new FileStream(string.Format(Global._FILE_PATH.PDF_FULL_PATH, _frmMain._DOC_INFO.PDF_SAVE_DIR, _frmMain._DOC_INFO.DOC_NAME), FileMode.Create));
            doc.Open();
            StreamReader imgStream = null;

            for (int _i = 1; _i <= totalPage; _i++)
            {
                imgStream = new StreamReader(string.Format(Global._FILE_PATH.JPG_SMALL_PATH, _i));
                doc.Add(Image.GetInstance(imgStream.BaseStream));
                // Closing each reader after the image is added releases that JPG file before the
                // next page.
                imgStream.Close();

                //进度
                var _jindu = _i.ToString() + @"/" + totalPage.ToString();
                _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, Global._WORK_STATUS_INFO.CREATE_PDF + _jindu);
            }

            // Closing the document completes and writes out the PDF.
            doc.Close();
        }


        //报错,给出提示,清空临时文件
        protected void DownError()
        {
            DownError(0);
        }

        protected void DownError(int page)
        {
            // Page 0 means no page is known and selects the generic message; any other value is
            // formatted into the page-specific one.
            if (page == 0)
                _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, Global._WORK_STATUS_INFO.DOWN_ERROR);
            else
                _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, string.Format(Global._WORK_STATUS_INFO.DOCIN_DOWN_ERROR, page));

            _frmMain.ChangeBtnSubmitText(true);

            //sign 3 是在list里面，具体为失败.
            ushort _rowtemp = _frmMain.RowCountTemp;
            // Log line made of document name, failure text, RN and source URL, separated by spaces
            // and ending with a carriage return.
            _frmMain.InfoStr[_rowtemp] = _frmMain._DOC_INFO.DOC_NAME
                + " " + Global._WORK_STATUS_INFO.FAILE
                + " " + _frmMain._DOC_INFO.RN
                + " " + _frmMain._DOC_INFO.WenKu_URL
                + "\r";

            // Appended rather than overwritten, so failures accumulate in tklist.ini.
            File.AppendAllText(_frmMain._DOC_INFO.INI_SAVE_DIR + @"\tklist.ini", _frmMain.InfoStr[_rowtemp], Global._FILE_ENCODING.CN);
            // Moves to the next grid row so that the following job does not overwrite this
            // failure.
            _frmMain.RowCountTemp++;
            ErrorFlag = true;
            // Called last, after the failure line has been written.
            Global.Clear();
        }

    }
}
