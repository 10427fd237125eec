/*
 * Plain data types describing one report request: a ReportDetail holds ids, titles, output and
 * mail options, file paths, and one or two data sets. It lists the stored procedures that fill
 * those data sets as ReportSProc entries, each carrying its own ReportParameter list. It can also
 * nest further ReportDetail objects as subreports.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LordeFen.Report.Pages
{
    public class ReportDetail
    {
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
        public long UserId { get; set; }
        public int Id { get; set; }
        public String Name { get; set; }
        /// <summary>
        /// Each entry names one stored procedure and the table its results go into.
        /// </summary>
        public List<ReportSProc> SProc { get; set; }
        public String DataSetName { get; set; }
        public Type DataSetType { get; set; }
        public DataSet DataSet { get; set; }
        public String ReportLocationPath { get; set; }
        /// <summary>
        /// Subreports use the same type, so a report tree can be any depth.
        /// </summary>
        public List<ReportDetail> SubReport { get; set; }
        public ReportType ReportType { get; set; }
        public ReportOrientation ReportOrientation { get; set; }
        public Int64 PrintedBy { get; set; }
        public bool PrintToPrinter { get; set; }
        public string ReportViewerPath { get; set; }
        public string Logo { get; set; }
        public Int32 NoOfCopies { get; set; }
        public string ResourceFileName { get; set; }
        public string Title { get; set; }
        public int ReportGroup { get; set; }
        public int Permission { get; set; }
        public bool IsPDF { get; set; }
        public bool IsCustomFile { get; set; }
        public string PrintMode { get; set; }
        public string CustomFolderName { get; set; }
        public string CustomFileName { get; set; }
        public string PaperSize { get; set; }
        public string ViewMode { get; set; }
        /// <summary>
        /// Second data set, paired with DataSetName2, for reports bound to two sources.
        /// </summary>
        public DataSet DataSet2 { get; set; }
        public string DataSetName2 { get; set; }
        public bool issenddocument { get; set; }
        public bool issendprescription { get; set; }
        public bool isSendMailPathology { get; set; }
        public bool issendmail { get; set; }
        public string HealthCardCompanyEmail { get; set; }
        public string LoginTitle { get; set; }
        public Int64 ComplianceReportID { get; set; }

        /// <summary>
        /// Nothing is initialized here, so SProc and SubReport stay null until a caller assigns
        /// them.
        /// </summary>
        public ReportDetail()
        {
        }
    }

    public class ReportParameter
    {
        public String Name { get; set; }
        public Object Value { get; set; }
        /// <summary>
        /// The DbType travels with the value, so the parameter's type does not depend on the
        /// runtime type of Value.
        /// </summary>
        public DbType Type { get; set; }
    }

    public class ReportSProc
    {
        public String Name { get; set; }
        public String TableName { get; set; }
        public List<ReportParameter> Parameters { get; set; }
    }
}
