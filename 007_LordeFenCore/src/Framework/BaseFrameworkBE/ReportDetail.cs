/*
 * Describes one report run: the stored procedures and parameters that fill a DataSet, the report
 * file path, type and orientation, print and output options, and sub-reports of the same shape. A
 * second DataSet with its own name allows a second data source. The mail flags and the email field
 * cover sending the result.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class ReportDetail
    {
		public int StoreLocationId { get; set; }
		public int LocationId  { get; set; }
		public int OrgId { get; set; }
		public long UserId { get; set; }

		public int Id { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Each ReportSProc names a procedure, its parameters and the table it fills.
		/// </summary>
		public List<ReportSProc> SProc { get; set; }
		public string DataSetName { get; set; }
		/// <summary>
		/// A System.Type, not a DataSet; the DataSet itself goes in the next property.
		/// </summary>
		public Type DataSetType { get; set; }
		public System.Data.DataSet DataSet { get; set; }
		public string ReportLocationPath { get; set; }
		/// <summary>
		/// Sub-reports are ReportDetail objects too, so nesting can go to any depth.
		/// </summary>
		public List<ReportDetail> SubReport { get; set; }
		public ReportType ReportType { get; set; }
		public ReportOrientation ReportOrientation { get; set; }
		public long PrintedBy { get; set; }
		public bool PrintToPrinter { get; set; }
		public string ReportViewerPath { get; set; }
		public string Logo { get; set; }
		public int NoOfCopies { get; set; }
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
		public System.Data.DataSet DataSet2 { get; set; }
		public string DataSetName2 { get; set; }



		public bool issendmail { get; set; }
		public bool issenddocument { get; set; }
		public bool issendprescription { get; set; }

		public bool isSendMailPathology { get; set; }
		public string HealthCardCompanyEmail { get; set; }
		public string LoginTitle { get; set; }
		public long ComplianceReportID { get; set; }
	}
}
