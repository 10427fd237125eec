/*
 * Flat record of an incident log entry. It holds the incident's own data (date, time, shift,
 * location, type and subtype, damage and report type) next to the display names for those ids. It
 * also carries search inputs (date range and type), investigation flags, site, status and a risk
 * rating. The three DateTime fields use data annotations, so MVC shows and edits them as
 * day/month/year. For example, day 5 of month 3 renders as 05/03 followed by the four-digit year.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class InitialIncidentLogDetail
    {
        public int Id { get; set; }
        public int SrNo { get; set; }
        public int IncidentId { get; set; }
        public string IIRNo { get; set; }
        /// <summary>
        /// These ids are nullable, so an entry can be saved without a department, company,
        /// location, type or subtype. ShiftId and ReportTypeId are plain ints and fall back to 0
        /// when unset.
        /// </summary>
        public int? DepartmentId { get; set; }
        public int? CompanyId { get; set; }
        [DataType(DataType.Date)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime DateOfIncident { get; set; }
        /// <summary>
        /// The time is held as free text, apart from DateOfIncident.
        /// </summary>
        public string TimeOfIncident { get; set; }
        public int ShiftId { get; set; }
        public int? IncidentLocationId { get; set; }
        public int? IncidentTypeId { get; set; }
        public int? IncidentSubTypeId { get; set; }
        public string AccidentDetails { get; set; }
        public string PropertyDamage { get; set; }
        public string DamageDescription { get; set; }
        public int ReportTypeId { get; set; }
        public bool IsInvestigationRead { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// This is an int here, while the sibling classes use long for user ids. Values above
        /// int.MaxValue will not fit.
        /// </summary>
        public int CreatedUserId { get; set; }
        public string DepartmentName { get; set; }
        public string CompanyName { get; set; }
        public string ShiftName { get; set; }
        public string IncidentLocationName { get; set; }
        public string IncidentTypeName { get; set; }
        public string IncidentSubTypeName { get; set; }
        public string ReportTypeName { get; set; }
        public string CreatedUserName { get; set; }
        public System.DateTime CreatedDateTime { get; set; }
        [DataType(DataType.Date)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime FromDate { get; set; }
        [DataType(DataType.Date)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime ToDate { get; set; }
        public int TypeId { get; set; }
        public string TypeName { get; set; }
        public string SearchFromDate { get; set; }
        public string SearchToDate { get; set; }
        public bool IsInvestigationStarted { get; set; }
        public int? SiteId { get; set; }
        public string SiteFullPath { get; set; }
        public System.DateTime UpdatedDateTime { get; set; }
        public string EmployeeName { get; set; }
        public string Severitycolumn { get; set; }
        /// <summary>
        /// Held as a short, while the status ids elsewhere in this namespace are int.
        /// </summary>
        public short StatusId { get; set; }
        /// <summary>
        /// RiskRatingX, RiskRatingY and the RiskRating text are set separately. Nothing here
        /// derives one from the others.
        /// </summary>
        public int RiskRatingX { get; set; }
        public int RiskRatingY { get; set; }
        public string RiskRating { get; set; }
    }
}
