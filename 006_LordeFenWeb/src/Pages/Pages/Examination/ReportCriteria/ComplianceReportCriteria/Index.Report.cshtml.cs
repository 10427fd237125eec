/*
 * Builds the description of a single PDF report run for the compliance report criteria page.
 * GetReportDetail chooses a report id, a stored procedure, a result table name, a dataset type and
 * a page orientation from the requested format group and the report id looked up for the user's
 * location. It then attaches the parameter list that GetParameters builds from the filter values.
 * Both methods read the signed-in user's profile from SecuritySession for location, store
 * location, organisation and user ids, so a session with a loaded profile must exist before either
 * runs. The caller supplies a ReportDetail and reads the result from it afterwards, because
 * GetReportDetail fills that object in place and returns only a Task.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.Extensions.Options;
using System.Data;
using System.Text;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Fills reportDetailData in place. Report is the format group id the user picked. The rest
        /// are filter values passed straight to GetParameters. The if/else chain is ordered, and
        /// the first matching test wins. Because tests mix the format group with the looked-up Id,
        /// moving a branch changes which layout some ids get. If no branch matches, the procedure
        /// name, table name and dataset fields are left as they were, but a ReportSProc is still
        /// added with parameters.
        /// </summary>
        public async Task GetReportDetail(ReportDetail reportDetailData, int Report, string ViewMode, int ExaminationType,
            int Round, int ProcessType, int Business, int Vertical, int CompanyGroup, int Company, int EmployeeGroup,
            int Contractor, int EmployeeTypeGroup, int EmployeeType, int EmployeeSubType, int Function, int DepartmentGroup,
            int Department, int Grade, int Designation, int JobTitle, string EmployeeCode, string AgeFrom, string AgeTo,
            int Gender, int Status, int MedicalAgency, string FromDate, string ToDate, int TargetGroup)
        {
            // Any exception is logged through Serilog and not rethrown. This includes a parse
            // failure, a missing profile, a failed id lookup or a bad date in GetParameters. The
            // caller then holds a partly filled reportDetailData with no signal other than the
            // log.
            try
            {
                // The lookup key is the user's location, store location and the format group. Each
                // id is converted to text and parsed back, so a profile value that is not a whole
                // number throws FormatException into the catch below. Report is narrowed to short
                // to fit ReportFormatGroupId.
                ReportFormatGroupMaster ReportFormatGroupMasterData = new ReportFormatGroupMaster
                {
                    LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString()),
                    StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()),
                    ReportFormatGroupId = (short)Report
                };


                // This looked-up id is what most later conditions test. Several branches look it
                // up again with the same key, and others replace it with a fixed id.
                reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                // Store location is copied onto the detail as well as sent as a parameter, so both
                // reflect the same profile value.
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                // A fresh list is created on every call, so any SProc entries already on
                // reportDetailData are discarded. This call adds exactly one entry at the end.
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc ReportSProcData = new ReportSProc();

                // This test runs first, so group 13 or any of the four listed ids always gets the
                // portrait Form0 layout. For example, group 4 with looked-up id 20562 lands here
                // and never reaches the group 4 periodic branch.
                if (ReportFormatGroupMasterData.ReportFormatGroupId == 13 || reportDetailData.Id == 20562
                    || reportDetailData.Id == 20565 || reportDetailData.Id == 20601 || reportDetailData.Id == 20602)
                {
                    reportDetailData.DataSetName = "Form0";
                    // The id is looked up again with the same key, so it normally equals the value
                    // already tested above.
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    ReportSProcData.Name = "[sExamination].[pRptForm0]";
                    ReportSProcData.TableName = "pRptForm0";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.Form0);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if ((ReportFormatGroupMasterData.ReportFormatGroupId == 4) && (reportDetailData.Id != 20555) && (reportDetailData.Id != 20586)
                    && (reportDetailData.Id != 20598) && (reportDetailData.Id != 20578)
                    || (ReportFormatGroupMasterData.ReportFormatGroupId == 20))
                {
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    reportDetailData.DataSetName = "PeriodicForm";
                    ReportSProcData.Name = "[sExamination].[pRptPeriodicForm]";
                    ReportSProcData.TableName = "pRptPeriodicForm";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PeriodicForm);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 3)
                {
                    // Within group 3, the looked-up id alone decides between the detailed and the
                    // plain pre-employment procedure.
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);

                    // Only id 20684 gets the WithDetails procedure and dataset type. Every other
                    // group 3 id falls to the plain form below, with the same DataSetName.
                    if (reportDetailData.Id == 20684)
                    {
                        reportDetailData.DataSetName = "PreEmployeementForm";
                        ReportSProcData.Name = "[sExamination].[pRptPreEmployeementFormWithDetails]";
                        ReportSProcData.TableName = "pRptPreEmployeementFormWithDetails";
                        reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PreEmployeementFormWithDetails);
                        reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                    }
                    else
                    {
                        reportDetailData.DataSetName = "PreEmployeementForm";
                        ReportSProcData.Name = "[sExamination].[pRptPreEmployeementForm]";
                        ReportSProcData.TableName = "pRptPreEmployeementForm";
                        reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PreEmployeementForm);
                        reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                    }
                }
                else if (reportDetailData.Id == 10023)
                {
                    reportDetailData.Id = 10023;
                    ReportSProcData.Name = "[sExamination].[pRptAccidentWithInjuryAnnexure]";
                    ReportSProcData.TableName = "pRptAccidentWithInjuryAnnexure";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Safety.Incident.AccidentWithInjuryAnnexure);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if ((ReportFormatGroupMasterData.ReportFormatGroupId == 5) && reportDetailData.Id != 20604)
                {
                    reportDetailData.Id = 10021;
                    reportDetailData.DataSetName = "AccidentWithInjuryForm";
                    ReportSProcData.Name = "[sExamination].[pRptAccidentWithInjuryForm]";
                    ReportSProcData.TableName = "pRptAccidentWithInjuryForm";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Safety.Incident.AccidentWithInjuryForm);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 6)
                {
                    reportDetailData.DataSetName = "AccidentWithoutInjuryForm";
                    // Group 6 always gets the fixed id 10022, replacing the looked-up value.
                    reportDetailData.Id = 10022;
                    ReportSProcData.Name = "[sExamination].[pRptAccidentWithoutInjuryForm]";
                    ReportSProcData.TableName = "pRptAccidentWithoutInjuryForm";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Safety.Incident.AccidentWithoutInjuryForm);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if (reportDetailData.Id == 20604)
                {
                    reportDetailData.Id = 20604;
                    reportDetailData.DataSetName = "AccidentWithInjuryForm";
                    ReportSProcData.Name = "[sExamination].[pRptAccidentWithInjuryForm]";
                    ReportSProcData.TableName = "pRptAccidentWithInjuryForm";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Safety.Incident.AccidentWithInjuryForm);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 9)
                {
                    // Group 9 uses the full health card procedure. GetParameters also adds the
                    // audiometry flag for Report 9, and that value is always the same group
                    // number.
                    reportDetailData.DataSetName = "HealthCardFull";
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    ReportSProcData.Name = "[sExamination].[pRptFullHealthCardGet]";
                    ReportSProcData.TableName = "pRptFullHealthCardGet";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.HealthCardFull);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 2)
                {
                    // Group 2 uses the small card procedure. Its dataset type comes from a
                    // different namespace than most other branches.
                    reportDetailData.DataSetName = "HealthCardSmall";
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    ReportSProcData.Name = "[sExamination].[pRptSmallCardMain]";
                    ReportSProcData.TableName = "pRptSmallCardMain";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.ReportDatasets.ClinicalInformation.Examination.HealthCardSmall);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 18)
                {
                    // Group 18 is matched by group only, so every id looked up for it shares this
                    // fitness list layout.
                    reportDetailData.DataSetName = "FitnessList";
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    ReportSProcData.Name = "[sExamination].[pRptFitnessList]";
                    ReportSProcData.TableName = "pRptFitnessList";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.FitnessList);
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if (reportDetailData.Id == 10026)
                {
                    reportDetailData.Id = 10026;
                    ReportSProcData.Name = "[sExamination].[pRptDiagnosisSummary]";
                    ReportSProcData.TableName = "pRptDiagnosisSummary";
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if ((ReportFormatGroupMasterData.ReportFormatGroupId == 7)
                    && (reportDetailData.Id != 20578) || (reportDetailData.Id == 20626) || (reportDetailData.Id == 20672) || (reportDetailData.Id == 20665))
                {
                    if (reportDetailData.Id == 20626)
                    {
                        // Reassigning the same id leaves it unchanged. It keeps this case parallel
                        // with the fixed-id branches.
                        reportDetailData.Id = 20626;
                        reportDetailData.DataSetName = "PeriodicForm_L";
                        ReportSProcData.Name = "[sExamination].[pRptPeriodicForm_L]";
                        ReportSProcData.TableName = "pRptPeriodicForm_L";
                        reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PeriodicForm_L);
                        reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    }
                    else if (reportDetailData.Id == 20672)
                    {
                        reportDetailData.Id = 20672;
                        reportDetailData.DataSetName = "PeriodicForm_L";
                        ReportSProcData.Name = "[sExamination].[pRptPeriodicForm_L]";
                        ReportSProcData.TableName = "pRptPeriodicForm_L";
                        reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PeriodicForm_L);
                        reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    }
                    else if (reportDetailData.Id == 20702)
                    {
                        // The 20702 case is reached only for group 7, because the outer test does
                        // not list 20702.
                        reportDetailData.Id = 20702;
                        reportDetailData.DataSetName = "PeriodicForm_L";
                        // A different procedure name is used, but the result table name stays
                        // pRptPeriodicForm_L. Its rows therefore load under the same table name
                        // and dataset type as the other landscape periodic forms.
                        ReportSProcData.Name = "[sExamination].[pRptPeriodicForm_L_ZalnoTro]";
                        ReportSProcData.TableName = "pRptPeriodicForm_L";
                        reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PeriodicForm_L);
                        reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    }
                    else
                    {
                        // Any other id in this branch is looked up again and gets the standard
                        // periodic form. The orientation is landscape, unlike the portrait
                        // periodic form used for groups 4 and 20.
                        reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                        reportDetailData.DataSetName = "PeriodicForm";
                        ReportSProcData.Name = "[sExamination].[pRptPeriodicForm]";
                        ReportSProcData.TableName = "pRptPeriodicForm";
                        reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PeriodicForm);
                        reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                    }
                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 8)
                {
                    // Group 8 uses the same procedure and dataset as the plain group 3 form, but
                    // landscape instead of portrait.
                    reportDetailData.Id = await commonFunction.GetReportId(ReportFormatGroupMasterData);
                    ReportSProcData.Name = "[sExamination].[pRptPreEmployeementForm]";
                    reportDetailData.DataSetName = "PreEmployeementForm";
                    ReportSProcData.TableName = "pRptPreEmployeementForm";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PreEmployeementForm);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }
                else if (reportDetailData.Id == 20555)
                {
                    // Reached for 20555 when the group is not 7, since the group 4 branch excludes
                    // 20555 and group 7 catches it first.
                    reportDetailData.Id = 20555;
                    reportDetailData.DataSetName = "PeriodicForm_L";
                    ReportSProcData.Name = "[sExamination].[pRptPeriodicForm_L]";
                    ReportSProcData.TableName = "pRptPeriodicForm_L";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PeriodicForm_L);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }
                else if (reportDetailData.Id == 20578)
                {
                    // 20578 is excluded from both the group 4 and the group 7 tests, so it always
                    // lands here unless the group is 13, 3, 6, 9, 2, 18 or 8. Those tests come
                    // first and match on group alone.
                    reportDetailData.Id = 20578;
                    reportDetailData.DataSetName = "PeriodicForm_L";
                    ReportSProcData.Name = "[sExamination].[pRptPeriodicForm_L]";
                    ReportSProcData.TableName = "pRptPeriodicForm_L";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PeriodicForm_L);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }
                else if (reportDetailData.Id == 20576)
                {
                    // Tested only on the looked-up id. A 20576 from group 4 or 7 is claimed by
                    // those earlier branches instead.
                    reportDetailData.Id = 20576;
                    reportDetailData.DataSetName = "PeriodicForm";
                    ReportSProcData.Name = "[sExamination].[pRptPeriodicForm]";
                    ReportSProcData.TableName = "pRptPeriodicForm";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.PeriodicForm);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }
                else if (reportDetailData.Id == 20586 || reportDetailData.Id == 20598)
                {
                    // Both inner cases reassign the value already held, so Id is unchanged
                    // whichever of the two it is.
                    if (reportDetailData.Id == 20586)
                    {
                        reportDetailData.Id = 20586;
                    }
                    else if (reportDetailData.Id == 20598)
                    {
                        reportDetailData.Id = 20598;
                    }
                    reportDetailData.DataSetName = "PeriodicForm";
                    ReportSProcData.Name = "[sExamination].[pRptPeriodicForm]";
                    ReportSProcData.TableName = "pRptPeriodicForm";
                    // The PeriodicForm type here comes from a different namespace than the group 4
                    // and group 7 periodic branches, although the procedure and table name are the
                    // same.
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination.PeriodicForm);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }
                else if (ReportFormatGroupMasterData.ReportFormatGroupId == 22)
                {
                    // Group 22 always gets the fixed id 20594 and the FormJ procedure.
                    // GetParameters sends group 22 only the short parameter list.
                    reportDetailData.Id = 20594;
                    ReportSProcData.Name = "[sExamination].[pRptFormJ]";
                    reportDetailData.DataSetName = "FormJ";
                    ReportSProcData.TableName = "pRptFormJ";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination.FormJ);
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }

                // Parameters are built for every call, including one where no branch matched. A
                // date that fails to parse throws from here, so the SProc is then never added.
                ReportSProcData.Parameters = GetParameters(Report, ViewMode, ExaminationType, Round, ProcessType, Business, Vertical,
                    CompanyGroup, Company, EmployeeGroup, Contractor, EmployeeTypeGroup, EmployeeType, EmployeeSubType, Function, DepartmentGroup,
                    Department, Grade, Designation, JobTitle, EmployeeCode, AgeFrom, AgeTo, Gender, Status, MedicalAgency, FromDate, ToDate, TargetGroup);
                // The single stored procedure entry is added only after its parameters are set.
                reportDetailData.SProc.Add(ReportSProcData);
                // Output type is always PDF, whichever branch was taken.
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns the parameters in a fixed order. For Report 5, 6 and 22 the list is short:
        /// report id, store location and optional dates. Every other Report gets the full list of
        /// filters, plus extra entries for Report 9 and 10026. Non-positive numeric filters are
        /// sent as 0, and null text filters as empty strings, so the procedures always receive a
        /// value for each such parameter.
        /// </summary>
        private List<ReportParameter> GetParameters(int Report, string ViewMode, int ExaminationType,
            int Round, int ProcessType, int Business, int Vertical, int CompanyGroup, int Company, int EmployeeGroup,
            int Contractor, int EmployeeTypeGroup, int EmployeeType, int EmployeeSubType, int Function, int DepartmentGroup,
            int Department, int Grade, int Designation, int JobTitle, string EmployeeCode, string AgeFrom, string AgeTo,
            int Gender, int Status, int MedicalAgency, string FromDate, string ToDate, int TargetGroup)
        {
            List<ReportParameter> ListReportParameters = new();
            ReportParameter reportParameter = null;

            // Compares the decimal text of Report. For these positive values this matches
            // comparing the integers. The three values line up with the groups 5, 6 and 22 handled
            // above.
            if (Report.ToString() == "5" || Report.ToString() == "6" || Report.ToString() == "22")
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rReportId";
                reportParameter.Value = Report;
                reportParameter.Type = DbType.String;
                ListReportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rStoreLocationId";
                reportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
                reportParameter.Type = DbType.String;
                ListReportParameters.Add(reportParameter);

                // Each date is sent only when not null. Convert.ToDateTime parses with the current
                // culture and throws FormatException on an empty or unparsable string.
                if (FromDate != null)
                {
                    reportParameter = new ReportParameter();
                    reportParameter.Name = "@rFromDate";
                    // The date is turned back into text before sending. In a custom format the '/'
                    // is the culture's date separator, so the text may not contain slashes under
                    // every culture.
                    reportParameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                    reportParameter.Type = DbType.DateTime;
                    ListReportParameters.Add(reportParameter);
                }
                if (ToDate != null)
                {
                    reportParameter = new ReportParameter();
                    reportParameter.Name = "@rToDate";
                    reportParameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                    reportParameter.Type = DbType.DateTime;
                    ListReportParameters.Add(reportParameter);
                }

                // Returning here keeps groups 5, 6 and 22 from receiving any of the filter
                // parameters below.
                return ListReportParameters;
            }

            // For Report 9 the audiometry flag is taken from the page's AudiometryGraph value. It
            // is placed first in the list, ahead of @rReportId.
            if (Report.ToString() == "9")
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rConfigration_Audio";
                reportParameter.Value = AudiometryGraph;
                reportParameter.Type = DbType.Boolean;
                ListReportParameters.Add(reportParameter);
            }

            // From here the full list is built. @rReportId and @rStoreLocationId repeat the two
            // entries of the short list.
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rReportId";
            reportParameter.Value = Report;
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rStoreLocationId";
            reportParameter.Value = SecuritySession.UserProfile.StoreLocationId;
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rEmployeeCode";
            // A null employee code is sent as an empty string. Any other value, including
            // whitespace, passes through unchanged.
            if (EmployeeCode == null)
            {
                reportParameter.Value = "";
            }
            else
            {
                reportParameter.Value = EmployeeCode;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rExaminationTypeId";
            // Any non-positive filter becomes 0. For example, -1 is sent as 0 and 7 as 7. The same
            // pattern repeats for the id filters below.
            if(ExaminationType>0)
            {
                reportParameter.Value = ExaminationType;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.Int32;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rRoundId";
            // Round is passed as given with no clamping, so a negative round reaches the procedure
            // unchanged.
            reportParameter.Value = Round;
            reportParameter.Type = DbType.Int32;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rFunctionId";
            if (Function > 0)
            {
                reportParameter.Value = Function;
            }
            else
            {
                reportParameter.Value = 0;
            }
            // Most id filters carry integer values but declare DbType.String. Only the examination
            // type, round, process type, org and location use Int32.
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rDepartmentGroupId";
            if(DepartmentGroup>0)
            {
                reportParameter.Value = DepartmentGroup;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rDepartmentId";
            if (Department > 0)
            {
                reportParameter.Value = Department;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rGradeId";
            if(Grade > 0)
            {
                reportParameter.Value = Grade;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rDesignationId";
            if(Designation>0)
            {
                reportParameter.Value = Designation;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rJobTitleId";
            if(JobTitle>0)
            {
                reportParameter.Value = JobTitle;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rEmployeeTypeId";
            if (EmployeeType > 0)
            {
                reportParameter.Value = EmployeeType;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rCompanyId";
            if (Company > 0)
            {
                reportParameter.Value = Company;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            // The Business argument feeds the parameter named @rSectorId.
            reportParameter.Name = "@rSectorId";
            if (Business > 0)
            {
                reportParameter.Value = Business;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rVerticalId";
            if (Vertical > 0)
            {
                reportParameter.Value = Vertical;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rCompanyGroupId";
            if(CompanyGroup>0)
            {
                reportParameter.Value = CompanyGroup;
            }
            else
            {
                reportParameter.Value = 0 ;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rMedicalAgencyId";
            if(MedicalAgency >0)
            {
                reportParameter.Value = MedicalAgency;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rTargetGroupId";
            if (TargetGroup > 0)
            {
                reportParameter.Value = TargetGroup;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rProcessTypeId";
            if (ProcessType > 0)
            {
                reportParameter.Value = ProcessType;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.Int32;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rContractorId";
            if (Contractor > 0)
            {
                reportParameter.Value = Contractor;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rGenderId";
            // Gender and Status use the reversed test with the same result: zero or below becomes
            // 0. Both are declared Int16 rather than String.
            if (Gender <= 0)
            {
                reportParameter.Value = 0;
            }
            else
            {
                reportParameter.Value = Gender;
            }
            reportParameter.Type = DbType.Int16;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rStatusId";
            if (Status <= 0)
            {
                reportParameter.Value = 0;
            }
            else
            {
                reportParameter.Value = Status;
            }
            reportParameter.Type = DbType.Int16;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rAgeFrom";
            // Ages travel as text. A null bound becomes an empty string and any other text passes
            // through without range checks, so "60" to "20" is sent as given.
            if (AgeFrom == null)
            {
                reportParameter.Value = "";
            }
            else
            {
                reportParameter.Value = AgeFrom;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rAgeTo";
            if (AgeTo == null)
            {
                reportParameter.Value = "";
            }
            else
            {
                reportParameter.Value = AgeTo;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            // Same rule as in the short list: each date is added only when not null and is
            // reformatted as text before sending.
            if (FromDate != null)
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rFromDate";
                reportParameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                reportParameter.Type = DbType.DateTime;
                ListReportParameters.Add(reportParameter);
            }
            if (ToDate != null)
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rToDate";
                reportParameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                reportParameter.Type = DbType.DateTime;
                ListReportParameters.Add(reportParameter);
            }

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rOrgId";
            // Organisation and location are read straight from the profile here, without the parse
            // step used in GetReportDetail.
            reportParameter.Value = SecuritySession.UserProfile.OrgId;
            reportParameter.Type = DbType.Int32;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rLocationId";
            reportParameter.Value = SecuritySession.UserProfile.LocationId;
            reportParameter.Type = DbType.Int32;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            // These three group filters come after location, so any code matching by position must
            // keep this order.
            reportParameter.Name = "@rEmployeeTypeGroupId";
            if (EmployeeTypeGroup > 0)
            {
                reportParameter.Value = EmployeeTypeGroup;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rEmployeeSubTypeId";
            if (EmployeeSubType > 0)
            {
                reportParameter.Value = EmployeeSubType;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rEmployeeGroupId";
            if (EmployeeGroup > 0)
            {
                reportParameter.Value = EmployeeGroup;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            ListReportParameters.Add(reportParameter);

            // Report is the format group argument, so this block runs only when the caller passes
            // 10026 as the group. It then adds the two builder parameters and repeats three group
            // parameters under the same names with Int32 type. The list then holds two entries
            // each for @rEmployeeTypeGroupId, @rEmployeeSubTypeId and @rEmployeeGroupId.
            if (Report == 10026)
            {
                // The stringbuilder helper is called with the date range before the builder1 and
                // builder2 members are read below.
                StringBuilder stringbuilder1 = stringbuilder(FromDate, ToDate);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rBuilder1";
                reportParameter.Value = builder1.ToString();
                reportParameter.Type = DbType.String;
                ListReportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rBuilder2";
                reportParameter.Value = builder2.ToString();
                reportParameter.Type = DbType.String;
                ListReportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rEmployeeTypeGroupId";
                if (EmployeeTypeGroup > 0)
                {
                    reportParameter.Value = EmployeeTypeGroup;
                }
                else
                {
                    reportParameter.Value = 0;
                }
                reportParameter.Type = DbType.Int32;
                ListReportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rEmployeeSubTypeId";
                if (EmployeeSubType > 0)
                {
                    reportParameter.Value = EmployeeSubType;
                }
                else
                {
                    reportParameter.Value = 0;
                }
                reportParameter.Type = DbType.Int32;
                ListReportParameters.Add(reportParameter);

                reportParameter = new ReportParameter();
                reportParameter.Name = "@rEmployeeGroupId";
                if (EmployeeGroup > 0)
                {
                    reportParameter.Value = EmployeeGroup;
                }
                else
                {
                    reportParameter.Value = 0;
                }
                reportParameter.Type = DbType.Int32;
                ListReportParameters.Add(reportParameter);
            }
            // The list always ends with @rEmployeeGroupId, or with the three repeated group
            // parameters when Report is 10026.
            return ListReportParameters;
        }
    }
}
