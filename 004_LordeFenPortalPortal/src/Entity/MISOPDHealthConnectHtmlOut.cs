/*
 * Request and response shapes for several reporting queries, in two families: structured results
 * grouped per store location, and results delivered as a single Result string. Each query pairs an
 * input carrying user, store location, organisation and a date range with an output item and a
 * list wrapper that adds StatusCode and StatusMessage. Every wrapper and grouped output builds its
 * inner list in the constructor, so new instances start empty instead of null. Grouped outputs
 * nest one level: a list of per-store-location entries, each holding its own list of name and
 * count rows.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
  /// <summary>
  /// Carries its whole payload as one string in Result, next to the status fields; the list wrapper
  /// below can hold several of these.
  /// </summary>
  public  class MISOPDHealthConnectHtmlOut
    {
        public string Result { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    public  class MISOPDHealthConnectHtmlList
    {
        public MISOPDHealthConnectHtmlList()
        {
            this.MISOPDHealthConnectHtmlOut = new List<MISOPDHealthConnectHtmlOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<MISOPDHealthConnectHtmlOut> MISOPDHealthConnectHtmlOut { get; set; }
    }
    // Use For MIS OPD Disease System Entities 
    public class MISOPDDiseaseSystemIn
    {
        public long UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        /// <summary>
        /// FromDate and ToDate are DateTime here, so the range arrives already parsed, unlike the
        /// string dates on MISOPDDiseaseAnalysisHtmlIn.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
    /// <summary>
    /// Groups rows by store location: the id and its display name sit beside the list of per-system
    /// counts for that location.
    /// </summary>
    public class MISOPDDiseaseSystemOut
    {
        public MISOPDDiseaseSystemOut()
        {
            DiseaseSystemList = new List<DiseaseSystemeListOut>();
        }
        public int StoreLocationId { get; set; }
        public string StoreLocation { get; set; }
        public List<DiseaseSystemeListOut> DiseaseSystemList { get; set; }
    }
    /// <summary>
    /// One row of the grouped result, a disease system label with its integer count.
    /// </summary>
    public class DiseaseSystemeListOut
    {
        public string DiseaseSystem { get; set; }
        public int TotalCount { get; set; }
    }
    public class MISOPDDiseaseSystemList
    {
        public MISOPDDiseaseSystemList()
        {
            this.MISOPDDiseaseSystemOut = new List<MISOPDDiseaseSystemOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<MISOPDDiseaseSystemOut> MISOPDDiseaseSystemOut { get; set; }
    }
    // Use For MIS OPD Disease System Html Entities 
    public class MISOPDDiseaseSystemHtmlIn
    {
        public long UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

    }
    public class MISOPDDiseaseSystemHtmlOut
    {
        public string Result { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    public class MISOPDDiseaseSystemHtmlList
    {
        public MISOPDDiseaseSystemHtmlList()
        {
            this.MISOPDDiseaseSystemHtmlOut = new List<MISOPDDiseaseSystemHtmlOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<MISOPDDiseaseSystemHtmlOut> MISOPDDiseaseSystemHtmlOut { get; set; }
    }
    // Use For MIS OPD Disease Analysis Entities 
    public class MISOPDDiseaseAnalysisIn
    {
        public long UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
    public class MISOPDDiseaseAnalysisHtmlIn
    {
        public long UserId { get; set; }
        /// <summary>
        /// Unlike the other inputs, this one takes its dates as strings and adds a location id and
        /// sub-location text, so whoever reads it must parse FromDate and ToDate itself.
        /// </summary>
        public string SubLocationText { get; set; }
        public int StoreLocationId { get; set; }
        public int LocationId { get; set; }
        public int OrgId { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
    }
    public class MISOPDDiseaseAnalysisHtmlOut
    {
        public string Result { get; set; }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
    /// <summary>
    /// Pairs a column name with an integer count held in CountRepeatedInnerItem.
    /// </summary>
    public class ListForGroupByDisease
    {
        public string ColumnName { get; set; }

        public int CountRepeatedInnerItem { get; set; }
    }
    public class MISOPDDiseaseAnalysisHtmlList
    {
        public MISOPDDiseaseAnalysisHtmlList()
        {
            this.MISOPDDiseaseAnalysisHtmlOut = new List<MISOPDDiseaseAnalysisHtmlOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<MISOPDDiseaseAnalysisHtmlOut> MISOPDDiseaseAnalysisHtmlOut { get; set; }
    }
    /// <summary>
    /// Same grouping shape as MISOPDDiseaseSystemOut: one entry per store location, each with its
    /// own list of analysis rows.
    /// </summary>
    public class MISOPDDiseaseAnalysisOut
    {
        public MISOPDDiseaseAnalysisOut()
        {
            DiseaseAnalysisList = new List<DiseaseAnalysiseListOut>();
        }
        public int StoreLocationId { get; set; }
        public string StoreLocation { get; set; }
        public List<DiseaseAnalysiseListOut> DiseaseAnalysisList { get; set; }
    }
    /// <summary>
    /// One row type is shared by the master and drill-down views, so fields a view does not fill
    /// keep their defaults after construction, 0 for the ints and null for the strings.
    /// </summary>
    public class DiseaseAnalysiseListOut
    {
        public string DiseaseAnalysis { get; set; }
        public string Disease { get; set; }
        public int TotalDisease { get; set; } // Use For OPD Disease Analysis Master
        public int TotalDiseaseAnalysis { get; set; } // Use For Master OPD Disease Analysis Master
        public int DiseaseAnalysisId { get; set; } // Use For Drill Down OPD Disease Analysis Master
        public int DiseaseId { get; set; } // Use For Drill Down OPD Disease Analysis Master
        public int StorelocationId { get; set; } // Use For Drill Down OPD Disease Analysis Master
    }
    public class MISOPDDiseaseAnalysisList
    {
        public MISOPDDiseaseAnalysisList()
        {
            this.MISOPDDiseaseAnalysisOut = new List<MISOPDDiseaseAnalysisOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<MISOPDDiseaseAnalysisOut> MISOPDDiseaseAnalysisOut { get; set; }
    }
}
