namespace DocDown3_net40
{
    /// <summary>
    /// The document being downloaded: its address and page, how its data is fetched and matched,
    /// and where the results are saved.
    /// </summary>
    public class DOC_INFO
    {
        public string WenKu_URL, DOC_ID, DOC_NAME, DOC_TYPE, RN, resphtml_CN, macaddr;
        public string DATA_URL, DATA_REGEX, DATA_PAGE_REGEX;
        public string PDF_SAVE_DIR, INI_SAVE_DIR;
        public string[] jsonTxtStr;
    }
}
