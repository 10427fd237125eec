/*
 * Gathers the state of a code search: code and remark text, results, paging numbers, and header,
 * sort and column lists.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Framework.UtilityBE
{
  public class CommonSearch
  {
    /// <summary>
    /// These four backing fields have no access modifier, so they are private and reachable only
    /// through their properties.
    /// </summary>
    IList<SearchResult> _SearchResultObject;
    string _CodeText;
    string _RemarkText;
    int _OtherType;
    
    /// <summary>
    /// Public fields, not properties, and null until assigned. SearchResultObject is also null
    /// until set.
    /// </summary>
    public CodeSearchCriteria CodeSearchCriteriaObject;
    public SearchResult ResultObject;

    public IList<SearchResult> SearchResultObject
    {
      get { return _SearchResultObject; }
      set { _SearchResultObject = value; }
    }

    public string CodeText
    {
      get { return _CodeText; }
      set { _CodeText = value; }
    }

    public int OtherType
    {
      get { return _OtherType; }
      set { _OtherType = value; }
    }
    public string RemarkText
    {
      get { return _RemarkText; }
      set { _RemarkText = value; }
    }

    public int StartIndex { get; set; }
    public int PageSize { get; set; }
    public int TotalRecords { get; set; }

    /// <summary>
    /// The four list fields start as empty lists, so callers can Add to them without a null check.
    /// </summary>
    public IList<CommonSearchHeaderList> HeaderCriteriaListObject = new List<CommonSearchHeaderList>();
    public IList<SortCriteria> SortCriteriaListObject = new List<SortCriteria>();
    public IList<string> ColDataTypeList = new List<string>();
    public IList<string> ColHeaderList = new List<string>();

  }
}
