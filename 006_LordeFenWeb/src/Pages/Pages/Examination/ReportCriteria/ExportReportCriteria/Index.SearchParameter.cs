/*
 * Turns the posted criteria JSON into the Examination search object of the export report: store
 * location, organisation and location come from the session user's profile, every other field from
 * a named criteria key, read through two local helpers.
 */
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportReportCriteria
{
    public partial class IndexModel
    {
        /// <summary>
        /// The export search built from the posted criteria: ids not above zero go as 0, a missing
        /// employee code as "", and missing dates as the widest range.
        /// </summary>
        private LordeFen.Core.Business.ClinicalInformationBE.Examination GetSearchParameter(JObject criteria)
        {
            // A missing key, a non-number or a decimal also gives 0: "12" gives 12, "-3" gives 0,
            // "abc" gives 0 and "2.5" gives 0. AgeFrom and AgeTo pass through this too, so an age
            // of 0 reads as unset.
            int Id(string name) => int.TryParse(System.Convert.ToString(criteria[name]), out int value) && value > 0 ? value : 0;
            // Convert.ToString turns a missing key into "", so the fallback keeps the result
            // non-null.
            string Text(string name) => System.Convert.ToString(criteria[name]) ?? "";
            // Some fields read keys with other names: SetupId reads "Round" and SectorId reads
            // "Business". Dates parse with the current culture's rules.
            return new LordeFen.Core.Business.ClinicalInformationBE.Examination
            {
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                OrgId = SecuritySession.UserProfile.OrgId,
                LocationId = SecuritySession.UserProfile.LocationId,
                EmployeeCode = Text("EmployeeCode"),
                TypeId = Id("ExaminationType"),
                SetupId = Id("Round"),
                FunctionId = Id("Function"),
                DepartmentGroupId = Id("DepartmentGroup"),
                DepartmentId = Id("Department"),
                DesignationId = Id("Designation"),
                GradeId = Id("Grade"),
                JobTitleId = Id("JobTitle"),
                EmployeeTypeGroupId = Id("EmployeeTypeGroup"),
                EmployeeTypeId = Id("EmployeeType"),
                EmployeeSubTypeId = Id("EmployeeSubType"),
                EmployeeGroupId = Id("EmployeeGroup"),
                ContractorId = Id("Contractor"),
                CompanyId = Id("Company"),
                CompanyGroupId = Id("CompanyGroup"),
                SectorId = Id("Business"),
                VerticalId = Id("Vertical"),
                GenderId = Id("Gender"),
                StatusId = Id("Status"),
                MedicalAgencyId = Id("MedicalAgency"),
                TargetGroupId = Id("TargetGroup"),
                AgeFrom = Id("AgeFrom"),
                AgeTo = Id("AgeTo"),
                FromDate = System.DateTime.TryParse(Text("FromDate"), out var from) ? from : System.DateTime.MinValue,
                ToDate = System.DateTime.TryParse(Text("ToDate"), out var to) ? to : System.DateTime.Now
            };
        }
    }
}
