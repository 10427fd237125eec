/*
 * Shapes for injury referral reporting. A count request for a location and date range returns, for
 * each location, counts per visit purpose. An employee request for one visit purpose returns each
 * employee's code, name and examination id, and a detail request by ExaminationId returns the
 * incident details. Each reply wrapper pairs StatusCode and StatusMessage with a list that its
 * constructor starts empty.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class InjuryReferCountIn
    {
        public int OrgId { get; set; }

        /// <summary>
        /// StoreLocationId is a string on the requests but an int on InjuryReferCountOut.
        /// </summary>
        public string StoreLocationId { get; set; }

        /// <summary>
        /// FromDate and ToDate are non-nullable DateTime values, so an unset one holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }
    }

    public class InjuryReferCountOut
    {
        /// <summary>
        /// Each location row starts with an empty visit-purpose list, so counts can be appended per
        /// location without creating the list first.
        /// </summary>
        public InjuryReferCountOut()
        {
            VisitPurposeList = new List<VisitPurposeListOut>();
        }
        public int StoreLocationId { get; set; }
        public string StoreLocation{ get; set; }
        public List<VisitPurposeListOut> VisitPurposeList { get; set; }
    }

    public class InjuryReferCountList
    {
        public InjuryReferCountList()
        {
            InjuryReferCountOut = new List<InjuryReferCountOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<InjuryReferCountOut> InjuryReferCountOut { get; set; }
    }

    public class VisitPurposeListOut
    {
        public string VisitPurpose { get; set; }
        public int TotalCount{ get; set; }
        public int VisitPurposeId { get; set; }
    }


    public class InjuryReferEmployeeIn
    {
        public int OrgId { get; set; }
        public string StoreLocationId { get; set; }
        /// <summary>
        /// VisitPurposeId has the same type as the id on VisitPurposeListOut, so a value read from
        /// a count row can be passed here unchanged.
        /// </summary>
        public int VisitPurposeId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    public class InjuryReferEmployeeOut
    {
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// ExaminationId is a long, the same type InjuryReferEmployeeDetailIn takes.
        /// </summary>
        public long ExaminationId { get; set; }
    }
    public class InjuryReferEmployeeList
    {
        public InjuryReferEmployeeList()
        {
            InjuryReferEmployeeOut = new List<InjuryReferEmployeeOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<InjuryReferEmployeeOut> InjuryReferEmployeeOut { get; set; }
    }


    public class InjuryReferEmployeeDetailIn
    {
        public long ExaminationId { get; set; }
    }

    public class InjuryReferEmployeeDetailOut
    {
        /// <summary>
        /// Dates and times are strings here, not DateTime, so their format is whatever the source
        /// supplies; nothing in this type parses them.
        /// </summary>
        public string IncidentDate { get; set; }
        public string IncidentTime { get; set; }
        public string ReportingDate { get; set; }
        public string ReportingTime { get; set; }
        public string PlaceofIncident { get; set; }
        public string IncidentRemark { get; set; }
        public string NatureAndExtentOfInjury { get; set; }
        public string ActivityWhileAccident { get; set; }
    }
    public class InjuryReferEmployeeDetailList
    {
        public InjuryReferEmployeeDetailList()
        {
            InjuryReferEmployeeDetailOut = new List<InjuryReferEmployeeDetailOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<InjuryReferEmployeeDetailOut> InjuryReferEmployeeDetailOut { get; set; }
    }
}
