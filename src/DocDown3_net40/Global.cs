using System;
using System.IO;
using System.Text;

namespace DocDown3_net40
{
    /// <summary>
    /// Names shared by the window and the download tasks: document types, status texts, file
    /// encodings, file paths and the page image size.
    /// </summary>
    public static class Global
    {
        public enum DOC_TYPE { TXT }

        public static class _WORK_STATUS_INFO
        {
            public const string START_WORK = "开始下载";
            public const string CONVERT_JPG = "转换图片";
            public const string CREATE_PDF = "生成PDF";
            public const string CREATE_TXT = "生成TXT";
            public const string SUCCESS = "下载成功";
            public const string FAILE = "失败";
            public const string DOWN_ERROR = "下载失败";
            public const string DOCIN_DOWN_ERROR = "第{0}页下载失败";
        }

        public static class _FILE_ENCODING
        {
            public static readonly Encoding CN = Encoding.GetEncoding("gb2312");
            // Latin-1 keeps every byte as it came, so page data is written back unchanged.
            public static readonly Encoding EN = Encoding.GetEncoding("iso-8859-1");
        }

        /// <summary>
        /// Temporary page files live in the program's folder, so SWF_SMALL_PATH ({0} page) and
        /// SWF_FULL_PATH ({0} folder, {1} page) name the same file. {0} folder, {1} name for the
        /// saved documents.
        /// </summary>
        public static class _FILE_PATH
        {
            public static readonly string SWF_SMALL_PATH = AppDomain.CurrentDomain.BaseDirectory + "{0}.swf";
            public const string SWF_FULL_PATH = "{0}{1}.swf";
            public static readonly string JPG_SMALL_PATH = AppDomain.CurrentDomain.BaseDirectory + "{0}.jpg";
            public const string PDF_FULL_PATH = "{0}\\{1}.pdf";
            public const string TXT_FULL_PATH = "{0}\\{1}.txt";
        }

        public static class _JPG_SIZE
        {
            public const int W = 1000;
            public const int H = 1414;
        }

        /// <summary>
        /// Deletes the temporary page .swf and .jpg files.
        /// </summary>
        public static void Clear()
        {
            foreach (string pattern in new[] { "*.swf", "*.jpg" })
                foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, pattern))
                    File.Delete(file);
        }
    }
}
