/*
 * Builds the named parameter list for a report query and answers the page's JSON posts that fire
 * when a criteria drop-down changes. Each post handler reads the selected ids from the request
 * body, stores a complete ReportFilter in SecuritySession, asks ReportBL.GetReportFilterData for
 * refreshed filter data using GetParameters, and returns that data together with the criteria as
 * JSON. GetParameters turns the criteria into ReportParameter entries, adds ids taken from the
 * signed-in user's profile, and calls stringbuilder. stringbuilder writes an HTML summary of the
 * criteria that are set, split across the page's builder1 and builder2 fields. GetParameters reads
 * those two fields only after stringbuilder has appended to them, so that call has to stay ahead
 * of the two @rBuilder entries.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Text;
using Microsoft.AspNetCore.Http.Features;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Data;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.VisionReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {       
        #region Helper Method

        /// <summary>
        /// Returns the list that ReportBL.GetReportFilterData receives. Ids of zero or below are
        /// sent as 0, and null strings are sent as empty strings. The date range is added only for
        /// non-null dates, so the list length varies: it gains one entry when Report is 10044 and
        /// loses one for each null date. As a side effect, the HTML summary of the criteria is
        /// appended to builder1 and builder2 through stringbuilder before those fields are copied
        /// into the last string parameters.
        /// </summary>
        private List<ReportParameter> GetParameters(int Report, String ViewMode, int ExaminationType, Int32 Round, Int32 Filter, Int32 Business, Int32 Vertical, Int32 CompanyGroup, Int32 Company, Int32 EmployeeGroup, Int32 Contractor, Int32 EmployeeTypeGroup, Int32 EmployeeType, Int32 EmployeeSubType, Int32 Function, Int32 DepartmentGroup, Int32 Department, Int32 Grade, Int32 Designation, Int32 JobTitle, String EmployeeCode, String AgeFrom, String AgeTo, Int32 Gender, Int32 Status, Int32 MedicalAgency, String FromDate, String ToDate, int TargetGroup)
        {
            List<ReportParameter> Parameters = new List<ReportParameter>();
            // Parameter is reassigned to a fresh ReportParameter before every Add, so no two
            // entries in the list share an instance, and changing one later does not change
            // another.
            ReportParameter Parameter = null;

            Parameter = new ReportParameter();
            // The report id is added first and unconditionally. Every name in this list uses the
            // @r prefix.
            Parameter.Name = "@rReportId";
            Parameter.Value = Report;
            // DbType.String is paired with an Int32 value here, and the same pairing recurs for
            // most of the ids below. Only the three entries near the end use DbType.Int32.
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            // @rFilter is included only when Report equals 10044. For any other report the Filter
            // value is left out of this list, although stringbuilder still prints it in the
            // summary whenever it is positive.
            if (Report > 0 && Report == 10044)
            {
                Parameter = new ReportParameter();
                Parameter.Name = "@rFilter";
                Parameter.Value = Filter;
                Parameter.Type = DbType.String;
                Parameters.Add(Parameter);
            }

            Parameter = new ReportParameter();
            Parameter.Name = "@rStoreLocationId";
            // The value comes from SecuritySession.UserProfile rather than from the method's
            // arguments, so every handler sends the signed-in user's store location whatever the
            // request body holds.
            Parameter.Value = SecuritySession.UserProfile.StoreLocationId;
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);
            
            Parameter = new ReportParameter();
            Parameter.Name = "@rEmployeeCode";
            // A null employee code is sent as an empty string. An unset text box therefore still
            // yields an @rEmployeeCode entry, only with "" as its value.
            if (EmployeeCode == null)
            {
                Parameter.Value = "";
            }
            else
            {
                Parameter.Value = EmployeeCode;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rExaminationTypeId";
            // The examination type is passed through as given, even when it is 0 or negative. This
            // differs from the ids further down, which are clamped to 0.
            Parameter.Value = ExaminationType;
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rRoundId";
            // The round is also passed through unchanged, with no clamping of values below 1.
            Parameter.Value = Round;
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

         

            Parameter = new ReportParameter();
            Parameter.Name = "@rFunctionId";
            // This id and each one through @rStatusId follow the same rule: a value of 0 or below
            // is sent as 0, and anything positive is sent as is. For example, -1 becomes 0 while 7
            // stays 7.
            if (Function <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = Function;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rDepartmentGroupId";
            if (DepartmentGroup <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = DepartmentGroup;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rDepartmentId";
            if (Department <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = Department;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rGradeId";
            if (Grade <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = Grade;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rDesignationId";
            if (Designation <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = Designation;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rJobTitleId";
            if (JobTitle <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = JobTitle;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rEmployeeTypeId";
            if (EmployeeType <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = EmployeeType;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rCompanyId";
            // The Company argument, which the handlers fill from their CompnayId local, is sent
            // under the name @rCompanyId.
            if (Company <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = Company;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            // The Business argument is sent under the name @rSectorId, not under a business-named
            // parameter.
            Parameter.Name = "@rSectorId";
            if (Business <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = Business;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rVerticalId";
            if (Vertical <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = Vertical;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rCompanyGroupId";
            if (CompanyGroup <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = CompanyGroup;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rMedicalAgencyId";
            if (MedicalAgency <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = MedicalAgency;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rTargetGroupId";
            // TargetGroup is not read from any request body in the handlers below. Whatever value
            // the page holds in its TargetGroup member reaches this entry, clamped to 0 if it is
            // not positive.
            if (TargetGroup <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = TargetGroup;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rContractorId";
            if (Contractor <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = Contractor;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rGenderId";
            if (Gender <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = Gender;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rStatusId";
            if (Status <= 0)
            {
                Parameter.Value = 0;
            }
            else
            {
                Parameter.Value = Status;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rAgeFrom";
            // The age bounds stay text and are not parsed as numbers here. Any non-null string,
            // including one that is not numeric, reaches the parameter unchanged.
            if (AgeFrom == null)
            {
                Parameter.Value = "";
            }
            else
            {
                Parameter.Value = AgeFrom;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rAgeTo";
            if (AgeTo == null)
            {
                Parameter.Value = "";
            }
            else
            {
                Parameter.Value = AgeTo;
            }
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            // A date is added only when it is non-null. Convert.ToDateTime parses the text with
            // the current culture and throws FormatException for text it cannot read.
            // ToString("yyyy/MM/dd") then reorders the parts to year, month and day with no time,
            // and the slash in that format is replaced by the culture's date separator.
            if (FromDate != null)
            {
                Parameter = new ReportParameter();
                Parameter.Name = "@rFromDate";
                Parameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                // Type says DateTime, but Value holds the formatted string produced above rather
                // than a DateTime object.
                Parameter.Type = DbType.DateTime;
                Parameters.Add(Parameter);
            }

            if (ToDate != null)
            {
                Parameter = new ReportParameter();
                Parameter.Name = "@rToDate";
                Parameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                Parameter.Type = DbType.DateTime;
                Parameters.Add(Parameter);
            }

            Parameter = new ReportParameter();
            Parameter.Name = "@rOrgId";
            // Like the store location, the organisation and location ids come from the user
            // profile, not from the handler arguments.
            Parameter.Value = SecuritySession.UserProfile.OrgId;
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rLocationId";
            Parameter.Value = SecuritySession.UserProfile.LocationId;
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            // This call must come before the @rBuilder entries, because it is what appends the
            // summary lines to builder1 and builder2. Null dates are passed as empty strings so
            // that stringbuilder's IsNullOrEmpty tests skip them instead of calling ToString on
            // null.
            StringBuilder sb = stringbuilder(ExaminationType, Round, Filter,  Company, Contractor, EmployeeType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, FromDate ?? "", ToDate ?? "");

            Parameter = new ReportParameter();
            Parameter.Name = "@rBuilder1";
            // @rBuilder1 carries the odd-numbered summary lines and @rBuilder2 the even-numbered
            // ones, each line an HTML fragment ending in <br>.
            Parameter.Value = builder1.ToString();
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);
                  
            Parameter = new ReportParameter();
            Parameter.Name = "@rBuilder2";
            Parameter.Value = builder2.ToString();
            Parameter.Type = DbType.String;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rEmployeeTypeGroupId";
            // The last three ids use DbType.Int32 instead of DbType.String. They keep the same
            // rule of 0 for values that are not positive, with the test written the other way
            // round.
            if (EmployeeTypeGroup > 0)
            {
                Parameter.Value = EmployeeTypeGroup;
            }
            else
            {
                Parameter.Value = 0;
            }
            Parameter.Type = DbType.Int32;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rEmployeeSubTypeId";
            if (EmployeeSubType > 0)
            {
                Parameter.Value = EmployeeSubType;
            }
            else
            {
                Parameter.Value = 0;
            }
            Parameter.Type = DbType.Int32;
            Parameters.Add(Parameter);

            Parameter = new ReportParameter();
            Parameter.Name = "@rEmployeeGroupId";
            if (EmployeeGroup > 0)
            {
                Parameter.Value = EmployeeGroup;
            }
            else
            {
                Parameter.Value = 0;
            }
            Parameter.Type = DbType.Int32;
            Parameters.Add(Parameter);
            // The list returned here holds 31 entries when Report is 10044 and both dates are set,
            // and as few as 28 when neither holds.
            return Parameters;
        }
        /// <summary>
        /// Writes one HTML line for each criterion that is set: a bold label, then the value, then
        /// &lt;br&gt;. Integers count as set when above 0, the employee code and ages when not
        /// null, and the dates when not empty. A running count decides which field gets each line:
        /// odd counts go to builder1 and even counts to builder2, so lines alternate between the
        /// two in the fixed order below. For example, ExaminationType 3, Round 0, Filter 2 and
        /// Function 5 give builder1 "Examination Type : 3" and "Function : 5", and builder2 "Filter
        /// : 2". Criteria that have no argument here, such as Business, Vertical or MedicalAgency,
        /// never appear.
        /// </summary>
        private StringBuilder stringbuilder(int ExaminationType, Int32 Round, Int32 Filter, Int32 Company, Int32 Contractor, Int32 EmployeeType, Int32 Function, Int32 DepartmentGroup, Int32 Department, Int32 Grade, Int32 Designation, Int32 JobTitle, String EmployeeCode, String AgeFrom, String AgeTo, Int32 Gender, Int32 Status, String FromDate, String ToDate)
        {

            // flag counts the lines written so far. It is incremented before the parity test, so
            // the first line written gets 1 and lands in builder1.
            Int32 flag = 0;
            // Ids are printed as raw numbers, not as names looked up from anywhere.
            if (ExaminationType > 0)
            {
                flag = flag + 1;
                if (flag % 2 != 0)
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
                flag = flag + 1;
                if (flag % 2 != 0)
                {
                    builder1.Append("<b>Round : </b>" + Round.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Round : </b>" + Round.ToString() + "<br>");
                }
               
            }
            // Filter is printed whenever it is positive, whichever report is selected, unlike
            // @rFilter in GetParameters.
            if (Filter > 0)
            {
                flag = flag + 1;
                if (flag % 2 != 0)
                {
                    builder1.Append("<b>Filter : </b>" + Filter.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Filter : </b>" + Filter.ToString() + "<br>");
                }
               
            }

            
            if (Function > 0)
            {
                flag = flag + 1;
                if (flag % 2 != 0)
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
                flag = flag + 1;
                if (flag % 2 != 0)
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
                flag = flag + 1;
                if (flag % 2 != 0)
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
                flag = flag + 1;

                if (flag % 2 != 0)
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
                flag = flag + 1;

                if (flag % 2 != 0)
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
                flag = flag + 1;

                if (flag % 2 != 0)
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
                flag = flag + 1;
                if (flag % 2 != 0)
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
                flag = flag + 1;
                if (flag % 2 != 0)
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
                flag = flag + 1;
                if (flag % 2 != 0)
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
                flag = flag + 1;
                if (flag % 2 != 0)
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
                flag = flag + 1;
                if(flag % 2 != 0)
                {
                    builder1.Append("<b>Status : </b>" + Status.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Status : </b>" + Status.ToString() + "<br>");
                }                
            }


            // The employee code, ages and dates are typed text, so WebUtility.HtmlEncode escapes
            // them before they go into the HTML; for example "<" becomes "&lt;". Only null is
            // skipped, so an empty employee code still adds a line with an empty value.
            if (EmployeeCode != null)
            {
                flag = flag + 1;
                if (flag % 2 != 0)
                {
                    builder1.Append("<b>Employee Code : </b>" + WebUtility.HtmlEncode(EmployeeCode) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Employee Code : </b>" + WebUtility.HtmlEncode(EmployeeCode) + "<br>");
                }                
            }

            // Only null is tested, so an empty age string still takes a slot and shifts the
            // columns of the lines that follow.
            if (AgeFrom != null)
            {
                flag = flag + 1;
                if (flag % 2 != 0)
                {
                    builder1.Append("<b>Age From : </b>" + WebUtility.HtmlEncode(AgeFrom) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Age From : </b>" + WebUtility.HtmlEncode(AgeFrom) + "<br>");
                }                
            }

            if (AgeTo != null)
            {
                flag = flag + 1;
                if (flag % 2 != 0)
                {
                    builder1.Append("<b>Age To : </b>" + WebUtility.HtmlEncode(AgeTo) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Age To : </b>" + WebUtility.HtmlEncode(AgeTo) + "<br>");
                }                
            }

            // FromDate cannot be null here because GetParameters passes FromDate ?? "". Calling
            // ToString on a string returns that same string, so the test amounts to checking
            // whether the text is empty.
            if (!string.IsNullOrEmpty(FromDate.ToString()))
            {
                flag = flag + 1;
                if (flag % 2 != 0)
                {
                    builder1.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
                }
               
            }

            // ToDate gets the same treatment as FromDate, and as the last criterion its line lands
            // in builder1 or builder2 depending on how many criteria came before it.
            if (!string.IsNullOrEmpty(ToDate.ToString()))
            {
                flag = flag + 1;
                if (flag % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
                }
              
            }

            // Returns builder1, the same object the page holds in its field, not a copy.
            return builder1;
        }
        #endregion

        /// <summary>
        /// Handles the post sent when the examination type changes. It reads most criteria from the
        /// JSON body into locals, stores a ReportFilter in the session, fetches filter data for the
        /// posted examination type and returns the criteria with that data as JSON. Unlike the
        /// handlers in the region below, it passes the posted ExaminationType as the second
        /// argument of GetReportFilterData and reads dates from the body.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] dynamic Obj)
        {
            // Each assignment converts a member of the dynamic body through the runtime binder. A
            // type mismatch therefore surfaces as an exception when the request runs, not when the
            // code is compiled.
            Int32 Report = Obj.Report;
            Int32 ExaminationType = Obj.ExaminationType;
            Int32 CompnayId = Obj.Company;
            Int32 ContractorId = Obj.Contractor;
            string EmployeeCode = Obj.EmployeeCode;
            Int32 EmployeeType = Obj.EmployeeType;
            Int32 Function = Obj.Function;
            Int32 DepartmentGroup = Obj.DepartmentGroup;
            Int32 DepartmentId = Obj.Department;
            Int32 GradeId = Obj.Grade;
            Int32 DesignationId = Obj.Designation;
            Int32 JobTitleId = Obj.JobTitle;
            Int32 Gender = Obj.Gender;
            Int32 Status = Obj.Status;
            String AgeFrom = Obj.AgeFrom;
            String AgeTo = Obj.AgeTo;
            // Filter has no local declaration, so this writes the page's own Filter member. The
            // initializer and GetParameters below then read that updated member.
            Filter = Obj.Filter;
            // FromDate and ToDate are DateTime locals and cannot be null, so GetParameters always
            // adds both date parameters for this handler. Each date makes a round trip through
            // DateTime.ToString and Convert.ToDateTime, both using the current culture.
            DateTime FromDate = Obj.FromDate;
            DateTime ToDate = Obj.ToDate;

            // Inside the initializer, a name that matches a local above takes the posted value;
            // this applies to Report, EmployeeType, Function, DepartmentGroup, EmployeeCode, the
            // ages, Gender, Status and the dates. The other names, such as Round, Business,
            // Company or Department, take the page's current members. The new object replaces the
            // session's previous ReportFilter as a whole.
            SecuritySession.ReportFilter = new ReportFilter()
            {
                Report = Report,
                Round = Round,
                Filter = Filter,
                Business = Business,
                Vertical = Vertical,
                CompanyGroup = CompanyGroup,
                Company = Company,
                EmployeeGroup = EmployeeGroup,
                Contractor = Contractor,
                EmployeeTypeGroup = EmployeeTypeGroup,
                EmployeeType = EmployeeType,
                EmployeeSubType = EmployeeSubType,
                Function = Function,
                DepartmentGroup = DepartmentGroup,
                Department = Department,
                Grade = Grade,
                Designation = Designation,
                JobTitle = JobTitle,
                EmployeeCode = EmployeeCode,
                AgeFrom = AgeFrom,
                AgeTo = AgeTo,
                Gender = Gender,
                Status = Status,
                MedicalAgency = MedicalAgency,
                FromDate = FromDate,
                ToDate = ToDate
            };

            // A new ReportBL is built for each request from the hosting environment, the signed-in
            // user's profile and the page's data migration service.
            ReportBL reportBL = new ReportBL(_webHostEnvironment, SecuritySession.UserProfile, _dataMigrationService);
            // Splitting on a comma gives a one-element array holding "@rViewMode". More names
            // could be listed in the same comma-separated string.
            String[] ExcludeFields = "@rViewMode".Split(',');
            // GetParameters runs first and appends this request's summary lines to builder1 and
            // builder2. ViewMode is passed as an empty string. The posted company, contractor,
            // department, grade, designation and job title ids are handed over through their
            // renamed locals.
            ReportSearchResult reportSearchResult = await reportBL.GetReportFilterData(GetParameters(Report, "", ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, CompnayId, EmployeeGroup, ContractorId, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, DepartmentId, GradeId, DesignationId, JobTitleId, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate.ToString(), ToDate.ToString(), TargetGroup), ExaminationType, ExcludeFields);
            // The anonymous object echoes the criteria back under these identifiers, for example
            // CompnayId and DepartmentId, alongside reportSearchResult. Client script reads them
            // by these names, as adjusted by whatever JSON naming settings the application uses.
            return new JsonResult(new
            {
                Report,
                ViewMode,
                reportSearchResult,
                ExaminationType,
                Round,
                Filter,
                CompnayId,
                ContractorId,
                EmployeeCode,
                EmployeeType,
                Function,
                DepartmentGroup,
                DepartmentId,
                GradeId,
                DesignationId,
                JobTitleId,
                Gender,
                Status,
                AgeFrom,
                FromDate,
                ToDate,
                Vertical,
                CompanyGroup,
                EmployeeGroup,
                EmployeeTypeGroup,
                EmployeeSubType,
                MedicalAgency,
                Business,
                AgeTo,
                TargetGroup
            });
        }

        #region Change Advacned filter

        /// <summary>
        /// Handles the post sent when the sector, that is Business, drop-down changes. It reads
        /// only Report, ExaminationType, MedicalAgency and the company and employee grouping ids
        /// from the body, and every other criterion comes from the page's members. The examination
        /// type passed to ReportBL comes from an application-level setting rather than from the
        /// body.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] dynamic Obj)
        {
            Int32 Report = Obj.Report;
            Int32 ExaminationType = Obj.ExaminationType;
            Int32 Business = Obj.Business;
            Int32 Vertical = Obj.Vertical;
            Int32 CompanyGroup = Obj.CompanyGroup;
            Int32 CompnayId = Obj.Company;
            Int32 EmployeeGroup = Obj.EmployeeGroup;
            Int32 ContractorId = Obj.Contractor;
            Int32 EmployeeTypeGroup = Obj.EmployeeTypeGroup;
            Int32 EmployeeType = Obj.EmployeeType;
            Int32 EmployeeSubType = Obj.EmployeeSubType;          
            Int32 MedicalAgency = Obj.MedicalAgency;
           

            // Business, Vertical, CompanyGroup, EmployeeGroup, EmployeeTypeGroup, EmployeeType,
            // EmployeeSubType and MedicalAgency resolve to the posted locals. Company and
            // Contractor resolve to page members, because the posted values are held in CompnayId
            // and ContractorId.
            SecuritySession.ReportFilter = new ReportFilter()
            {
                Report = Report,
                Round = Round,
                Filter = Filter,
                Business = Business,
                Vertical = Vertical,
                CompanyGroup = CompanyGroup,
                Company = Company,
                EmployeeGroup = EmployeeGroup,
                Contractor = Contractor,
                EmployeeTypeGroup = EmployeeTypeGroup,
                EmployeeType = EmployeeType,
                EmployeeSubType = EmployeeSubType,
                Function = Function,
                DepartmentGroup = DepartmentGroup,
                Department = Department,
                Grade = Grade,
                Designation = Designation,
                JobTitle = JobTitle,
                EmployeeCode = EmployeeCode,
                AgeFrom = AgeFrom,
                AgeTo = AgeTo,
                Gender = Gender,
                Status = Status,
                MedicalAgency = MedicalAgency,
                FromDate = FromDate,
                ToDate = ToDate
            };

            // A fresh ReportBL is created per request, as in every handler here. Nothing built
            // here is shared between requests except through the session.
            ReportBL reportBL = new ReportBL(_webHostEnvironment, SecuritySession.UserProfile, _dataMigrationService);
            String[] ExcludeFields = "@rViewMode".Split(',');
            // Int32.Parse reads the application-level entry keyed
            // ExaminationTypes_MasterEntityId_HealthAssessment. It throws if that entry is null or
            // not integer text, and the handler then fails before any JSON is returned. The posted
            // ExaminationType still reaches GetParameters as @rExaminationTypeId.
            ReportSearchResult reportSearchResult = await reportBL.GetReportFilterData(GetParameters(Report, "", ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, CompnayId, EmployeeGroup, ContractorId, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate.ToString(), ToDate.ToString(), TargetGroup), Int32.Parse(Application["ExaminationTypes_MasterEntityId_HealthAssessment"]), ExcludeFields);
            // The response mirrors the examination type handler's shape, but Department, Grade,
            // Designation and JobTitle come from page members rather than posted locals.
            return new JsonResult(new
            {
                Report,
                ViewMode,
                reportSearchResult,
                ExaminationType,
                Round,
                Filter,
                CompnayId,
                ContractorId,
                EmployeeCode,
                EmployeeType,
                Function,
                DepartmentGroup,
                Department,
                Grade,
                Designation,
                JobTitle,
                Gender,
                Status,
                AgeFrom,
                FromDate,
                ToDate,
                Vertical,
                CompanyGroup,
                EmployeeGroup,
                EmployeeTypeGroup,
                EmployeeSubType,
                MedicalAgency,
                Business,
                AgeTo,
                TargetGroup
            });
        }

        /// <summary>
        /// Handles the post sent when the Vertical drop-down changes. It reads the same body
        /// members, saves the session filter and calls ReportBL the same way as the sector handler.
        /// Each handler carries its own copy of this logic, so a change made to one copy has to be
        /// repeated in the others.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] dynamic Obj)
        {
            Int32 Report = Obj.Report;
            Int32 ExaminationType = Obj.ExaminationType;
            Int32 Business = Obj.Business;
            Int32 Vertical = Obj.Vertical;
            Int32 CompanyGroup = Obj.CompanyGroup;
            Int32 CompnayId = Obj.Company;
            Int32 EmployeeGroup = Obj.EmployeeGroup;
            Int32 ContractorId = Obj.Contractor;
            Int32 EmployeeTypeGroup = Obj.EmployeeTypeGroup;
            Int32 EmployeeType = Obj.EmployeeType;
            Int32 EmployeeSubType = Obj.EmployeeSubType;        
            Int32 MedicalAgency = Obj.MedicalAgency;


            // The posted grouping ids and MedicalAgency override the page's values. Round, Filter,
            // Function, the department fields, the employee code, ages, gender, status and dates
            // are copied from the page's members.
            SecuritySession.ReportFilter = new ReportFilter()
            {
                Report = Report,
                Round = Round,
                Filter = Filter,
                Business = Business,
                Vertical = Vertical,
                CompanyGroup = CompanyGroup,
                Company = Company,
                EmployeeGroup = EmployeeGroup,
                Contractor = Contractor,
                EmployeeTypeGroup = EmployeeTypeGroup,
                EmployeeType = EmployeeType,
                EmployeeSubType = EmployeeSubType,
                Function = Function,
                DepartmentGroup = DepartmentGroup,
                Department = Department,
                Grade = Grade,
                Designation = Designation,
                JobTitle = JobTitle,
                EmployeeCode = EmployeeCode,
                AgeFrom = AgeFrom,
                AgeTo = AgeTo,
                Gender = Gender,
                Status = Status,
                MedicalAgency = MedicalAgency,
                FromDate = FromDate,
                ToDate = ToDate
            };

            // ReportBL again receives the current UserProfile, the same profile whose org,
            // location and store ids GetParameters adds to the list.
            ReportBL reportBL = new ReportBL(_webHostEnvironment, SecuritySession.UserProfile, _dataMigrationService);
            String[] ExcludeFields = "@rViewMode".Split(',');
            // The fixed application setting, not the posted examination type, is the second
            // argument here. A missing setting makes this line throw.
            ReportSearchResult reportSearchResult = await reportBL.GetReportFilterData(GetParameters(Report, "", ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, CompnayId, EmployeeGroup, ContractorId, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate.ToString(), ToDate.ToString(), TargetGroup), Int32.Parse(Application["ExaminationTypes_MasterEntityId_HealthAssessment"]), ExcludeFields);
            // The response lists the same fields as the sector handler, so the client can refresh
            // every control from a single reply.
            return new JsonResult(new
            {
                Report,
                ViewMode,
                reportSearchResult,
                ExaminationType,
                Round,
                Filter,
                CompnayId,
                ContractorId,
                EmployeeCode,
                EmployeeType,
                Function,
                DepartmentGroup,
                Department,
                Grade,
                Designation,
                JobTitle,
                Gender,
                Status,
                AgeFrom,
                FromDate,
                ToDate,
                Vertical,
                CompanyGroup,
                EmployeeGroup,
                EmployeeTypeGroup,
                EmployeeSubType,
                MedicalAgency,
                Business,
                AgeTo,
                TargetGroup
            });
        }

        /// <summary>
        /// Handles the post sent when the company group drop-down changes. It reads the same
        /// members as the sector and vertical handlers, and updates the session filter before it
        /// queries ReportBL.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] dynamic Obj)
        {
            Int32 Report = Obj.Report;
            Int32 ExaminationType = Obj.ExaminationType;
            Int32 Business = Obj.Business;
            Int32 Vertical = Obj.Vertical;
            Int32 CompanyGroup = Obj.CompanyGroup;
            Int32 CompnayId = Obj.Company;
            Int32 EmployeeGroup = Obj.EmployeeGroup;
            Int32 ContractorId = Obj.Contractor;
            Int32 EmployeeTypeGroup = Obj.EmployeeTypeGroup;
            Int32 EmployeeType = Obj.EmployeeType;
            Int32 EmployeeSubType = Obj.EmployeeSubType;          
            Int32 MedicalAgency = Obj.MedicalAgency;


            // The posted CompanyGroup value lands in the session filter here. Company still takes
            // the page's member, because the posted company id is held in CompnayId.
            SecuritySession.ReportFilter = new ReportFilter()
            {
                Report = Report,
                Round = Round,
                Filter = Filter,
                Business = Business,
                Vertical = Vertical,
                CompanyGroup = CompanyGroup,
                Company = Company,
                EmployeeGroup = EmployeeGroup,
                Contractor = Contractor,
                EmployeeTypeGroup = EmployeeTypeGroup,
                EmployeeType = EmployeeType,
                EmployeeSubType = EmployeeSubType,
                Function = Function,
                DepartmentGroup = DepartmentGroup,
                Department = Department,
                Grade = Grade,
                Designation = Designation,
                JobTitle = JobTitle,
                EmployeeCode = EmployeeCode,
                AgeFrom = AgeFrom,
                AgeTo = AgeTo,
                Gender = Gender,
                Status = Status,
                MedicalAgency = MedicalAgency,
                FromDate = FromDate,
                ToDate = ToDate
            };

            // ReportBL is constructed for this request from the same three dependencies as the
            // other handlers.
            ReportBL reportBL = new ReportBL(_webHostEnvironment, SecuritySession.UserProfile, _dataMigrationService);
            String[] ExcludeFields = "@rViewMode".Split(',');
            // GetParameters clamps the posted ids, so a company group of 0 or below is sent as 0,
            // while the lookup's examination type comes from application configuration.
            ReportSearchResult reportSearchResult = await reportBL.GetReportFilterData(GetParameters(Report, "", ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, CompnayId, EmployeeGroup, ContractorId, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate.ToString(), ToDate.ToString(), TargetGroup), Int32.Parse(Application["ExaminationTypes_MasterEntityId_HealthAssessment"]), ExcludeFields);
            // reportSearchResult is returned alongside the echoed criteria. Its contents depend on
            // ReportBL and on the parameters built above.
            return new JsonResult(new
            {
                Report,
                ViewMode,
                reportSearchResult,
                ExaminationType,
                Round,
                Filter,
                CompnayId,
                ContractorId,
                EmployeeCode,
                EmployeeType,
                Function,
                DepartmentGroup,
                Department,
                Grade,
                Designation,
                JobTitle,
                Gender,
                Status,
                AgeFrom,
                FromDate,
                ToDate,
                Vertical,
                CompanyGroup,
                EmployeeGroup,
                EmployeeTypeGroup,
                EmployeeSubType,
                MedicalAgency,
                Business,
                AgeTo,
                TargetGroup
            });
        }        

        /// <summary>
        /// Handles the post sent when the department group changes. Besides the grouping ids it
        /// also reads DepartmentGroup, Function, Department, Grade, Designation and JobTitle from
        /// the body, and it echoes the latter four back under their Id-suffixed local names.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] dynamic Obj)
        {
            Int32 Report = Obj.Report;
            Int32 ExaminationType = Obj.ExaminationType;
            Int32 Business = Obj.Business;
            Int32 Vertical = Obj.Vertical;
            Int32 CompanyGroup = Obj.CompanyGroup;
            Int32 CompnayId = Obj.Company;
            Int32 EmployeeGroup = Obj.EmployeeGroup;
            Int32 ContractorId = Obj.Contractor;
            Int32 EmployeeTypeGroup = Obj.EmployeeTypeGroup;
            Int32 EmployeeType = Obj.EmployeeType;
            Int32 EmployeeSubType = Obj.EmployeeSubType;
            Int32 DepartmentGroup = Obj.DepartmentGroup;
            Int32 Function = Obj.Function;
            Int32 DepartmentId = Obj.Department;
            Int32 GradeId = Obj.Grade;
            Int32 DesignationId = Obj.Designation;
            Int32 JobTitleId = Obj.JobTitle;
            Int32 MedicalAgency = Obj.MedicalAgency;

            // DepartmentGroup and Function resolve to the posted locals. Department, Grade,
            // Designation and JobTitle resolve to page members, since the posted values are held
            // in DepartmentId, GradeId, DesignationId and JobTitleId.
            SecuritySession.ReportFilter = new ReportFilter()
            {
                Report = Report,
                Round = Round,
                Filter = Filter,
                Business = Business,
                Vertical = Vertical,
                CompanyGroup = CompanyGroup,
                Company = Company,
                EmployeeGroup = EmployeeGroup,
                Contractor = Contractor,
                EmployeeTypeGroup = EmployeeTypeGroup,
                EmployeeType = EmployeeType,
                EmployeeSubType = EmployeeSubType,
                Function = Function,
                DepartmentGroup = DepartmentGroup,
                Department = Department,
                Grade = Grade,
                Designation = Designation,
                JobTitle = JobTitle,
                EmployeeCode = EmployeeCode,
                AgeFrom = AgeFrom,
                AgeTo = AgeTo,
                Gender = Gender,
                Status = Status,
                MedicalAgency = MedicalAgency,
                FromDate = FromDate,
                ToDate = ToDate
            };

            // A request-scoped ReportBL performs the lookup; the handler keeps no reference to it
            // after returning.
            ReportBL reportBL = new ReportBL(_webHostEnvironment, SecuritySession.UserProfile, _dataMigrationService);
            String[] ExcludeFields = "@rViewMode".Split(',');
            // The clamping in GetParameters applies to the department group and function values
            // posted here, so 0 or a negative value is sent as 0.
            ReportSearchResult reportSearchResult = await reportBL.GetReportFilterData(GetParameters(Report, "", ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, CompnayId, EmployeeGroup, ContractorId, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate.ToString(), ToDate.ToString(), TargetGroup), Int32.Parse(Application["ExaminationTypes_MasterEntityId_HealthAssessment"]), ExcludeFields);
            // DepartmentId, GradeId, DesignationId and JobTitleId in this reply are the values
            // read from the request body.
            return new JsonResult(new
            {
                Report,
                ViewMode,
                reportSearchResult,
                ExaminationType,
                Round,
                Filter,
                CompnayId,
                ContractorId,
                EmployeeCode,
                EmployeeType,
                Function,
                DepartmentGroup,
                DepartmentId,
                GradeId,
                DesignationId,
                JobTitleId,
                Gender,
                Status,
                AgeFrom,
                FromDate,
                ToDate,
                Vertical,
                CompanyGroup,
                EmployeeGroup,
                EmployeeTypeGroup,
                EmployeeSubType,
                MedicalAgency,
                Business,
                AgeTo,
                TargetGroup
            });
        }


        /// <summary>
        /// Handles the post sent when the function drop-down changes. It reads the same members as
        /// the department group handler and returns the same reply shape.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] dynamic Obj)
        {
            Int32 Report = Obj.Report;
            Int32 ExaminationType = Obj.ExaminationType;
            Int32 Business = Obj.Business;
            Int32 Vertical = Obj.Vertical;
            Int32 CompanyGroup = Obj.CompanyGroup;
            Int32 CompnayId = Obj.Company;
            Int32 EmployeeGroup = Obj.EmployeeGroup;
            Int32 ContractorId = Obj.Contractor;
            Int32 EmployeeTypeGroup = Obj.EmployeeTypeGroup;
            Int32 EmployeeType = Obj.EmployeeType;
            Int32 EmployeeSubType = Obj.EmployeeSubType;
            Int32 DepartmentGroup = Obj.DepartmentGroup;
            Int32 Function = Obj.Function;
            Int32 DepartmentId = Obj.Department;
            Int32 GradeId = Obj.Grade;
            Int32 DesignationId = Obj.Designation;
            Int32 JobTitleId = Obj.JobTitle;
            Int32 MedicalAgency = Obj.MedicalAgency;

            // Function and DepartmentGroup come from the body, and the rest of the department
            // detail comes from the page's members, following the initializer's name resolution.
            SecuritySession.ReportFilter = new ReportFilter()
            {
                Report = Report,
                Round = Round,
                Filter = Filter,
                Business = Business,
                Vertical = Vertical,
                CompanyGroup = CompanyGroup,
                Company = Company,
                EmployeeGroup = EmployeeGroup,
                Contractor = Contractor,
                EmployeeTypeGroup = EmployeeTypeGroup,
                EmployeeType = EmployeeType,
                EmployeeSubType = EmployeeSubType,
                Function = Function,
                DepartmentGroup = DepartmentGroup,
                Department = Department,
                Grade = Grade,
                Designation = Designation,
                JobTitle = JobTitle,
                EmployeeCode = EmployeeCode,
                AgeFrom = AgeFrom,
                AgeTo = AgeTo,
                Gender = Gender,
                Status = Status,
                MedicalAgency = MedicalAgency,
                FromDate = FromDate,
                ToDate = ToDate
            };

            // The lookup follows the same steps as the department group handler: a new ReportBL,
            // an exclusion list holding only @rViewMode, and then the query.
            ReportBL reportBL = new ReportBL(_webHostEnvironment, SecuritySession.UserProfile, _dataMigrationService);
            String[] ExcludeFields = "@rViewMode".Split(',');
            // A positive Function adds a "Function" line to the HTML summary and is sent unchanged
            // as @rFunctionId.
            ReportSearchResult reportSearchResult = await reportBL.GetReportFilterData(GetParameters(Report, "", ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, CompnayId, EmployeeGroup, ContractorId, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate.ToString(), ToDate.ToString(), TargetGroup), Int32.Parse(Application["ExaminationTypes_MasterEntityId_HealthAssessment"]), ExcludeFields);
            // The reply echoes the posted department, grade, designation and job title ids through
            // their Id-suffixed locals.
            return new JsonResult(new
            {
                Report,
                ViewMode,
                reportSearchResult,
                ExaminationType,
                Round,
                Filter,
                CompnayId,
                ContractorId,
                EmployeeCode,
                EmployeeType,
                Function,
                DepartmentGroup,
                DepartmentId,
                GradeId,
                DesignationId,
                JobTitleId,
                Gender,
                Status,
                AgeFrom,
                FromDate,
                ToDate,
                Vertical,
                CompanyGroup,
                EmployeeGroup,
                EmployeeTypeGroup,
                EmployeeSubType,
                MedicalAgency,
                Business,
                AgeTo,
                TargetGroup
            });
        }
       
       
        /// <summary>
        /// Handles the post sent when the employee type group changes. It reads the same narrower
        /// set of members as the sector handler.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] dynamic Obj)
        {
            Int32 Report = Obj.Report;
            Int32 ExaminationType = Obj.ExaminationType;
            Int32 Business = Obj.Business;
            Int32 Vertical = Obj.Vertical;
            Int32 CompanyGroup = Obj.CompanyGroup;
            Int32 CompnayId = Obj.Company;
            Int32 EmployeeGroup = Obj.EmployeeGroup;
            Int32 ContractorId = Obj.Contractor;
            Int32 EmployeeTypeGroup = Obj.EmployeeTypeGroup;
            Int32 EmployeeType = Obj.EmployeeType;
            Int32 EmployeeSubType = Obj.EmployeeSubType;          
            Int32 MedicalAgency = Obj.MedicalAgency;

            // EmployeeTypeGroup, EmployeeType and EmployeeSubType come from the body. Function,
            // the department fields and the remaining criteria come from the page's members.
            SecuritySession.ReportFilter = new ReportFilter()
            {
                Report = Report,
                Round = Round,
                Filter= Filter,
                Business = Business,
                Vertical = Vertical,
                CompanyGroup = CompanyGroup,
                Company = Company,
                EmployeeGroup = EmployeeGroup,
                Contractor = Contractor,
                EmployeeTypeGroup = EmployeeTypeGroup,
                EmployeeType = EmployeeType,
                EmployeeSubType = EmployeeSubType,
                Function = Function,
                DepartmentGroup = DepartmentGroup,
                Department = Department,
                Grade = Grade,
                Designation = Designation,
                JobTitle = JobTitle,
                EmployeeCode = EmployeeCode,
                AgeFrom = AgeFrom,
                AgeTo = AgeTo,
                Gender = Gender,
                Status = Status,
                MedicalAgency = MedicalAgency,
                FromDate = FromDate,
                ToDate = ToDate
            };

            // A new ReportBL is created per call, with the current user's profile.
            ReportBL reportBL = new ReportBL(_webHostEnvironment, SecuritySession.UserProfile, _dataMigrationService);
            String[] ExcludeFields = "@rViewMode".Split(',');
            // EmployeeTypeGroup reaches GetParameters as an Int32-typed @rEmployeeTypeGroupId, 0
            // when it is not positive. It does not appear in the HTML summary.
            ReportSearchResult reportSearchResult = await reportBL.GetReportFilterData(GetParameters(Report, "", ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, CompnayId, EmployeeGroup, ContractorId, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate.ToString(), ToDate.ToString(), TargetGroup), Int32.Parse(Application["ExaminationTypes_MasterEntityId_HealthAssessment"]), ExcludeFields);
            // The reply lists the same fields as the other handlers in this region.
            return new JsonResult(new
            {
                Report,
                ViewMode,
                reportSearchResult,
                ExaminationType,
                Round,
                Filter,
                CompnayId,
                ContractorId,
                EmployeeCode,
                EmployeeType,
                Function,
                DepartmentGroup,
                Department,
                Grade,
                Designation,
                JobTitle,
                Gender,
                Status,
                AgeFrom,
                FromDate,
                ToDate,
                Vertical,
                CompanyGroup,
                EmployeeGroup,
                EmployeeTypeGroup,
                EmployeeSubType,
                MedicalAgency,
                Business,
                AgeTo,
                TargetGroup

            });
        }

        /// <summary>
        /// Handles the post sent when the employee type changes, with the same inputs and flow as
        /// the employee type group handler.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] dynamic Obj)
        {
            Int32 Report = Obj.Report;
            Int32 ExaminationType = Obj.ExaminationType;
            Int32 Business = Obj.Business;
            Int32 Vertical = Obj.Vertical;
            Int32 CompanyGroup = Obj.CompanyGroup;
            Int32 CompnayId = Obj.Company;
            Int32 EmployeeGroup = Obj.EmployeeGroup;
            Int32 ContractorId = Obj.Contractor;
            Int32 EmployeeTypeGroup = Obj.EmployeeTypeGroup;
            Int32 EmployeeType = Obj.EmployeeType;
            Int32 EmployeeSubType = Obj.EmployeeSubType;       
            Int32 MedicalAgency = Obj.MedicalAgency;

            // The posted EmployeeType replaces the session's previous value, and a positive one
            // adds an "Employee Type" line to the summary through GetParameters.
            SecuritySession.ReportFilter = new ReportFilter()
            {
                Report = Report,
                Round = Round,
                Filter = Filter,
                Business = Business,
                Vertical = Vertical,
                CompanyGroup = CompanyGroup,
                Company = Company,
                EmployeeGroup = EmployeeGroup,
                Contractor = Contractor,
                EmployeeTypeGroup = EmployeeTypeGroup,
                EmployeeType = EmployeeType,
                EmployeeSubType = EmployeeSubType,
                Function = Function,
                DepartmentGroup = DepartmentGroup,
                Department = Department,
                Grade = Grade,
                Designation = Designation,
                JobTitle = JobTitle,
                EmployeeCode = EmployeeCode,
                AgeFrom = AgeFrom,
                AgeTo = AgeTo,
                Gender = Gender,
                Status = Status,
                MedicalAgency = MedicalAgency,
                FromDate = FromDate,
                ToDate = ToDate
            };


            // ReportBL is created the same way as in the other handlers.
            ReportBL reportBL = new ReportBL(_webHostEnvironment, SecuritySession.UserProfile, _dataMigrationService);
            String[] ExcludeFields = "@rViewMode".Split(',');
            // The examination type used for the lookup is parsed from the application setting, and
            // a non-integer entry throws here.
            ReportSearchResult reportSearchResult = await reportBL.GetReportFilterData(GetParameters(Report, "", ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, CompnayId, EmployeeGroup, ContractorId, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate.ToString(), ToDate.ToString(), TargetGroup), Int32.Parse(Application["ExaminationTypes_MasterEntityId_HealthAssessment"]), ExcludeFields);
            // Properties left at the page's member values are echoed as they are, so the client
            // receives whatever the page held for them.
            return new JsonResult(new
            {
                Report,
                ViewMode,
                reportSearchResult,
                ExaminationType,
                Round,
                Filter,
                CompnayId,
                ContractorId,
                EmployeeCode,
                EmployeeType,
                Function,
                DepartmentGroup,
                Department,
                Grade,
                Designation,
                JobTitle,
                Gender,
                Status,
                AgeFrom,
                FromDate,
                ToDate,
                Vertical,
                CompanyGroup,
                EmployeeGroup,
                EmployeeTypeGroup,
                EmployeeSubType,
                MedicalAgency,
                Business,
                AgeTo,
                TargetGroup
            });
        }      
      
        /// <summary>
        /// Handles the post sent when the round drop-down changes. It reads the same members as the
        /// department group handler, and the lookup uses the application-level examination type.
        /// </summary>
        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody] dynamic Obj)
        {
            Int32 Report = Obj.Report;
            Int32 ExaminationType = Obj.ExaminationType;
            Int32 Business = Obj.Business;
            Int32 Vertical = Obj.Vertical;
            Int32 CompanyGroup = Obj.CompanyGroup;
            Int32 CompnayId = Obj.Company;
            Int32 EmployeeGroup = Obj.EmployeeGroup;
            Int32 ContractorId = Obj.Contractor;
            Int32 EmployeeTypeGroup = Obj.EmployeeTypeGroup;
            Int32 EmployeeType = Obj.EmployeeType;
            Int32 EmployeeSubType = Obj.EmployeeSubType;
            Int32 DepartmentGroup = Obj.DepartmentGroup;
            Int32 Function = Obj.Function;
            Int32 DepartmentId = Obj.Department;
            Int32 GradeId = Obj.Grade;
            Int32 DesignationId = Obj.Designation;
            Int32 JobTitleId = Obj.JobTitle;
            Int32 MedicalAgency = Obj.MedicalAgency;

            // The posted grouping ids, DepartmentGroup, Function and MedicalAgency resolve to
            // locals. Round and Filter are the page's members, as are Department, Grade,
            // Designation and JobTitle.
            SecuritySession.ReportFilter = new ReportFilter()
            {
                Report = Report,
                Round = Round,
                Filter= Filter,
                Business = Business,
                Vertical = Vertical,
                CompanyGroup = CompanyGroup,
                Company = Company,
                EmployeeGroup = EmployeeGroup,
                Contractor = Contractor,
                EmployeeTypeGroup = EmployeeTypeGroup,
                EmployeeType = EmployeeType,
                EmployeeSubType = EmployeeSubType,
                Function = Function,
                DepartmentGroup = DepartmentGroup,
                Department = Department,
                Grade = Grade,
                Designation = Designation,
                JobTitle = JobTitle,
                EmployeeCode = EmployeeCode,
                AgeFrom = AgeFrom,
                AgeTo = AgeTo,
                Gender = Gender,
                Status = Status,
                MedicalAgency = MedicalAgency,
                FromDate = FromDate,
                ToDate = ToDate
            };

            // The last handler builds its ReportBL the same way as every other handler in this
            // page.
            ReportBL reportBL = new ReportBL(_webHostEnvironment, SecuritySession.UserProfile, _dataMigrationService);
            String[] ExcludeFields = "@rViewMode".Split(',');
            // Round goes to GetParameters unclamped, so 0 is sent as 0 and is left out of the
            // summary, which prints only positive rounds.
            ReportSearchResult reportSearchResult = await reportBL.GetReportFilterData(GetParameters(Report, "", ExaminationType, Round, Filter, Business, Vertical, CompanyGroup, CompnayId, EmployeeGroup, ContractorId, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate.ToString(), ToDate.ToString(), TargetGroup), Int32.Parse(Application["ExaminationTypes_MasterEntityId_HealthAssessment"]), ExcludeFields);
            // The reply has the same shape as the other handlers, so a single client routine can
            // handle every drop-down's response.
            return new JsonResult(new
            {
                Report,
                ViewMode,
                reportSearchResult,
                ExaminationType,
                Round,
                Filter,
                CompnayId,
                ContractorId,
                EmployeeCode,
                EmployeeType,
                Function,
                DepartmentGroup,
                Department,
                Grade,
                Designation,
                JobTitle,
                Gender,
                Status,
                AgeFrom,
                FromDate,
                ToDate,
                Vertical,
                CompanyGroup,
                EmployeeGroup,
                EmployeeTypeGroup,
                EmployeeSubType,
                MedicalAgency,
                Business,
                AgeTo,
                TargetGroup
            });
        }

        #endregion

    }
}
