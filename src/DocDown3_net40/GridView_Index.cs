namespace DocDown3_net40
{
    /// <summary>
    /// Columns of the task grid.
    /// </summary>
    public enum GridView_Index { DocName = 0, DocUrl = 1, WorkStatus = 2 }
}
