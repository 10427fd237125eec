/*
 * Turns the report criteria sent from the page into the ordered list of named, typed parameters
 * that the report is run with. GetParameters reads each criterion from a dynamic object, so member
 * lookups and comparisons are bound at run time rather than checked when the code is compiled.
 * Numeric filter ids at or below zero become 0, missing text becomes an empty string, and the two
 * dates are added only when present. Store, organisation and location ids come from the signed-in
 * user's SecuritySession profile rather than from the input. Two further values are taken from
 * builder1 and builder2 after stringbuilder is called.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Text;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public List<ReportParameter> GetParameters(dynamic CaseArchive)
        {
            #region parameters
            //Getting datareport params from client
            var returnParams = new List<ReportParameter>();

            // One variable is reused, but each step assigns a new ReportParameter, so every list
            // entry is a separate object.
            ReportParameter parameter = null;

            parameter = new ReportParameter
            {
                Name = "@rReportId",
                Value = CaseArchive.Report,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rParameterId",
                Value = CaseArchive.Parameter,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            // Taken from the user's session profile rather than the criteria object, so its value
            // does not depend on what the page sent.
            parameter = new ReportParameter
            {
                Name = "@rStoreLocationId",
                Value = SecuritySession.UserProfile.StoreLocationId,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            // A null employee code is sent as an empty string; any other value passes through
            // unchanged.
            parameter = new ReportParameter
            {
                Name = "@rEmployeeCode",
                Value = (CaseArchive.EmployeeCode == null) ? "" : CaseArchive.EmployeeCode,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rReportName",
                Value = CaseArchive.ReportName,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            // @rFilter carries the filter's name from FilterName, while the next parameter carries
            // its numeric id from the Filter member.
            parameter = new ReportParameter
            {
                Name = "@rFilter",
                Value = CaseArchive.FilterName,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            // Ids at or below zero collapse to 0, so -1 becomes 0 and 7 stays 7; the same rule is
            // used for most of the id parameters that follow. A kept value retains its own
            // run-time type, even though Type is set to String.
            parameter = new ReportParameter
            {
                Name = "@rFilterId",
                Value = (CaseArchive.Filter <= 0) ? 0 : CaseArchive.Filter,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            // Examination type and round are passed as they arrive, with no null or range check.
            parameter = new ReportParameter
            {
                Name = "@rExaminationTypeId",
                Value = CaseArchive.ExaminationType,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rRoundId",
                Value = CaseArchive.Round,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rFunctionId",
                Value = (CaseArchive.Function <= 0) ? 0 : CaseArchive.Function,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rDepartmentGroupId",
                Value = (CaseArchive.DepartmentGroup <= 0) ? 0 : CaseArchive.DepartmentGroup,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rDepartmentId",
                Value = (CaseArchive.Department <= 0) ? 0 : CaseArchive.Department,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rGradeId",
                Value = (CaseArchive.Grade <= 0) ? 0 : CaseArchive.Grade,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rDesignationId",
                Value = (CaseArchive.Designation <= 0) ? 0 : CaseArchive.Designation,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rJobTitleId",
                Value = (CaseArchive.JobTitle <= 0) ? 0 : CaseArchive.JobTitle,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rEmployeeTypeId",
                Value = (CaseArchive.EmployeeType <= 0) ? 0 : CaseArchive.EmployeeType,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rCompanyId",
                Value = (CaseArchive.Company <= 0) ? 0 : CaseArchive.Company,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            // @rSectorId is filled from the Business member; no member under the sector name is
            // read.
            parameter = new ReportParameter
            {
                Name = "@rSectorId",
                Value = (CaseArchive.Business <= 0) ? 0 : CaseArchive.Business,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);


            parameter = new ReportParameter
            {
                Name = "@rVerticalId",
                Value = (CaseArchive.Vertical <= 0) ? 0 : CaseArchive.Vertical,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rCompanyGroupId",
                Value = (CaseArchive.CompanyGroup <= 0) ? 0 : CaseArchive.CompanyGroup,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);


            parameter = new ReportParameter
            {
                Name = "@rMedicalAgencyId",
                Value = (CaseArchive.MedicalAgency <= 0) ? 0 : CaseArchive.MedicalAgency,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);


            parameter = new ReportParameter
            {
                Name = "@rTargetGroupId",
                Value = (CaseArchive.TargetGroup <= 0) ? 0 : CaseArchive.TargetGroup,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rContractorId",
                Value = (CaseArchive.Contractor <= 0) ? 0 : CaseArchive.Contractor,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rGenderId",
                Value = (CaseArchive.Gender <= 0) ? 0 : CaseArchive.Gender,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rStatusId",
                Value = (CaseArchive.Status <= 0) ? 0 : CaseArchive.Status,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            // Age bounds stay as given, or become empty strings when null; no check that the lower
            // bound is below the upper one is made here.
            parameter = new ReportParameter
            {
                Name = "@rAgeFrom",
                Value = (CaseArchive.AgeFrom == null) ? "" : CaseArchive.AgeFrom,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rAgeTo",
                Value = (CaseArchive.AgeTo == null) ? "" : CaseArchive.AgeTo,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            // The test compares the dynamic value itself with an empty string, while the date text
            // is read from its Value member. Convert.ToDateTime parses with the current culture
            // and throws FormatException on text it cannot read.
            if (CaseArchive.FromDate != "")
            {
                // The date is rewritten as four-digit year, two-digit month and two-digit day. In
                // a .NET custom format string the slash stands for the culture's date separator,
                // so the output is not slash-separated in every culture. Type is DateTime although
                // the value is a string.
                parameter = new ReportParameter
                {
                    Name = "@rFromDate",
                    Value = Convert.ToDateTime(CaseArchive.FromDate.Value).ToString("yyyy/MM/dd"),
                    Type = System.Data.DbType.DateTime
                };
                returnParams.Add(parameter);
            }

            // Checked the same way as the from date; either date can be present without the other.
            if (CaseArchive.ToDate != "")
            {
                parameter = new ReportParameter
                {
                    Name = "@rToDate",
                    Value = Convert.ToDateTime(CaseArchive.ToDate.Value).ToString("yyyy/MM/dd"),
                    Type = System.Data.DbType.DateTime
                };
                returnParams.Add(parameter);
            }

            // Organisation and location ids also come from the session profile rather than the
            // criteria.
            parameter = new ReportParameter
            {
                Name = "@rOrgId",
                Value = SecuritySession.UserProfile.OrgId,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rLocationId",
                Value = SecuritySession.UserProfile.LocationId,
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            // stringbuilder is called with the criteria before the text of builder1 and builder2
            // is taken for the next two parameters.
            StringBuilder builder = stringbuilder(CaseArchive);
            parameter = new ReportParameter
            {
                Name = "@rBuilder1",
                Value = builder1.ToString(),
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rBuilder2",
                Value = builder2.ToString(),
                Type = System.Data.DbType.String
            };
            returnParams.Add(parameter);

            // These three ids use the test written the other way round, keeping a value above zero
            // and otherwise using 0. This gives the same result as the earlier rule, but they are
            // typed Int32 instead of String.
            parameter = new ReportParameter
            {
                Name = "@rEmployeeTypeGroupId",
                Value = (CaseArchive.EmployeeTypeGroup > 0) ? CaseArchive.EmployeeTypeGroup : 0,
                Type = System.Data.DbType.Int32
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rEmployeeSubTypeId",
                Value = (CaseArchive.EmployeeSubType > 0) ? CaseArchive.EmployeeSubType : 0,
                Type = System.Data.DbType.Int32
            };
            returnParams.Add(parameter);

            parameter = new ReportParameter
            {
                Name = "@rEmployeeGroupId",
                Value = (CaseArchive.EmployeeGroup > 0) ? CaseArchive.EmployeeGroup : 0,
                Type = System.Data.DbType.Int32
            };
            returnParams.Add(parameter);

            #endregion params
            // Values are not converted to strings or numbers here; each keeps the run-time type it
            // had on the criteria object, and the Type field only labels it.
            return returnParams;
        }
    }
}
