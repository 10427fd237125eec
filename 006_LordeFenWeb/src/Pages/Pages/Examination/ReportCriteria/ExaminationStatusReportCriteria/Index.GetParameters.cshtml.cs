/*
 * Builds the named parameter list for an examination status report from a dynamic criteria object
 * and the session's user profile. Each filter becomes its own ReportParameter with a name, a value
 * and a DbType, added in a fixed sequence. Many filters turn an unset choice into 0 (values at or
 * below zero, null, or the text "All"). The organisation, location and store location come from
 * SecuritySession instead of the criteria. Some entries are added only for certain report ids or
 * when a date has text, so the list length varies. Any exception is logged with Serilog and
 * rethrown.
 */
#region Reference

using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using System.Text;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;

#endregion

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {     
        /// <summary>
        /// The criteria argument is dynamic, so every member read and comparison below is bound at
        /// run time. A member the object lacks, or a comparison its value type cannot take, throws
        /// a binder exception here rather than at compile time, and it goes to the same catch as
        /// any other failure.
        /// </summary>
        public List<ReportParameter> GetParameters(dynamic ExaminationStatusReport)
        {
            // One list collects every parameter. An entry is appended only after its name, value
            // and type are all set, so each entry is complete when it is added.
            var reportParameters = new List<ReportParameter>();
            try
            {
                // This single variable is reused throughout, but each block assigns a fresh
                // instance before filling it in. If a block set fields without that new instance,
                // it would change the object already in the list instead of adding a separate
                // parameter.
                ReportParameter reportParameter = null;
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rRoundId";

                // Round has no fallback: 0 and above are passed on, but a negative round leaves
                // Value unassigned on this entry while the entry is still added. For example,
                // Round = 0 sends 0, and Round = -1 sends whatever Value holds by default.
                if (ExaminationStatusReport.Round >= 0)
                      reportParameter.Value = ExaminationStatusReport.Round;

                 // Identifier filters here are labelled DbType.String even when their values are
                 // numeric. Only the date, boolean and last three group parameters use other
                 // types.
                 reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rOrgId";
                // The organisation comes from the session's user profile, not from the criteria
                // object, so the request's form values cannot change it.
                reportParameter.Value = SecuritySession.UserProfile.OrgId;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rExaminationTypeId";

                // The test here is strictly greater than zero, unlike Round above. ExaminationType
                // = 0 therefore leaves Value unassigned rather than sending 0.
                if (ExaminationStatusReport.ExaminationType > 0)
                    reportParameter.Value = ExaminationStatusReport.ExaminationType;

                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rFunctionId";
                // Function is normalised: anything at or below zero becomes 0. For example, -1 or
                // 0 both send 0, while 7 sends 7.
                if (ExaminationStatusReport.Function <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.Function;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rDepartmentGroupId";
                // Unlike Function, this test and the Department one only check for null. A
                // non-null value such as 0 or an empty string is passed through unchanged.
                if (ExaminationStatusReport.DepartmentGroup == null)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.DepartmentGroup;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rDepartmentId";
                if (ExaminationStatusReport.Department == null)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.Department;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rLocationId";
                // The location and the store location below are also read from the session
                // profile, like the organisation.
                reportParameter.Value = SecuritySession.UserProfile.LocationId;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rReportId";
                // The report id is passed as given, with no default. It also decides which branch
                // runs for the medical agency and whether the freeze flag is added.
                reportParameter.Value = ExaminationStatusReport.Report;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rStoreLocationId";
                reportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rEmployeeCode";
                reportParameter.Value = ExaminationStatusReport.EmployeeCode;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rGradeId";
                // Grade, designation, job title, employee type, company, sector, vertical, company
                // group and target group all follow the same rule: a value at or below zero sends
                // 0.
                if (ExaminationStatusReport.Grade <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.Grade;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rDesignationId";
                if (ExaminationStatusReport.Designation <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.Designation;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rJobTitleId";
                if (ExaminationStatusReport.JobTitle <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = JobTitle;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rEmployeeTypeId";
                if (ExaminationStatusReport.EmployeeType <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.EmployeeType;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rCompanyId";
                if (ExaminationStatusReport.Company <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.Company;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rSectorId";
                if (ExaminationStatusReport.Business <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.Business;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rVerticalId";
                if (ExaminationStatusReport.Vertical <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.Vertical;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rCompanyGroupId";
                if (ExaminationStatusReport.CompanyGroup <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.CompanyGroup;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rTargetGroupId";
                if (ExaminationStatusReport.TargetGroup <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = TargetGroup;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                //If Its External Medical Report Then 
                if (ExaminationStatusReport.Report == 10047)
                {
                    // The agency filter is read from the criteria only when the report id equals
                    // 10047. There it follows the at-or-below-zero-sends-0 rule.
                    reportParameter = new ReportParameter();
                    reportParameter.Name = "@rMedicalAgencyId";
                    if (ExaminationStatusReport.MedicalAgency <= 0)
                        reportParameter.Value = 0;
                    else
                        reportParameter.Value = ExaminationStatusReport.MedicalAgency;
                    reportParameter.Type = System.Data.DbType.String;
                    reportParameters.Add(reportParameter);
                }
                else
                {
                    // For every other report the agency parameter is still added with 0, so
                    // @rMedicalAgencyId is present in the list whatever the report.
                    reportParameter = new ReportParameter();
                    reportParameter.Name = "@rMedicalAgencyId";                  
                    reportParameter.Value = 0;
                    reportParameter.Type = System.Data.DbType.String;
                    reportParameters.Add(reportParameter);
                }

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rContractorId";
                // Contractor uses a text sentinel instead of a numeric test. When the value equals
                // "All" the parameter sends 0; any other value, such as a contractor id, is passed
                // through as it is.
                if (ExaminationStatusReport.Contractor == "All")
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.Contractor;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rGenderId";
                if (ExaminationStatusReport.Gender <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.Gender;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rStatusId";
                if (ExaminationStatusReport.Status <= 0)
                    reportParameter.Value = 0;
                else
                    reportParameter.Value = ExaminationStatusReport.Status;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rAgeFrom";
                // AgeFrom and AgeTo are passed unchanged. Nothing here checks that they are set or
                // that AgeFrom does not exceed AgeTo.
                reportParameter.Value = ExaminationStatusReport.AgeFrom;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rAgeTo";
                reportParameter.Value = ExaminationStatusReport.AgeTo;
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                // The date filter is left out entirely when the value's text form is empty. A null
                // FromDate throws when ToString is bound, which is logged in the catch and passed
                // on to the caller.
                if (ExaminationStatusReport.FromDate.ToString() != "")
                {
                    reportParameter = new ReportParameter();
                    reportParameter.Name = "@rFromDate";
                    reportParameter.Value = ExaminationStatusReport.FromDate;
                    // The dates keep their own value and are labelled DbType.DateTime, unlike the
                    // string-typed filters above.
                    reportParameter.Type = System.Data.DbType.DateTime;
                    reportParameters.Add(reportParameter);
                }

                // ToDate is checked separately from FromDate, so either one can be present in the
                // list without the other.
                if (ExaminationStatusReport.ToDate.ToString() != "")
                {
                    reportParameter = new ReportParameter();
                    reportParameter.Name = "@rToDate";
                    reportParameter.Value = ExaminationStatusReport.ToDate;
                    reportParameter.Type = System.Data.DbType.DateTime;
                    reportParameters.Add(reportParameter);
                }

                // The freeze flag is added only for report ids 10048 and 10049. Unlike the agency
                // parameter, every other report leaves @rIsFreezeEmployeeList out of the list
                // entirely.
                if (ExaminationStatusReport.Report == 10048 ||
                    ExaminationStatusReport.Report == 10049)
                {
                    reportParameter = new ReportParameter();
                    reportParameter.Name = "@rIsFreezeEmployeeList";
                    // Boolean.Parse accepts only "true" or "false", ignoring case and surrounding
                    // spaces. Any other configured text throws FormatException, and a null value
                    // throws ArgumentNullException. Either way the exception is logged and passed
                    // on to the caller.
                    reportParameter.Value = Boolean.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsFreezeEmployeeList"));
                    reportParameter.Type = System.Data.DbType.Boolean;
                    reportParameters.Add(reportParameter);
                }

                StringBuilder sb = stringbuilder(ExaminationStatusReport);

                // Both builder parameters are read as text from builder1 and builder2 at this
                // point, after the stringbuilder call above has run with the criteria.
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rBuilder1";
                reportParameter.Value = builder1.ToString();
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rBuilder2";
                reportParameter.Value = builder2.ToString();
                reportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rEmployeeTypeGroupId";
                if (ExaminationStatusReport.EmployeeTypeGroup > 0)
                    reportParameter.Value = EmployeeTypeGroup;
                else
                    reportParameter.Value = 0;
                // These last three group filters are labelled DbType.Int32, unlike the earlier
                // identifiers. They send 0 unless the criteria value is greater than zero.
                reportParameter.Type = System.Data.DbType.Int32;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rEmployeeSubTypeId";
                if (ExaminationStatusReport.EmployeeSubType > 0)
                    reportParameter.Value = EmployeeSubType;
                else
                    reportParameter.Value = 0;
                reportParameter.Type = System.Data.DbType.Int32;
                reportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rEmployeeGroupId";
                if (ExaminationStatusReport.EmployeeGroup > 0)
                    reportParameter.Value = EmployeeGroup;
                else
                    reportParameter.Value = 0;
                reportParameter.Type = System.Data.DbType.Int32;
                reportParameters.Add(reportParameter);
                // Returning here keeps the success path separate from the catch path, which logs
                // the exception and rethrows it.
                return reportParameters;
            }
            catch (Exception ex)
            {
                // Any failure is logged and rethrown, so the caller never receives a partial
                // parameter list.
                Log.Error(ex, ex.Message);
                // A bare throw passes on the same exception object with its original stack trace,
                // which throw ex would reset.
                throw;
            }
            return reportParameters;
        }
    }
}
