/*
 * Downloads a document's content for the main form, either as plain text or as per-page SWF data
 * followed by JPG and PDF output, and reports progress in the form's grid. Run picks the path from
 * the document type. When it succeeds, it marks the row done, appends a record to tklist.ini and
 * sends a usage request whose failure is ignored. GetTXT and GetSWF page through the remote data
 * recursively. Each response gives its last page (toPage) and, on the first call, totalPage, and
 * the method calls itself from toPage + 1 until totalPage is reached. The count and rescount
 * fields persist across these calls to build progress text, while totalPage and ErrorFlag belong
 * to the base class.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections.Generic;
namespace DocDown3_net40
{
    public class BAIDU : Work
    {
        /// <summary>
        /// count numbers the characters GetJsonTXT writes; rescount numbers the SWF pages saved and
        /// is shown as "rescount/totalPage".
        /// </summary>
        long count = 0, rescount = 0;
        public BAIDU(frmMain _frmMain)
            : base(_frmMain)
        {
        }
        public override void Run()
        {
            // DOC_TYPE is upper-cased before comparing with the enum name, so any casing of the
            // type selects the TXT path.
            if (_frmMain._DOC_INFO.DOC_TYPE.ToUpper() == Global.DOC_TYPE.TXT.ToString())
            {
                GetTXT(1);
                // A failed TXT download is logged once, as DownError's FAILE line.
                if (ErrorFlag) return;
            }
            else
            {
                GetSWF(1);
                // GetJPG and GetPDF run only after every SWF page has been written; an error
                // returns here, before any success bookkeeping.
                if (ErrorFlag) return;
                GetJPG();
                GetPDF();
                if (_frmMain.savetxtflag)
                {
                    GetJsonTXT();
                }
            }

            Global.Clear();
            _frmMain.ChangeBtnSubmitText(true);
            _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, Global._WORK_STATUS_INFO.SUCCESS);
            _frmMain.InfoStr[_frmMain.RowCountTemp] = _frmMain._DOC_INFO.DOC_NAME + " " + Global._WORK_STATUS_INFO.SUCCESS + " " + _frmMain._DOC_INFO.RN + " " + _frmMain._DOC_INFO.WenKu_URL + "\r";
            // The record ends with "\r" and is appended, so tklist.ini grows by one line per
            // finished document.
            File.AppendAllText(_frmMain._DOC_INFO.INI_SAVE_DIR + "\\tklist.ini", _frmMain.InfoStr[_frmMain.RowCountTemp], Global._FILE_ENCODING.CN);
            _frmMain.RowCountTemp++;
            // The empty catch keeps a failed usage request from turning a completed download into
            // an error.
            try
            {
                string ulog =
                    "http://u.stats.example/bdwk/api?v=" + _frmMain.ver_old +
                    "&q=" + _frmMain.qudaohao +
                    "&m=" + _frmMain._DOC_INFO.macaddr +
                    "&a=k&k=" + _frmMain._DOC_INFO.DOC_NAME;
                new crifanLib().getUrlRespHtml(ulog, "gb2312");
            }
            catch
            {
            }
        }
        private void GetSWF(int fromPage)
        {
            crifanLib _crifanLib = new crifanLib();
            int toPage = 0;
            // DATA_URL is a format string taking the doc id, the start page and RN; a recursive
            // call with fromPage 51 asks for data starting at page 51.
            string swfUrl = string.Format(_frmMain._DOC_INFO.DATA_URL, _frmMain._DOC_INFO.DOC_ID, fromPage, _frmMain._DOC_INFO.RN);
            string swfUrlnew = "http://wenku.baidu.com/browse/getrequest?doc_id=" + _frmMain._DOC_INFO.DOC_ID + "&rn=50&pn=1&r=0.950115283485502";
            string result = _crifanLib.GetText(swfUrl, Global._FILE_ENCODING.EN);
            Match m;
            // An empty answer switches to the getrequest endpoint, which returns a JSON list of
            // page URLs. Each URL is fetched and saved, then the method returns without recursing,
            // because the list already covers every page.
            if (string.IsNullOrEmpty(result) )
            {
                result = _crifanLib.GetSWFURL(swfUrlnew);
                if (string.IsNullOrEmpty(result))
                {
                    DownError();
                    return;
                }
                else
                {
                    List<BaiDuSWFUrl> baiDuSWFUrlList = JsonHelper.DeserializeJsonToList<BaiDuSWFUrl>(result);
                    totalPage = baiDuSWFUrlList.Count;
                    string tempStr;
                    // i is the page number used in the file name and index is the list position;
                    // with fromPage 1 and three entries, files 1 to 3 come from entries 0 to 2.
                    for (int i = fromPage,index=0; i <= totalPage; i++,index++)
                    {
                        tempStr = _crifanLib.GetText(baiDuSWFUrlList[index].pageLoadUrl, Global._FILE_ENCODING.EN);
                        File.WriteAllText(string.Format(Global._FILE_PATH.SWF_SMALL_PATH, i), tempStr, Global._FILE_ENCODING.EN);
                        rescount++;
                        string progress = rescount.ToString() + "/" + totalPage.ToString();
                        _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, Global._WORK_STATUS_INFO.START_WORK + progress);
                    }
                }
                return;
            }
            m = Regex.Match(result, _frmMain._DOC_INFO.DATA_REGEX);

            if (m.Success)
            {
                string jsonStr = m.Groups[1].Value;
                // toPage is read on every call, but totalPage only when fromPage is 1, since later
                // calls begin after the first page.
                toPage = int.Parse(crifanLib.GetJson(jsonStr, "\"toPage\""));
                if (1 == fromPage) totalPage = int.Parse(crifanLib.GetJson(jsonStr, "\"totalPage\""));
            }
            else
            {
                DownError();
                return;
            }
            MatchCollection msubc;
            msubc = Regex.Matches(result, _frmMain._DOC_INFO.DATA_PAGE_REGEX);
            // j indexes the page matches within this response, while i continues the document-wide
            // page number; on a call with fromPage 51, match 0 is written as page 51.
            for (int i = fromPage,j=0; i <= toPage; i++,j++)
            {
                File.WriteAllText(string.Format(Global._FILE_PATH.SWF_SMALL_PATH, i), msubc[j].Value, Global._FILE_ENCODING.EN);
                rescount++;
                string progress = rescount.ToString() + "/" + totalPage.ToString();
                _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, Global._WORK_STATUS_INFO.START_WORK + progress);
            }
            // Recursion ends once a response's toPage reaches the totalPage recorded on the first
            // call.
            if (toPage < totalPage) GetSWF(toPage + 1);
        }

        private void GetJsonTXT()
        {
            ArrayList result = new ArrayList();
            crifanLib crifan = new crifanLib();
            string tempstr = "";
            // The page HTML carries WkInfo.htmlUrls; the captured value is split on commas and
            // scanned part by part.
            Regex regex = new Regex("WkInfo.htmlUrls\\s*?=\\s*?'(.+)';");
            Match m = regex.Match(_frmMain._DOC_INFO.resphtml_CN);
            if (m.Success)
            {
                _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, Global._WORK_STATUS_INFO.CREATE_TXT);
                string[] valueStr = m.Groups[1].Value.Split(',');
                string jsonType = " ";
                // Once a part mentioning json has been seen, jsonType stays "json". From then on,
                // each part containing pageIndex adds the following comma-separated part, which
                // holds that page's load URL.
                for (ushort i = 0; i < valueStr.Length - 1; i++)
                {

                    if (valueStr[i].Contains("json"))
                    {
                        jsonType = "json";
                        if (valueStr[i].Contains("pageIndex"))
                            result.Add(valueStr[i + 1]);
                        continue;
                    }
                    if (valueStr[i].Contains("pageIndex"))
                        if (jsonType.Equals("json"))
                            result.Add(valueStr[i + 1]);
                }
                _frmMain._DOC_INFO.jsonTxtStr = (string[])result.ToArray(typeof(string));
                for (ushort i = 0; i < _frmMain._DOC_INFO.jsonTxtStr.Length; i++)
                {
                    // These replacements strip the escaped key prefix, the closing suffix and
                    // backslash runs, leaving only the URL.
                    _frmMain._DOC_INFO.jsonTxtStr[i] = _frmMain._DOC_INFO.jsonTxtStr[i].Replace("\\x22pageLoadUrl\\x22:\\x22", "");
                    _frmMain._DOC_INFO.jsonTxtStr[i] = _frmMain._DOC_INFO.jsonTxtStr[i].Replace("\\x22}", "");
                    _frmMain._DOC_INFO.jsonTxtStr[i] = _frmMain._DOC_INFO.jsonTxtStr[i].Replace(@"\\\", "");
                }
                for (ushort i = 0; i < _frmMain._DOC_INFO.jsonTxtStr.Length; i++)
                {
                    tempstr = "";
                    // A failed fetch is swallowed; the finally block still runs on the empty
                    // tempstr, which matches nothing and so writes nothing.
                    try
                    {
                        tempstr = crifan.getUrlRespHtml(_frmMain._DOC_INFO.jsonTxtStr[i]);
                        _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, "获取第" + i.ToString() + "个数据字典");
                    }
                    catch { }
                    finally
                    {
                        MatchCollection msubc = Regex.Matches(tempstr, @"\\u([0-9|a-f]){4}");
                        foreach (Match msub in msubc)
                        {
                            count++;

                            File.AppendAllText(String.Format(Global._FILE_PATH.TXT_FULL_PATH, _frmMain._DOC_INFO.PDF_SAVE_DIR, _frmMain._DOC_INFO.DOC_NAME), _frmMain.Unicodetostr(msub.Value), Global._FILE_ENCODING.CN);
                            _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, "生成第" + count.ToString() + "个文字");
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Pages through the data in the same way as GetSWF, but appends group 2 of DATA_REGEX, the
        /// page text, to a single TXT file in PDF_SAVE_DIR. An empty response or a non-matching
        /// regex calls DownError and stops the recursion.
        /// </summary>
        private void GetTXT(int fromPage)
        {
            crifanLib _crifanLib = new crifanLib();
            _frmMain.AddGridView(_frmMain.RowCountTemp, (int)GridView_Index.WorkStatus, Global._WORK_STATUS_INFO.START_WORK);
            int toPage = 0;
            string result = _crifanLib.GetText(string.Format(_frmMain._DOC_INFO.DATA_URL, _frmMain._DOC_INFO.DOC_ID, fromPage, _frmMain._DOC_INFO.RN), Global._FILE_ENCODING.EN);
            if (string.IsNullOrEmpty(result))
            {
                DownError();
                return;
            }
            Match m = Regex.Match(result, _frmMain._DOC_INFO.DATA_REGEX);
            if (m.Success)
            {
                string jsonStr = m.Groups[1].Value;
                toPage = int.Parse(crifanLib.GetJson(jsonStr, "\"toPage\""));
                if (1 == fromPage) totalPage = int.Parse(crifanLib.GetJson(jsonStr, "\"totalPage\""));
            }
            else
            {
                DownError();
                return;
            }
            // Appending rather than overwriting lets each recursive call add its range of pages
            // after the previous one, in page order.
            File.AppendAllText(String.Format(Global._FILE_PATH.TXT_FULL_PATH, _frmMain._DOC_INFO.PDF_SAVE_DIR, _frmMain._DOC_INFO.DOC_NAME), m.Groups[2].Value, Global._FILE_ENCODING.EN);
            if (toPage < totalPage) GetTXT(toPage + 1);
        }
        /// <summary>
        /// Element type that JsonHelper fills from the getrequest JSON list; GetSWF reads only
        /// pageLoadUrl, using list order for page numbering.
        /// </summary>
        public class BaiDuSWFUrl
        {
            public int pageIndex
            {
                get { return _pageindex; }
                set { _pageindex = value; }
            }

            public string pageLoadUrl
            {
                get { return _pageloadurl; }
                set { _pageloadurl = value; }
            }
            private int _pageindex;

            private string _pageloadurl;
        }
    }
}
