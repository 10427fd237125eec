/*
 * Turns the diagnosis report criteria into an ordered list of named report parameters, so the
 * report can be run with the user's filters and session context. Fixed values come first, then the
 * criteria values, then the organisation, location and user from the security session, and then
 * the text held in builder1 and builder2. Numeric filters that are not positive are sent as 0. The
 * two date filters are added only when they are set, so the list holds 31 to 33 entries. Any
 * failure is logged and rethrown, and no list is returned.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Serilog;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.DiagnosisReportCriteria
{
    public partial class IndexModel: MasterPageModel
    {
        /// <summary>
        /// Builds the named parameter list for the diagnosis report from the criteria object.
        /// Because the criteria object is dynamic, member names are resolved only at run time. A
        /// missing or wrongly typed member throws inside the try, and the exception is logged and
        /// passed on to the caller.
        /// </summary>
        private List<ReportParameter> GetParameters(dynamic diaganosis)
        {
            // Entries are added in a fixed order and returned in that order, so any code that
            // reads them by position depends on this sequence.
            List<ReportParameter> methodReturn = new List<ReportParameter>();
            try
            {
                // The one variable is reused for every parameter. Each block gives it a fresh
                // instance before setting its fields, because setting fields on the previous
                // instance would change an entry already in the list.
                ReportParameter objReportParameter = default(ReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rReportId";
                objReportParameter.Value = 1166;
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rParmeterTypeId";
                // The parameter type id comes from a member of the page model, not from the
                // criteria, so it is the same for every request on this model.
                objReportParameter.Value = ParametervalueTypeId;
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rDiagnosisRemark";
                // The remark filter is always sent as the fixed placeholder text, whatever the
                // criteria hold.
                objReportParameter.Value = "-Select-";
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rStoreLocationId";
                // Store location is taken from the signed-in user's profile, not from the
                // criteria, so the user cannot choose it.
                objReportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rEmployeeCode";
                // A null employee code is sent as an empty string. For example, null becomes ""
                // and "E100" passes through unchanged.
                objReportParameter.Value = ((diaganosis.EmployeeCode == null) ? "" : diaganosis.EmployeeCode);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rExaminationTypeId";
                // Examination type and round are passed through as given, without the zero
                // clamping used for the ids below.
                objReportParameter.Value = diaganosis.ExaminationType;
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rRoundId";
                objReportParameter.Value = diaganosis.Round;
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rFunctionId";
                // Only positive ids pass through, and 0 or a negative id is sent as 0. For
                // example, Function = 7 gives 7, and Function = -1 gives 0. The same rule applies
                // to each id filter down to Status.
                objReportParameter.Value = ((diaganosis.Function > 0) ? diaganosis.Function : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rDepartmentGroupId";
                objReportParameter.Value = ((diaganosis.DepartmentGroup > 0) ? diaganosis.DepartmentGroup : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rDepartmentId";
                objReportParameter.Value = ((diaganosis.Department > 0) ? diaganosis.Department : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rGradeId";
                objReportParameter.Value = ((diaganosis.Grade > 0) ? diaganosis.Grade : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rDesignationId";
                objReportParameter.Value = ((diaganosis.Designation > 0) ? diaganosis.Designation : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rJobTitleId";
                objReportParameter.Value = ((diaganosis.JobTitle > 0) ? diaganosis.JobTitle : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rEmployeeTypeId";
                objReportParameter.Value = ((diaganosis.EmployeeType > 0) ? diaganosis.EmployeeType : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rCompanyId";
                objReportParameter.Value = ((diaganosis.Company > 0) ? diaganosis.Company : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rSectorId";
                // The criteria member Business fills the parameter named for sector.
                objReportParameter.Value = ((diaganosis.Business > 0) ? diaganosis.Business : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rVerticalId";
                objReportParameter.Value = ((diaganosis.Vertical > 0) ? diaganosis.Vertical :0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rCompanyGroupId";
                objReportParameter.Value = ((diaganosis.CompanyGroup > 0) ? diaganosis.CompanyGroup : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rMedicalAgencyId";
                objReportParameter.Value = ((diaganosis.MedicalAgency > 0) ? diaganosis.MedicalAgency : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rTargetGroupId";
                objReportParameter.Value = ((diaganosis.TargetGroup > 0) ? diaganosis.TargetGroup : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rContractorId";
                objReportParameter.Value = ((diaganosis.Contractor > 0) ? diaganosis.Contractor : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rGenderId";
                objReportParameter.Value = ((diaganosis.Gender > 0) ? diaganosis.Gender :0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rStatusId";
                objReportParameter.Value = ((diaganosis.Status > 0) ? diaganosis.Status : 0);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rAgeFrom";
                // An empty AgeFrom stays "" and any other value passes through unchanged. A null
                // AgeFrom is not equal to "", so it is sent as null.
                objReportParameter.Value = ((diaganosis.AgeFrom == "") ? "" :diaganosis.AgeFrom);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rAgeTo";
                // AgeTo follows the same rule as AgeFrom, so an empty or null bound passes through
                // exactly as it was given.
                objReportParameter.Value = ((diaganosis.AgeTo == "") ? "" :diaganosis.AgeTo);
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                // When FromDate is empty, no parameter is added at all rather than a default. The
                // report must therefore handle a missing @rFromDate, and every later entry moves
                // up one position.
                if((diaganosis.FromDate != ""))
                {
                    objReportParameter = new ReportParameter();
                    objReportParameter.Name = "@rFromDate";
                    // The date is converted and sent as text with a four-digit year, then month,
                    // then day. In a .NET custom format the "/" is replaced by the current
                    // culture's date separator, so the exact text depends on the server culture.
                    objReportParameter.Value = Convert.ToDateTime(diaganosis.FromDate.Value).ToString("yyyy/MM/dd");
                    objReportParameter.Type = DbType.DateTime;
                    methodReturn.Add(objReportParameter);
                }
                // ToDate is handled the same way as FromDate. It is added only when set, so the
                // list holds 31 entries with neither date and 33 with both.
                if((diaganosis.ToDate != ""))
                {
                    objReportParameter = new ReportParameter();
                    objReportParameter.Name = "@rToDate";
                    objReportParameter.Value = Convert.ToDateTime(diaganosis.ToDate.Value).ToString("yyyy/MM/dd");
                    objReportParameter.Type = DbType.DateTime;
                    methodReturn.Add(objReportParameter);
                }
                // Organisation, location and user come from the session profile. They limit the
                // report to the signed-in user's context, whatever the criteria contain.
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rOrgId";
                objReportParameter.Value = SecuritySession.UserProfile.OrgId;
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rLocationId";
                objReportParameter.Value = SecuritySession.UserProfile.LocationId;
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rUserId";
                objReportParameter.Value = SecuritySession.UserProfile.UserId;
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                // The stringbuilder call runs on the criteria before builder1 and builder2 are
                // read below. If its result is not a StringBuilder, the cast throws, and the catch
                // block logs and rethrows that error.
                var builder = (StringBuilder)stringbuilder(diaganosis);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rBuilder1";
                // The text in builder1 and builder2 is sent as plain strings. Both members must be
                // non-null here, or ToString throws.
                objReportParameter.Value = builder1.ToString();
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rBuilder2";
                objReportParameter.Value = builder2.ToString();
                objReportParameter.Type = DbType.String;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rEmployeeTypeGroupId";
                // These last three filters use the same rule that sends 0 for values that are not
                // positive, but they are marked as Int32 rather than String.
                objReportParameter.Value = ((diaganosis.EmployeeTypeGroup > 0) ? diaganosis.EmployeeTypeGroup : 0);
                objReportParameter.Type = DbType.Int32;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rEmployeeSubTypeId";
                objReportParameter.Value = ((diaganosis.EmployeeSubType > 0) ? diaganosis.EmployeeSubType : 0);
                objReportParameter.Type = DbType.Int32;
                methodReturn.Add(objReportParameter);
                objReportParameter = new ReportParameter();
                objReportParameter.Name = "@rEmployeeGroupId";
                objReportParameter.Value = ((diaganosis.EmployeeGroup >0 ) ? diaganosis.EmployeeGroup : 0);
                objReportParameter.Type = DbType.Int32;
                methodReturn.Add(objReportParameter);
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so the caller never gets a partial list
                // back.
                Log.Error(ex, ex.Message);
                // The bare throw keeps the original stack trace for the caller.
                throw;
            }
            // This line is reached only when every entry was added without error.
            return methodReturn;
        }
    }
}
