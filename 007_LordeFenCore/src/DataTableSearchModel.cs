/*
 * Holds paging, sorting and global-search inputs for a list query.
 */
namespace LordeFen.Core
{
  public class DataTableSearchModel
  {
    public long RecordCount { get; set; }
    public string SortColumnName { get; set; }
    public bool IsAscendingOrder { get; set; }
    public int PageSize { get; set; }
    public string GlobalSearch { get; set; }
    /// <summary>
    /// Starts at -1, so an unset page differs from any real page number.
    /// </summary>
    public int PageNumber { get; set; } = -1;
  }
}
