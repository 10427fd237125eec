/*
 * Turns the values of an archived case report criteria form, passed in as a dynamic object, into
 * an ordered list of named report parameters. GetParameters always adds the report id first, then
 * the filters shared by all reports, then values from the signed-in user's profile in
 * SecuritySession. It adds extra parameters only for certain report ids. Ids at or below zero are
 * sent as 0 and null text fields as empty strings, so each general filter has a value even when
 * left blank. Empty dates are left out entirely, so the number of parameters varies.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Portal;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http.Features;
using System.Collections.Generic;
using System.Data;
using System.Text;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ArchivedCaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Builds the report parameters in the order they are added. CaseArchive is dynamic, so
        /// member names and types are only resolved at run time. A missing member or a failed
        /// conversion lands in the catch, where it is logged and rethrown to the caller.
        /// </summary>
        public List<ReportParameter> GetParameters(dynamic CaseArchive)
        {
            var rParam = new List<ReportParameter>();
            try
            {
                ReportParameter rItem;
                // The report id goes first and is later compared with numeric ids, so Report must
                // hold a number for those branches to match.
                rItem = new ReportParameter() { Name = "@rReportId", Value = CaseArchive.Report, Type = DbType.String };
                rParam.Add(rItem);

                #region ArchivedCaseDetails
                // Only reports 20495 and 20501 receive the filter, detail flag and drug cost
                // parameters; all other reports never see them.
                if (CaseArchive.Report == 20495 || CaseArchive.Report == 20501)
                {
                    // Only report 20501 honours the detail checkbox: 20501 with DetailCheckBox
                    // "true" gives 1, while 20495 gives 0 whatever the checkbox holds.
                    int flag = CaseArchive.Report == 20501 ? (CaseArchive.DetailCheckBox == "true" ? 1 : 0) : 0;
                    // This is an exact string match, so only the text "true" gives 1; "True", "on"
                    // or null all give 0.
                    int isDrugCost = CaseArchive.DrugCheckBox == "true" ? 1 : 0;

                    // A filter of -1 or 0 becomes 0 and 12 stays 12; the value stays numeric even
                    // though the declared type is String.
                    rItem = new ReportParameter() { Name = "@rFilterId", Value = CaseArchive.Filter <= 0 ? 0 : CaseArchive.Filter, Type = DbType.String };
                    rParam.Add(rItem);

                    rItem = new ReportParameter() { Name = "@rFlag", Value = flag, Type = DbType.Int32 };
                    rParam.Add(rItem);

                    rItem = new ReportParameter() { Name = "@rIsDrugCost", Value = isDrugCost };
                    rParam.Add(rItem);
                }
                #endregion

                // The store location comes from the user's session profile, not from the submitted
                // criteria.
                rItem = new ReportParameter() { Name = "@rStoreLocationId", Value = SecuritySession.UserProfile.StoreLocationId, Type = DbType.String };
                rParam.Add(rItem);

                // A missing employee code is sent as an empty string rather than null.
                rItem = new ReportParameter() { Name = "@rEmployeeCode", Value = CaseArchive.EmployeeCode == null ? "" : CaseArchive.EmployeeCode, Type = DbType.String };
                rParam.Add(rItem);

                // This rule repeats down to @rStatusId: any id at or below zero becomes 0. The
                // status parameter reads FurtherAction.
                rItem = new ReportParameter() { Name = "@rParticipantTypeId", Value = CaseArchive.ParticipantType <= 0 ? 0 : CaseArchive.ParticipantType, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rCaseCauseId", Value = CaseArchive.VisitPurpose <= 0 ? 0 : CaseArchive.VisitPurpose, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rFunctionId", Value = CaseArchive.Function <= 0 ? 0 : CaseArchive.Function, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rDepartmentGroupId", Value = CaseArchive.DepartmentGroup <= 0 ? 0 : CaseArchive.DepartmentGroup, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rDepartmentId", Value = CaseArchive.Department <= 0 ? 0 : CaseArchive.Department, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rGradeId", Value = CaseArchive.Grade <= 0 ? 0 : CaseArchive.Grade, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rDesignationId", Value = CaseArchive.Designation <= 0 ? 0 : CaseArchive.Designation, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rJobTitleId", Value = CaseArchive.JobTitle <= 0 ? 0 : CaseArchive.JobTitle, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rEmployeeTypeId", Value = CaseArchive.EmployeeType <= 0 ? 0 : CaseArchive.EmployeeType, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rCompanyId", Value = CaseArchive.Company <= 0 ? 0 : CaseArchive.Company, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rContractorId", Value = CaseArchive.Contractor <= 0 ? 0 : CaseArchive.Contractor, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rGenderId", Value = CaseArchive.Gender <= 0 ? 0 : CaseArchive.Gender, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rStatusId", Value = CaseArchive.FurtherAction <= 0 ? 0 : CaseArchive.FurtherAction, Type = DbType.String };
                rParam.Add(rItem);

                // Age bounds are passed through as given, with null turned into an empty string;
                // no range check is made here.
                rItem = new ReportParameter() { Name = "@rAgeFrom", Value = CaseArchive.AgeFrom == null ? "" : CaseArchive.AgeFrom, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rAgeTo", Value = CaseArchive.AgeTo == null ? "" : CaseArchive.AgeTo, Type = DbType.String };
                rParam.Add(rItem);

                // The from date is added only when it is not the empty string, so a blank date
                // drops the parameter instead of sending an empty value.
                if (CaseArchive.FromDate != "")
                {
                    // ConvertToDateFormat parses the input and the result is sent as text with a
                    // four-digit year, then two-digit month and day, joined by dashes.
                    rItem = new ReportParameter()
                    {
                        Name = "@rFromDate",
                        Value = LordeFen.Core.Common.Common.ConvertToDateFormat(CaseArchive.FromDate.Value).ToString("yyyy-MM-dd"),
                        Type = DbType.DateTime
                    };
                    rParam.Add(rItem);
                }

                // The to date follows the same rule: it is left out when blank and otherwise
                // formatted the same way as the from date.
                if (CaseArchive.ToDate != "")
                {
                    rItem = new ReportParameter()
                    {
                        Name = "@rToDate",
                        Value = LordeFen.Core.Common.Common.ConvertToDateFormat(CaseArchive.ToDate.Value).ToString("yyyy-MM-dd"),
                        Type = DbType.DateTime
                    };
                    rParam.Add(rItem);
                }

                // The organisation and location also come from the session profile, after the form
                // filters.
                rItem = new ReportParameter() { Name = "@rOrgId", Value = SecuritySession.UserProfile.OrgId, Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rLocationId", Value = SecuritySession.UserProfile.LocationId, Type = DbType.String };
                rParam.Add(rItem);

                // stringbuilder(CaseArchive) runs before builder1 and builder2 are read below, so
                // their text at that moment is what the report receives.
                StringBuilder builder = stringbuilder(CaseArchive);

                rItem = new ReportParameter() { Name = "@rBuilder1", Value = builder1.ToString(), Type = DbType.String };
                rParam.Add(rItem);

                rItem = new ReportParameter() { Name = "@rBuilder2", Value = builder2.ToString(), Type = DbType.String };
                rParam.Add(rItem);

                #region Archived Diagnostic Report
                // Report 20496 gets item code and name; the ?. and IsNullOrEmpty checks turn a
                // null or blank value into an empty string.
                if (CaseArchive.Report == 20496)
                {
                    rItem = new ReportParameter()
                    {
                        Name = "@rItemCode",
                        Value = !string.IsNullOrEmpty(CaseArchive.ItemCode?.ToString()) ? CaseArchive.ItemCode : "",
                        Type = DbType.String
                    };
                    rParam.Add(rItem);

                    rItem = new ReportParameter()
                    {
                        Name = "@rItemName",
                        Value = !string.IsNullOrEmpty(CaseArchive.ItemName?.ToString()) ? CaseArchive.ItemName : "",
                        Type = DbType.String
                    };
                    rParam.Add(rItem);
                }
                #endregion

                // These four ids are sent as Int32 and use the same outcome as the earlier rule:
                // values above zero are kept and anything else becomes 0.
                rItem = new ReportParameter()
                {
                    Name = "@rEmployeeTypeGroupId",
                    Value = CaseArchive.EmployeeTypeGroup > 0 ? CaseArchive.EmployeeTypeGroup : 0,
                    Type = DbType.Int32
                };
                rParam.Add(rItem);

                rItem = new ReportParameter()
                {
                    Name = "@rEmployeeSubTypeId",
                    Value = CaseArchive.EmployeeSubType > 0 ? CaseArchive.EmployeeSubType : 0,
                    Type = DbType.Int32
                };
                rParam.Add(rItem);

                rItem = new ReportParameter()
                {
                    Name = "@rEmployeeGroupId",
                    Value = CaseArchive.EmployeeGroup > 0 ? CaseArchive.EmployeeGroup : 0,
                    Type = DbType.Int32
                };
                rParam.Add(rItem);

                rItem = new ReportParameter()
                {
                    Name = "@rOtherTypeId",
                    Value = CaseArchive.OtherType > 0 ? CaseArchive.OtherType : 0,
                    Type = DbType.Int32
                };
                rParam.Add(rItem);

                // Tag ids are added last and only for report 20496. TagBox is read without ?., so
                // it must be non-null for that report; otherwise the call fails and ends in the
                // catch.
                if (CaseArchive.Report == 20496)
                {
                    rItem = new ReportParameter()
                    {
                        Name = "@rTagIds",
                        Value = !string.IsNullOrEmpty(CaseArchive.TagBox.ToString()) ? CaseArchive.TagBox.ToString() : ""
                    };
                    rParam.Add(rItem);
                }

                // The list is returned with its parameters in insertion order, which follows the
                // sequence above.
                return rParam;
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so a caller never receives a partial list.
                Log.Error(ex, ex.Message);
                throw;
            }
            return rParam;
        }
    }
}
