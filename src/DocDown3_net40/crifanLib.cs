using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace DocDown3_net40
{
    /// <summary>
    /// Plain HTTP GETs through WebRequest, so the system proxy setting applies, and a small JSON
    /// value reader.
    /// </summary>
    public class crifanLib
    {
        /// <summary>
        /// The body decoded by encoding, or an empty string when the address fails.
        /// </summary>
        public string GetText(string url, Encoding encoding)
        {
            try
            {
                return getUrlRespHtml(url, encoding.WebName);
            }
            catch (WebException)
            {
                return "";
            }
        }

        /// <summary>
        /// The page list of a document as JSON, or an empty string.
        /// </summary>
        public string GetSWFURL(string url)
        {
            return GetText(url, Encoding.UTF8);
        }

        /// <summary>
        /// The value after "key": in json, without its quotes.
        /// </summary>
        public static string GetJson(string json, string key)
        {
            return Regex.Match(json, Regex.Escape(key) + "\\s*:\\s*\"?([^\",}]*)").Groups[1].Value.Trim();
        }

        public string getUrlRespHtml(string url)
        {
            return getUrlRespHtml(url, "utf-8");
        }

        public string getUrlRespHtml(string url, string charset)
        {
            using (WebResponse resp = WebRequest.Create(url).GetResponse())
            using (StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.GetEncoding(charset)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
