/*
 * Turns the report criteria into a list of named database parameters and serves POST handlers that
 * take a JSON body and return select-list items as JSON for the criteria drop-downs. GetParameters
 * clamps and defaults each filter, adds organisation and location values from the signed-in user's
 * session, then calls stringbuilder. That call fills the shared builder1 and builder2 with an HTML
 * summary of the chosen filters, which GetParameters reads straight after as two more parameters.
 * The RoundGroupWithLocationEnable flag switches behaviour in both GetParameters and the
 * round-group handler. Each handler logs exceptions caught in its try block and returns whatever
 * list it had built, often an empty one.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using SkiaSharp;
using Serilog;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Builds the ordered parameter list for the report query from the page's filter values.
        /// Most id filters are clamped so that any value at or below zero is sent as 0, and null
        /// text filters are sent as an empty string. The two dates are the only optional parameters
        /// and are added only when they are supplied. The summary parameters are built by
        /// stringbuilder from the page's own members of the same names, not from these arguments,
        /// so a caller that passes different values gets a summary that does not match the query.
        /// </summary>
        List<ReportParameter> GetParameters(int Report, string ViewMode, int ExaminationType, int RoundGroup, int SubLocation, int Round, int Business, int Vertical, int CompanyGroup,
            int Company, int EmployeeGroup, int Contractor, int EmployeeTypeGroup, int EmployeeType, int EmployeeSubType, int Function, int DepartmentGroup,
            int Department, int Grade, int Designation, int JobTitle, string EmployeeCode, string AgeFrom, string AgeTo, int Gender, int Status, int MedicalAgency, string FromDate, string ToDate, int TargetGroup)
        {
            List<ReportParameter> Objs = new List<ReportParameter>();
            ReportParameter Obj = null;

            // The report id is always the first entry and is sent even when it is zero or
            // negative.
            Obj = new ReportParameter();
            Obj.Name = "@rReportId";
            Obj.Value = Report; Obj.Type = System.Data.DbType.String;
            Objs.Add(Obj);

            // The result parameter is added only for the two report ids listed here and takes its
            // value from the page's Result member, which is not one of this method's arguments.
            if (Report > 0)
            {
                if (Report == 10036 || Report == 10035)
                {
                    Obj = new ReportParameter();
                    Obj.Name = "@rResultId";
                    Obj.Value = Result; Obj.Type = System.Data.DbType.String;
                    Objs.Add(Obj);
                }
            }

            // The sub-location is passed as given, with no clamping. The same value is used again
            // below to look up the location when round groups are tied to locations.
            Obj = new ReportParameter(); Obj.Name = "@rStoreLocationId";
            Obj.Value = SubLocation; Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rEmployeeCode";
            // A null employee code is sent as an empty string rather than as a null value.
            if (EmployeeCode == null)
            {
                Obj.Value = "";
            }
            else { Obj.Value = EmployeeCode; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rExaminationTypeId";
            Obj.Value = ExaminationType; Obj.Type = System.Data.DbType.String;
            Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rRoundGroupId";
            Obj.Value = RoundGroup; Obj.Type = System.Data.DbType.String;
            Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rRoundId";
            Obj.Value = Round; Obj.Type = System.Data.DbType.String;
            Objs.Add(Obj);

            // Each id filter from here on is sent as 0 when it is zero or negative. For example,
            // Function = -1 is sent as 0 and Function = 12 is sent as 12. These ids are typed as
            // String even though their values are ints.
            Obj = new ReportParameter();
            Obj.Name = "@rFunctionId";
            if (Function <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = Function; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rDepartmentGroupId";
            if (DepartmentGroup <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = DepartmentGroup; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rDepartmentId";
            if (Department <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = Department; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rGradeId";
            if (Grade <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = Grade; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rDesignationId";
            if (Designation <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = Designation; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rJobTitleId";
            if (JobTitle <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = JobTitle; }

            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);
            Obj = new ReportParameter();
            Obj.Name = "@rEmployeeTypeId";
            if (EmployeeType <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = EmployeeType; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rCompanyId"; if (Company <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = Company; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rSectorId";
            if (Business <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = Business; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rVerticalId";
            if (Vertical <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = Vertical; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rCompanyGroupId"; if (CompanyGroup <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = CompanyGroup; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rMedicalAgencyId";
            if (MedicalAgency <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = MedicalAgency; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rTargetGroupId";
            if (TargetGroup <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = TargetGroup; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rContractorId";
            if (Contractor <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = Contractor; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rGenderId";
            if (Gender <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = Gender; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rStatusId";
            if (Status <= 0)
            {
                Obj.Value = 0;
            }
            else { Obj.Value = Status; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            // The age bounds are passed through as text without parsing. Only null is replaced, by
            // an empty string.
            Obj.Name = "@rAgeFrom"; if (AgeFrom == null)
            {
                Obj.Value = "";
            }
            else { Obj.Value = AgeFrom; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rAgeTo";
            if (AgeTo == null)
            {
                Obj.Value = "";
            }
            else { Obj.Value = AgeTo; }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            // The date parameters are omitted entirely when null, unlike the other filters, which
            // always appear with a default.
            if (FromDate != null)
            {
                Obj = new ReportParameter();
                Obj.Name = "@rFromDate";
                // The date text is parsed with Convert.ToDateTime under the current culture and
                // re-emitted as "yyyy/MM/dd". For example, "2024-03-05" becomes "2024/03/05". Text
                // that cannot be parsed throws a FormatException out of this method. The value
                // stays a string even though the type is DbType.DateTime.
                Obj.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                Obj.Type = System.Data.DbType.DateTime;
                Objs.Add(Obj);
            }
            if (ToDate != null)
            {
                Obj = new ReportParameter();
                Obj.Name = "@rToDate";
                Obj.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                Obj.Type = System.Data.DbType.DateTime;
                Objs.Add(Obj);
            }

            Obj = new ReportParameter();
            Obj.Name = "@rOrgId";
            // The organisation id comes from the session profile, not from the request, so every
            // query is limited to the signed-in user's organisation.
            Obj.Value = SecuritySession.UserProfile.OrgId; Obj.Type = System.Data.DbType.String;
            Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rLocationId";
            // With round groups tied to locations, the location is resolved from the chosen
            // sub-location. Otherwise it is the user's own session location.
            if (RoundGroupWithLocationEnable)
            {
                // The asynchronous lookup is awaited synchronously here, so this request thread
                // blocks until GetLocationId completes.
                Obj.Value = GetLocationId(SubLocation.ToString()).GetAwaiter().GetResult();
            }
            else
            {
                Obj.Value = SecuritySession.UserProfile.LocationId;
            }
            Obj.Type = System.Data.DbType.String; Objs.Add(Obj);
            // stringbuilder is called for its effect of appending the filter summary to builder1
            // and builder2, so it has to run before the two parameters below read them. It only
            // appends and never clears, so calling it twice on one instance repeats the lines.
            StringBuilder Build = stringbuilder();
            Obj = new ReportParameter();
            // Each builder becomes one string parameter of HTML fragments, one per column of the
            // summary.
            Obj.Name = "@rBuilder1"; Obj.Value = builder1.ToString(); Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rBuilder2"; Obj.Value = builder2.ToString(); Obj.Type = System.Data.DbType.String; Objs.Add(Obj);

            // These last three group and sub-type filters use the same zero default but are typed
            // Int32, unlike the String-typed ids above.
            Obj = new ReportParameter();
            Obj.Name = "@rEmployeeTypeGroupId";
            if (EmployeeTypeGroup > 0)
            {
                Obj.Value = EmployeeTypeGroup;
            }
            else { Obj.Value = 0; }
            Obj.Type = System.Data.DbType.Int32; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rEmployeeSubTypeId";
            if (EmployeeSubType > 0)
            {
                Obj.Value = EmployeeSubType;
            }
            else { Obj.Value = 0; }
            Obj.Type = System.Data.DbType.Int32; Objs.Add(Obj);

            Obj = new ReportParameter();
            Obj.Name = "@rEmployeeGroupId";
            if (EmployeeGroup > 0)
            {
                Obj.Value = EmployeeGroup;
            }
            else { Obj.Value = 0; }
            Obj.Type = System.Data.DbType.Int32; Objs.Add(Obj);

            // The returned list holds one entry per parameter name, with the result and date
            // entries present only under the conditions above.
            return Objs;
        }

        /// <summary>
        /// Appends a bold "label : value&lt;br&gt;" line for every set filter, alternating between
        /// builder1 and builder2 so the summary splits into two balanced columns. Int filters count
        /// as set when greater than zero and are printed as raw ids. Text filters count as set when
        /// not null, so an empty string still adds a line with a blank value. Only builder1 is
        /// returned, and builder2 is filled purely as a side effect.
        /// </summary>
        StringBuilder stringbuilder()
        {
           
            // counter numbers the filters that are set, in the fixed order of the checks below,
            // and its parity picks the column.
            int counter = 0;
            if (ExaminationType > 0)
            {
                counter = counter + 1;
                // For an odd count the line goes to builder1 and for an even count to builder2.
                // For example, with ExaminationType = 3, Function = 5 and Grade = 2 set and the
                // others unset, the counts are 1, 2 and 3. The lines go to builder1, builder2 and
                // builder1 in that order.
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Examination Type : </b>" + ExaminationType.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Examination Type : </b>" + ExaminationType.ToString() + "<br>");
                }
            }
            if (Round > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Round : </b>" + Round.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Round : </b>" + Round.ToString() + "<br>");
                }
            }
            // Filter is included in the summary even though it has no matching query parameter in
            // GetParameters.
            if (Filter > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>filter : </b>" + Filter.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>filter : </b>" + Filter.ToString() + "<br>");
                }
            }
            if (Function > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Function : </b>" + Function.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Function : </b>" + Function.ToString() + "<br>");
                }
            }
            if (DepartmentGroup > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Department Group : </b>" + DepartmentGroup.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Department Group : </b>" + DepartmentGroup.ToString() + "<br>");
                }
            }
            if (Department > 0)
            {

                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Department : </b>" + Department.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Department : </b>" + Department.ToString() + "<br>");
                }
            }
            if (Grade > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Grade : </b>" + Grade.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Grade : </b>" + Grade.ToString() + "<br>");
                }
            }
            if (Designation > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Designation : </b>" + Designation.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Designation : </b>" + Designation.ToString() + "<br>");
                }
            }
            if (JobTitle > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Job Title : </b>" + JobTitle.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Job Title : </b>" + JobTitle.ToString() + "<br>");
                }
            }
            if (EmployeeType > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Employee Type : </b>" + EmployeeType.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Employee Type : </b>" + EmployeeType.ToString() + "<br>");
                }
            }
            if (Company > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Company : </b>" + Company.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Company : </b>" + Company.ToString() + "<br>");
                }
            }
            if (Contractor > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Contractor : </b>" + Contractor.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Contractor : </b>" + Contractor.ToString() + "<br>");
                }
            }
            if (Gender > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Gender : </b>" + Gender.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Gender : </b>" + Gender.ToString() + "<br>");
                }
            }
            if (Status > 0)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Status : </b>" + Status.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Status : </b>" + Status.ToString() + "<br>");
                }
            }

            // The free-text filters are HTML-encoded before they are appended, so user-typed
            // characters such as "<" show as text instead of becoming markup in the summary.
            if (EmployeeCode != null)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Employee Code : </b>" + HttpUtility.HtmlEncode(EmployeeCode) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Employee Code : </b>" + HttpUtility.HtmlEncode(EmployeeCode) + "<br>");
                }
            }
            if (AgeFrom != null)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Age From : </b>" + HttpUtility.HtmlEncode(AgeFrom) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Age From : </b>" + HttpUtility.HtmlEncode(AgeFrom) + "<br>");
                }
            }
            if (AgeTo != null)
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>Age To : </b>" + HttpUtility.HtmlEncode(AgeTo) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Age To : </b>" + HttpUtility.HtmlEncode(AgeTo) + "<br>");
                }
            }
            // A date is included when its text form is not empty. Its text is encoded and shown as
            // it was entered, without the "yyyy/MM/dd" reformatting applied to the query
            // parameter.
            if (!string.IsNullOrEmpty(FromDate.ToString()))
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>From Date : </b>" + HttpUtility.HtmlEncode(FromDate.ToString()) + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date : </b>" + HttpUtility.HtmlEncode(FromDate.ToString()) + "<br>");
                }
            }
            if (!string.IsNullOrEmpty(ToDate.ToString()))
            {
                counter = counter + 1;
                if (counter % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + HttpUtility.HtmlEncode(ToDate.ToString()) + "<br>");
                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + HttpUtility.HtmlEncode(ToDate.ToString()) + "<br>");
                }
            }
            // The caller reads builder1 and builder2 directly, so the return value carries nothing
            // beyond builder1.
            return builder1;
        }

        #region DropsDowns

        /// <summary>
        /// Refills the list shown after the examination type changes. The list source depends on
        /// the session's application code: a test-category list for "VAC" and a round-group list
        /// otherwise.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] Object Obj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            // The body is parsed outside the try block, so malformed JSON escapes this handler
            // instead of being logged and answered with an empty list.
            dynamic obj = JObject.Parse(Obj.ToString());

            try
            {
                var Report = "";
                int Emp = 0;
                // "report" and "employeeType" are optional keys. When they are absent the defaults
                // "" and 0 are used.
                if (obj.Property("report") != null) { Report = obj.report; };
                if (obj.Property("employeeType") != null) { Emp = Convert.ToInt32(obj.employeeType); }
                String ApplicationCodeLOB = SecuritySession.UserProfile.ApplicationCodeLob;
                // In this branch the ExaminationType value is treated as a number. Negative values
                // are not ids but signals that produce a single placeholder item.
                if (ApplicationCodeLOB.Equals("VAC"))
                {
                    int checkgender = Convert.ToInt32(obj.ExaminationType);
                    if (checkgender < 0)
                    {
                        // -1 gives "Please select Gender", -2 gives "Women", and any other
                        // negative value gives "Men". In every case the placeholder's value is
                        // "0".
                        String msg = checkgender == -1 ? "Please select Gender" : checkgender == -2 ? "Women" : "Men";
                        result.Clear();
                        result.Add(new SelectListItem
                        {
                            Value = "0",
                            Text = msg
                        });
                    }
                    else
                    {
                        // Zero and positive values are passed to BindTestCategory as the category
                        // key.
                        result = await BindTestCategory(checkgender);
                    }
                }
                else
                {
                    // The examination type is passed as text together with the report key and the
                    // employee type read above.
                    result = await BindRoundGroup(Convert.ToString(obj.ExaminationType), Report, Emp);
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the list is returned as it stood, which
                // is empty unless a bind had already completed.
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(result);
        }


        /// <summary>
        /// Refills the round list after the round group changes. Here the body is parsed inside the
        /// try block, so bad JSON is logged and answered with an empty list.
        /// </summary>
        public async Task<JsonResult> OnPostChangeRoundGroupDropDown([FromBody] Object requestData)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            try
            {
                dynamic obj = JObject.Parse(requestData.ToString());
                string examinationTypeId = obj.examinationTypeId;
                string roundGroupId = obj.setupGroupId;
                string locationId = obj.storeLocationId;
                // With round groups tied to locations, rounds are bound from the examination type,
                // location and round group. Note that BindRound takes the location before the
                // round group.
                if (RoundGroupWithLocationEnable)
                {
                    result = await BindRound(examinationTypeId, locationId, roundGroupId);
                }
                else
                {
                    // Without location-tied round groups, the round-group id is not used. The list
                    // comes from setup master rows filtered by organisation, store location and
                    // examination type.
                    var SetupMasterReq = new Core.Application.MasterBE.SetupMaster
                    {
                        OrgId = SecuritySession.UserProfile.OrgId,
                        StoreLocationId = Convert.ToInt32(locationId),
                        MainTypeId = Convert.ToInt32(examinationTypeId),
                    };
                    // A non-numeric location or examination type makes Convert.ToInt32 above throw
                    // a FormatException. That exception is caught below and an empty list is
                    // returned.
                    result = await GetSetupMasterList(SetupMasterReq);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(result);
        }

        /// <summary>
        /// Refills the list that depends on the chosen business value, passed on as text.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] Object Obj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            dynamic obj = JObject.Parse(Obj.ToString());
            try
            {
                result = await BindBusinessOnChange(Convert.ToString(obj.Business));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(result);
        }

        /// <summary>
        /// Refills the list that depends on the chosen vertical, also passing the business value so
        /// the lookup can use both levels.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] Object Obj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            dynamic obj = JObject.Parse(Obj.ToString());
            try
            {
                result = await BindVureticalOnChange(Convert.ToString(obj.Vertical), Convert.ToString(obj.Business));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(result);
        }

        /// <summary>
        /// Refills the list under the chosen company group, passing the vertical and business
        /// values above it in the cascade as well.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] Object Obj)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            dynamic obj = JObject.Parse(Obj.ToString());
            try
            {
                result = await BindCompanyGroupOnChange(Convert.ToString(obj.CompanyGroup), Convert.ToString(obj.Vertical), Convert.ToString(obj.Business));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(result);

        }


        /// <summary>
        /// Refills the department list for the chosen department group. The group is converted to
        /// an int first, so a non-numeric value is logged and an empty list is returned.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] Object Obj)
        {

            List<SelectListItem> result = new List<SelectListItem>();
            dynamic obj = JObject.Parse(Obj.ToString());
            try
            {
                result = await BindDepartmentOnchange(Convert.ToInt32(obj.DepartmentGroup));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(result);
        }



        #endregion
    }
}
