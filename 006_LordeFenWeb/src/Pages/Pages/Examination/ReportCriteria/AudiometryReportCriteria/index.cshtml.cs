/*
 * Prepares audiometry report requests and a related page lookup. GetReportDetail picks a stored
 * procedure, table name and dataset type by report id and gets its parameters from GetParameters.
 * GetParameters turns the filter values into named report parameters and calls stringbuilder.
 * stringbuilder writes the chosen filters as HTML label lines, alternating between the builder1
 * and builder2 members, and those two builders are then sent as @rBuilder1 and @rBuilder2. The
 * signed-in user's profile supplies the store location, org, location and printing user. A
 * separate POST handler resolves sub-location and examination-type ids through ViewService and
 * returns work item status as JSON.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System.Data;
using System.Net;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using LordeFen.SessionHelper;
using System.Linq;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Fills the caller's ReportDetail in place and returns nothing. Seven report ids are
        /// recognised (10037 to 10042 and 20681). Each adds exactly one ReportSProc and sets a PDF,
        /// portrait output printed by the current user. For any other id, only Id, StoreLocationId
        /// and an empty SProc list are set, and the dataset name and type keep whatever the caller
        /// had in them.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int Report, string ViewMode, int ExaminationType, int RoundGroup,
            int SubLocation, int Round, int Business, int Vertical, int CompanyGroup, int Company, int EmployeeGroup,
            int Contractor, int EmployeeTypeGroup, int EmployeeType, int EmployeeSubType, int Function, int DepartmentGroup,
            int Department, int Grade, int Designation, int JobTitle, string EmployeeCode, string AgeFrom, string AgeTo,
            int Gender, int Status, int MedicalAgency, string FromDate, string ToDate, int TargetGroup, string LResult, string RResult)
        {
            // Set before the branching, so an unrecognised report id is still recorded on the
            // detail.
            reportDetailData.Id = Report;
            // This is the session user's store location. The @rStoreLocationId procedure parameter
            // is filled separately from the SubLocation argument.
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // A fresh list replaces any earlier one, so reusing the same ReportDetail does not
            // pile up procedures from a previous call.
            reportDetailData.SProc = new List<ReportSProc>();
            // Report 10040 reads pRptAudiometryDiagnosis into the TestAudiometryDiagnosis dataset.
            if (Report == 10040)
            {
                ReportSProc SProc1 = new ReportSProc();
                reportDetailData.DataSetName = "TestAudiometryDiagnosis";
                // The bracketed schema-qualified name is the procedure to run. TableName is the
                // plain procedure name, with no schema or brackets.
                SProc1.Name = "[sExamination].[pRptAudiometryDiagnosis]";
                SProc1.TableName = "pRptAudiometryDiagnosis";
                // Every branch passes the same full filter set. Each call to GetParameters also
                // runs stringbuilder, which appends to builder1 and builder2, so calling
                // GetReportDetail more than once adds the header lines again.
                SProc1.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business, 
                    Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType,
                    Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender,
                    Status, MedicalAgency, FromDate, ToDate, TargetGroup, LResult, RResult);
                reportDetailData.SProc.Add(SProc1);
                // The dataset type must match the DataSetName set above; each branch sets the two
                // together.
                reportDetailData.DataSetType = typeof(TestAudiometryDiagnosis);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (Report == 10039)
            {
                // Report 10039 reads pRptAudiometryResult into AudiometryResult. It is the only id
                // for which GetParameters appends @rLResult and @rRResult.
                ReportSProc SProc1 = new ReportSProc();
                reportDetailData.DataSetName = "AudiometryResult";
                SProc1.Name = "[sExamination].[pRptAudiometryResult]";
                SProc1.TableName = "pRptAudiometryResult";
                SProc1.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business,
                    Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType,
                    Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender,
                    Status, MedicalAgency, FromDate, ToDate, TargetGroup, LResult, RResult);
                reportDetailData.SProc.Add(SProc1);
                reportDetailData.DataSetType = typeof(AudiometryResult);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (Report == 10037)
            {
                // Report 10037 reads pRptAudiometryDone into the AudiometryDone dataset.
                ReportSProc SProc1 = new ReportSProc();
                reportDetailData.DataSetName = "AudiometryDone";
                SProc1.Name = "[sExamination].[pRptAudiometryDone]";
                SProc1.TableName = "pRptAudiometryDone";
                SProc1.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business,
                    Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType,
                    Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender,
                    Status, MedicalAgency, FromDate, ToDate, TargetGroup, LResult, RResult);
                reportDetailData.SProc.Add(SProc1);
                reportDetailData.DataSetType = typeof(AudiometryDone);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (Report == 10038)
            {
                // Report 10038 reads pRptAudiometryRequired into the AudiometryRequired dataset.
                ReportSProc SProc1 = new ReportSProc();
                reportDetailData.DataSetName = "AudiometryRequired";
                SProc1.Name = "[sExamination].[pRptAudiometryRequired]";
                SProc1.TableName = "pRptAudiometryRequired";
                SProc1.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business,
                    Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType,
                    Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender,
                    Status, MedicalAgency, FromDate, ToDate, TargetGroup, LResult, RResult);

                reportDetailData.SProc.Add(SProc1);
                reportDetailData.DataSetType = typeof(AudiometryRequired);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (Report == 10042)
            {
                // Report 10042 reads pRptDiminishHearing into the DiminishHearing dataset.
                ReportSProc SProc1 = new ReportSProc();
                reportDetailData.DataSetName = "DiminishHearing";
                SProc1.Name = "[sExamination].[pRptDiminishHearing]";
                SProc1.TableName = "pRptDiminishHearing";
                SProc1.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business,
                    Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType,
                    Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender,
                    Status, MedicalAgency, FromDate, ToDate, TargetGroup, LResult, RResult);
                reportDetailData.SProc.Add(SProc1);
                reportDetailData.DataSetType = typeof(DiminishHearing);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (Report == 10041)
            {
                // Report 10041 reads pRptAbnormalEar into the AbnormalEar dataset.
                ReportSProc SProc1 = new ReportSProc();
                reportDetailData.DataSetName = "AbnormalEar";
                SProc1.Name = "[sExamination].[pRptAbnormalEar]";
                SProc1.TableName = "pRptAbnormalEar";
                SProc1.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business,
                    Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType,
                    Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender,
                    Status, MedicalAgency, FromDate, ToDate, TargetGroup, LResult, RResult);
                reportDetailData.SProc.Add(SProc1);
                reportDetailData.DataSetType = typeof(AbnormalEar);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (Report == 20681)
            {
                // Report 20681 uses the same procedure, table name and dataset type as 10039.
                // GetParameters tests only for 10039, so this request carries no @rLResult or
                // @rRResult entries.
                ReportSProc SProc1 = new ReportSProc();
                reportDetailData.DataSetName = "AudiometryResult";
                SProc1.Name = "[sExamination].[pRptAudiometryResult]";
                SProc1.TableName = "pRptAudiometryResult";
                SProc1.Parameters = GetParameters(Report, ViewMode, ExaminationType, RoundGroup, SubLocation, Round, Business,
                    Vertical, CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType,
                    Function, DepartmentGroup, Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender,
                    Status, MedicalAgency, FromDate, ToDate, TargetGroup, LResult, RResult);
                reportDetailData.SProc.Add(SProc1);
                reportDetailData.DataSetType = typeof(AudiometryResult);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
          
        }

        /// <summary>
        /// Builds the parameter list in a fixed order: report and location ids, the organisational
        /// filters, ages, optional dates, org and location, the two header builders, three group
        /// ids, and for report 10039 the two ear results. Integer filters are clamped so that
        /// anything not above zero is sent as 0. Null strings become empty strings, and null dates
        /// are left out entirely.
        /// </summary>
        private List<ReportParameter> GetParameters(int Report, string ViewMode, int ExaminationType, int RoundGroup,
      int SubLocation, int Round, int Business, int Vertical, int CompanyGroup, int Company, int EmployeeGroup,
      int Contractor, int EmployeeTypeGroup, int EmployeeType, int EmployeeSubType, int Function,
      int DepartmentGroup, int Department, int Grade, int Designation, int JobTitle, string EmployeeCode,
      string AgeFrom, string AgeTo, int Gender, int Status, int MedicalAgency, string FromDate, string ToDate,
      int TargetGroup, string LResult, string RResult)
        {

            List<ReportParameter> ListReportParameter = new List<ReportParameter>();
            // One variable is reused for every entry. A new ReportParameter is created before each
            // Add, so no added entry is changed afterwards.
            ReportParameter param = null;
            param = new ReportParameter();
            param.Name = "@rReportId";
            param.Value = Report;
            // Most ids here keep their int value but are declared as DbType.String. Only the three
            // group ids near the end are declared Int32.
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rStoreLocationId";
            // The SubLocation argument, not the session's store location, fills this parameter.
            param.Value = SubLocation;
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rEmployeeCode";
            // A null code becomes an empty string, so the parameter is always present with a
            // non-null value.
            if (EmployeeCode == null)
            {
                param.Value = "";
            }
            else
            {
                param.Value = EmployeeCode;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rExaminationTypeId";
            param.Value = ExaminationType;
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rRoundGroupId";
            param.Value = RoundGroup;
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rRoundId";
            param.Value = Round;
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rFunctionId";
            // Clamping pattern used for every integer filter below: 7 stays 7, while 0 and -1 both
            // become 0. A negative id therefore reaches the procedure the same way as an
            // unselected 0.
            if (Function > 0)
            {
                param.Value = Function;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rDepartmentGroupId";
            if (DepartmentGroup > 0)
            {
                param.Value = DepartmentGroup;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rDepartmentId";
            if (Department > 0)
            {
                param.Value = Department;
            }
            else { param.Value = 0; }
            param.Type = DbType.String;
            ListReportParameter.Add(param);


            param = new ReportParameter();
            param.Name = "@rGradeId";
            if (Grade > 0)
            {
                param.Value = Grade;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rDesignationId";
            if (Designation > 0)
            {
                param.Value = Designation;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rJobTitleId";
            if (JobTitle > 0)
            {
                param.Value = JobTitle;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rEmployeeTypeId";
            if (EmployeeType > 0)
            {
                param.Value = EmployeeType;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rCompanyId";
            if (Company > 0)
            {
                param.Value = Company;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            // The Business argument is sent under the name @rSectorId. A search for a business
            // parameter will not find it.
            param.Name = "@rSectorId";
            if (Business > 0)
            {
                param.Value = Business;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rVerticalId";
            if (Vertical > 0)
            {
                param.Value = Vertical;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            // CompanyGroup follows the same clamp and is sent separately from @rCompanyId, so both
            // levels can be filtered at once.
            param.Name = "@rCompanyGroupId";
            if (CompanyGroup > 0)
            {
                param.Value = CompanyGroup;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rMedicalAgencyId";
            if (MedicalAgency > 0)
            {
                param.Value = MedicalAgency;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rTargetGroupId";
            if (TargetGroup > 0)
            {
                param.Value = TargetGroup;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rContractorId";
            if (Contractor > 0)
            {
                param.Value = Contractor;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rGenderId";
            if (Gender > 0)
            {
                param.Value = Gender;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rStatusId";
            if (Status > 0)
            {
                param.Value = Status;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rAgeFrom";
            param.Name = "@rAgeFrom";
            // Ages are passed on as the raw text given, without parsing, and null becomes an empty
            // string. Any range check is left to the procedure.
            if (AgeFrom == null)
            {
                param.Value = "";
            }
            else
            {
                param.Value = AgeFrom;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rAgeTo";
            if (AgeTo == null)
            {
                param.Value = "";
            }
            else
            {
                param.Value = AgeTo;
            }
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            // Each date is added only when it is non-null, so a missing date leaves the parameter
            // out rather than sending an empty value. An empty string is still non-null and
            // reaches Convert.ToDateTime, which throws FormatException for text it cannot parse.
            if (FromDate != null)
            {
                param = new ReportParameter();
                param.Name = "@rFromDate";
                // The input is parsed with the current culture and rewritten in year, month, day
                // order. In a custom .NET format string, '/' is replaced by the culture's date
                // separator. The value is stored as a string, even though the declared type is
                // DbType.DateTime.
                param.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                param.Type = DbType.DateTime;
                ListReportParameter.Add(param);
            }
            if (ToDate != null)
            {
                param = new ReportParameter();
                param.Name = "@rToDate";
                param.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                param.Type = DbType.DateTime;
                ListReportParameter.Add(param);
            }



            param = new ReportParameter();
            param.Name = "@rOrgId";
            // The organisation always comes from the signed-in user's profile, whatever filters
            // were chosen.
            param.Value = SecuritySession.UserProfile.OrgId;
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rLocationId";
            // RoundGroupWithLocationEnable decides where the location comes from. When it is set,
            // the location is looked up from the chosen sub location. Otherwise the session user's
            // own location is used.
            if (RoundGroupWithLocationEnable == true)
            {
                // GetParameters is synchronous, so the async lookup is blocked on with
                // GetAwaiter().GetResult(). This holds the request thread until the lookup
                // finishes, and rethrows its exception directly rather than wrapping it in an
                // AggregateException.
                param.Value = GetLocationId(SubLocation.ToString()).GetAwaiter().GetResult();
            }
            else
            {
                param.Value = SecuritySession.UserProfile.LocationId;
            }


            param.Type = DbType.String;
            ListReportParameter.Add(param);

            // Null dates are turned into empty strings because stringbuilder calls ToString() on
            // them and skips empty values. This call must come before the two reads below, since
            // it is what fills builder1 and builder2. The returned reference is stored in builder,
            // but the parameters read the two members directly.
            StringBuilder builder = stringbuilder((FromDate ?? ""), (ToDate ?? ""));
            param = new ReportParameter();
            param.Name = "@rBuilder1";
            // The odd-numbered header lines (first, third, and so on) go out as HTML text in this
            // parameter.
            param.Value = builder1.ToString();
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rBuilder2";
            // The even-numbered header lines go out here, so the report can show the filters in
            // two columns.
            param.Value = builder2.ToString();
            param.Type = DbType.String;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rEmployeeTypeGroupId";
            if (EmployeeTypeGroup > 0)
            {
                param.Value = EmployeeTypeGroup;
            }
            else
            {
                param.Value = 0;
            }
            // These last three group ids are declared Int32, unlike the String type used for the
            // earlier ids. The same clamp to 0 applies.
            param.Type = DbType.Int32;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rEmployeeSubTypeId";
            if (EmployeeSubType > 0)
            {
                param.Value = EmployeeSubType;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.Int32;
            ListReportParameter.Add(param);

            param = new ReportParameter();
            param.Name = "@rEmployeeGroupId";
            if (EmployeeGroup > 0)
            {
                param.Value = EmployeeGroup;
            }
            else
            {
                param.Value = 0;
            }
            param.Type = DbType.Int32;
            ListReportParameter.Add(param);

            // The left and right ear result filters are sent only for report 10039. No other
            // report id gets these two parameters.
            if (Report == 10039)
            {
                param = new ReportParameter();
                param.Name = "@rLResult";
                if (LResult == null)
                {
                    // '0' is a char literal, so the value is a boxed char rather than the string
                    // "0". The declared type is still DbType.String.
                    param.Value = '0';
                }
                else
                {
                    param.Value = LResult;
                }
                param.Type = DbType.String;
                ListReportParameter.Add(param);

                param = new ReportParameter();
                param.Name = "@rRResult";
                if (RResult == null)
                {
                    param.Value = '0';
                }
                else
                {
                    param.Value = RResult;
                }
                param.Type = DbType.String;
                ListReportParameter.Add(param);

            }

            // Only the dates and the two ear results are optional. Every other parameter is
            // present on every call.
            return ListReportParameter;
        }
        /// <summary>
        /// Displays parameters 
        /// </summary>
        private StringBuilder stringbuilder(string FromDate, string ToDate)
        {
            // i counts the lines written so far, and odd or even picks the column. Example with
            // examination type, round and grade set and nothing else: examination type makes i=1
            // and goes to builder1, round makes i=2 and goes to builder2, and grade makes i=3 and
            // goes to builder1.
            int i = 0;
            
            // A field is shown only when it is above zero, matching the clamp in GetParameters.
            // The raw numeric id is printed, not a display name.
            if (ExaminationType > 0)
            {
                i = i + 1;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Examination Type : </b>" + ExaminationType.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Examination Type : </b>" + ExaminationType.ToString() + "<br>");
                }
            }
            if (RoundGroup > 0)
            {
                i = i + 1;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Round Group : </b>" + RoundGroup.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Round Group : </b>" + RoundGroup.ToString() + "<br>");
                }
            }
            // The header reads the SubLocationId member, while the procedure parameter takes the
            // SubLocation argument passed to GetParameters.
            if (SubLocationId > 0)
            {
                i = i + 1;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Sub Location : </b>" + SubLocationId.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Sub Location : </b>" + SubLocationId.ToString() + "<br>");
                }
            }
            if (Round > 0)
            {
                i = i + 1;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Round : </b>" + Round.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Round : </b>" + Round.ToString() + "<br>");
                }
            }
            // Filter appears only in this header. GetParameters sends no matching parameter.
            if (Filter > 0)
            {
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Status : </b>" + Status.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Status : </b>" + Status.ToString() + "<br>");
                }
            }
            // Text fields are checked for null only, so an empty string still adds a label with
            // nothing after it and still moves the column counter.
            if (EmployeeCode != null)
            {
                i = i + 1;
                if (i % 2 != 0)
                {
                    // Free text is HTML-encoded because the builders hold markup that the report
                    // renders. The numeric ids above need no encoding.
                    builder1.Append("<b>Employee Code : </b>" + WebUtility.HtmlEncode(EmployeeCode) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Employee Code : </b>" + WebUtility.HtmlEncode(EmployeeCode) + "<br>");
                }
            }
            if (AgeFrom != null)
            {
                i = i + 1;
                if (i % 2 != 0)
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
                i = i + 1;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Age To : </b>" + WebUtility.HtmlEncode(AgeTo) + "<br>");
                }
                else
                {
                    builder2.Append("<b>Age To : </b>" + WebUtility.HtmlEncode(AgeTo) + "<br>");
                }
            }
            // ToString() on a string returns the same string and would throw on null, which is why
            // GetParameters passes empty strings instead. The date is shown as the user typed it,
            // not in the reformatted value sent as @rFromDate.
            if (!string.IsNullOrEmpty(FromDate.ToString()))
            {
                i = i + 1;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date : </b>" + WebUtility.HtmlEncode(FromDate) + "<br>");
                }
            }
            // Same rule as From Date: an empty string from the caller skips this line and leaves i
            // unchanged.
            if (!string.IsNullOrEmpty(ToDate.ToString()))
            {
                i = i + 1;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + WebUtility.HtmlEncode(ToDate) + "<br>");
                }
            }

            // Only builder1 is returned. The even-numbered lines stay in the builder2 member,
            // where GetParameters reads them.
            return builder1;
        }
        /// <summary>
        /// A Razor Pages POST handler, reached by requests with
        /// handler=ChangeExaminationtypeDropDown. The JSON body is bound to a dynamic object, whose
        /// SubLocation and ExaminationType members are read below.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] dynamic Obj)
        {
            string json = Obj.ToString();
            // These defaults stay in place when the view service does not report OK. The status
            // lookup then runs with 0, 0 and an empty employee code.
            int SubLocations = 0;
            int ExaminationType = 0;
            string EmployeeCode = "";
            ViewService = this.GetViewService();
            // The four values are appended to ViewService.Param in this order before GetData runs.
            ViewService.Param.AddRange(new object[] { 0, Obj.SubLocation, Obj.ExaminationType, 2 });
            // The service's message status is checked first. Only an OK status leads to reading
            // rows.
            if (ViewService.Message.StatusCode == HttpStatusCode.OK)
            {
                dynamic list = await ViewService.GetData(Results);
                // Rows are read by position: the first row's Id is the sub location and the second
                // row's Id is the examination type. The code assumes at least two rows come back.
                SubLocations = list[0].Id;
                ExaminationType = list[1].Id;
            }

            // Passes the session user id as text, the session id, the WorkitemStatus object, the
            // two resolved ids and an empty employee code. The JSON returned below carries
            // whatever WorkitemStatus holds once this awaited call completes.
            await new Helpers.OccupationalMedicalExamination().GetWorkitemStatus(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString(), LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, OccupationalMedicalExamination.WorkitemStatus, SubLocations, ExaminationType, EmployeeCode);
            // The projection initializer names the anonymous property after the member, so the
            // response has a single WorkitemStatus field.
            var resultContent = new
            {
                OccupationalMedicalExamination.WorkitemStatus,
            };
            return new JsonResult(resultContent);
        }

    }
}
