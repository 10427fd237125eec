/*
 * Builds the list of named parameters for the test details report by copying filter values from a
 * dynamically typed criteria object and adding organisation, location and store location values
 * from the signed-in user's session profile. The method is a partial of the page model, so it also
 * reads FromDate, ToDate, builder1, builder2 and the stringbuilder helper from elsewhere in that
 * model. It returns 32 parameters, plus one for each of FromDate and ToDate that has a value, in a
 * fixed order. The caller receives a new list on each call, and nothing is cached between
 * requests.
 */
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System.Data;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Because CaseArchive is dynamic, every member lookup is resolved at run time, so a
        /// criteria object lacking any of the members read here throws a RuntimeBinderException
        /// instead of failing at compile time.
        /// </summary>
        private List<ReportParameter> GetParameters(dynamic CaseArchive)
        {
            List<ReportParameter> ReportParameters = new List<ReportParameter>();


            // One variable is reused for every parameter, but each block assigns a fresh instance
            // before setting its fields. The objects already added to the list are therefore never
            // overwritten; setting fields without a new instance would change the previous entry
            // instead.
            ReportParameter ServiceHeader = null;

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rReportId";
            // The report value goes through a string and is then parsed as an integer. A value
            // such as "7" becomes 7, but text that is not a whole number makes Convert.ToInt32
            // throw a FormatException, and no list is returned.
            ServiceHeader.Value = Convert.ToInt32(Convert.ToString(CaseArchive.Report));
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rTestId";
            // From here on, criteria values are passed through unconverted. The declared DbType
            // only labels them, so whatever type the criteria object holds reaches the report as
            // is.
            ServiceHeader.Value = CaseArchive.Test;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rTestParameterId";
            ServiceHeader.Value = CaseArchive.TestParameter;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rStoreLocationId";
            // Store location, organisation and location come from the session's user profile
            // rather than the criteria. These filters therefore follow the signed-in user and
            // cannot be set from the submitted form.
            ServiceHeader.Value = SecuritySession.UserProfile.StoreLocationId;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rEmployeeCode";
            ServiceHeader.Value = CaseArchive.EmployeeCode;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rExaminationTypeId";
            ServiceHeader.Value = CaseArchive.ExaminationType;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rRoundId";
            ServiceHeader.Value = CaseArchive.Round;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rFunctionId";
            ServiceHeader.Value = CaseArchive.Function;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rDepartmentGroupId";
            ServiceHeader.Value = CaseArchive.DepartmentGroup;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rDepartmentId";
            ServiceHeader.Value = CaseArchive.Department;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rGradeId";
            ServiceHeader.Value = CaseArchive.Grade;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rDesignationId";
            ServiceHeader.Value = CaseArchive.Designation;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rJobTitleId";
            ServiceHeader.Value = CaseArchive.JobTitle;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rEmployeeTypeId";
            ServiceHeader.Value = CaseArchive.EmployeeType;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rCompanyId";
            ServiceHeader.Value = CaseArchive.Company;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rSectorId";
            // The sector parameter takes its value from the criteria's Business member; the names
            // differ, so match them by this assignment when tracing a filter.
            ServiceHeader.Value = CaseArchive.Business;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rVerticalId";
            ServiceHeader.Value = CaseArchive.Vertical;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rCompanyGroupId";
            ServiceHeader.Value = CaseArchive.CompanyGroup;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rMedicalAgencyId";
            ServiceHeader.Value = CaseArchive.MedicalAgency;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rTargetGroupId";
            ServiceHeader.Value = CaseArchive.TargetGroup;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rContractorId";
            ServiceHeader.Value = CaseArchive.Contractor;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rGenderId";
            ServiceHeader.Value = CaseArchive.Gender;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rStatusId";
            ServiceHeader.Value = CaseArchive.Status;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            // The age range is passed as two separate bounds, and the code makes no check that
            // AgeFrom is below AgeTo.
            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rAgeFrom";
            ServiceHeader.Value = CaseArchive.AgeFrom;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rAgeTo";
            ServiceHeader.Value = CaseArchive.AgeTo;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            // The test reads the page model's own FromDate, but the value sent is
            // CaseArchive.FromDate. When FromDate has no value, the parameter is left out entirely
            // rather than sent as null. With neither date set the list holds 32 entries, and with
            // both it holds 34.
            if (FromDate.HasValue)
            {
                ServiceHeader = new ReportParameter();
                ServiceHeader.Name = "@rFromDate";
                ServiceHeader.Value = CaseArchive.FromDate;
                ServiceHeader.Type = DbType.DateTime;
                ReportParameters.Add(ServiceHeader);
            }
            // ToDate follows the same rule independently of FromDate. This means a range open at
            // either end yields 33 parameters.
            if(ToDate.HasValue)
            {
                ServiceHeader = new ReportParameter();
                ServiceHeader.Name = "@rToDate";
                ServiceHeader.Value = CaseArchive.ToDate;
                ServiceHeader.Type = DbType.DateTime;
                ReportParameters.Add(ServiceHeader);
            }

            // Organisation and location are appended after the optional dates. Any code that reads
            // parameters by position must allow for their index moving by up to two.
            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rOrgId";
            ServiceHeader.Value = SecuritySession.UserProfile.OrgId;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rLocationId";
            ServiceHeader.Value = SecuritySession.UserProfile.LocationId;
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            // stringbuilder is called with the criteria before builder1 and builder2 are read
            // below. Its return value is stored in builder, while the two parameters that follow
            // take their text from builder1 and builder2.
            StringBuilder builder = stringbuilder(CaseArchive);
            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rBuilder1";
            // builder1 is sent as its ToString text, so a builder with nothing appended gives an
            // empty string rather than null.
            ServiceHeader.Value = builder1.ToString();
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rBuilder2";
            ServiceHeader.Value = builder2.ToString();
            ServiceHeader.Type = DbType.String;
            ReportParameters.Add(ServiceHeader);

            // The last three parameters are the only ones declared as Int32. Their values still
            // come straight from the criteria object without conversion.
            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rEmployeeTypeGroupId";
            ServiceHeader.Value = CaseArchive.EmployeeTypeGroup;
            ServiceHeader.Type = DbType.Int32;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rEmployeeSubTypeId";
            ServiceHeader.Value = CaseArchive.EmployeeSubType;
            ServiceHeader.Type = DbType.Int32;
            ReportParameters.Add(ServiceHeader);

            ServiceHeader = new ReportParameter();
            ServiceHeader.Name = "@rEmployeeGroupId";
            ServiceHeader.Value = CaseArchive.EmployeeGroup;
            ServiceHeader.Type = DbType.Int32;
            ReportParameters.Add(ServiceHeader);

            // The list is returned in the order the parameters were added, and no parameter names
            // are repeated.
            return ReportParameters;
        }
    }
}
