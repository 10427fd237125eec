/*
 * Reads and writes diet consultation records, with their day-by-day and meal-by-meal plan rows, in
 * SQL Server, and emails a rendered plan to an employee. Every database call passes typed
 * parameters to a stored procedure or to one parameterized query, through a connection helper
 * built from the injected connection-string options. The detail readers build a three-level tree:
 * consultation headers first, then day rows fetched for each consultation, then meal rows fetched
 * for each day. Saving goes the other way and flattens that tree into three XML strings sent in
 * one stored procedure call. Delete and save log failures and return 0, while every other method
 * logs and rethrows.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.DietPlannerDA
{
    /// <summary>
    /// Keeps no per-call state beyond the three injected dependencies, and each helper property
    /// below builds a new object on every access, so calls share nothing but those dependencies.
    /// </summary>
    public class DietConsultationDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appSettings;
        /// <summary>
        /// Each read of this property constructs a new clConn from the connection options, so a
        /// method that touches it several times (once per parameter and once for the call) works
        /// with several separate instances.
        /// </summary>
        private clConn clConnObj => new clConn(_strConnectionString);
        public DietConsultationDB(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration, IOptions<AppSettings> _appSettings)
        {
            _strConnectionString = strConnectionString;
            this.configuration = configuration;
            this.appSettings = _appSettings;
        }

        /// <summary>
        /// Returns a new employee data-access object on each access; MailUploadedPDF uses it to
        /// look up the employee's company email.
        /// </summary>
        public EmployeeDetailsDB DBObject
        {
            get { return new EmployeeDetailsDB(_strConnectionString); }
        }

        /// <summary>
        /// Builds a new notification helper on each access from the same connection options plus
        /// configuration and app settings; MailUploadedPDF sends mail through it.
        /// </summary>
        public AlertNotification SMSHelperObject
        {
            get { return new AlertNotification(_strConnectionString, configuration, this.appSettings); }
        }

        //Get Diet Plan List
        public async Task<List<Core.Business.FrontOfficeBE.CommonIDTitle<string, string>>> GetDietPlanList(DietPlan Master)
        {
            try
            {
                // Inline parameterized query that returns only Id and Title of plan master rows
                // for the caller's organisation and store location; IsObsolete is bound to false
                // so obsolete plans are left out.
                var strSQL = "Select Id,Title from [sSupport].[tDietPlannerMaster] where OrgId=@rOrgId and StoreLocationId = @rStoreLocationId and IsObsolete = @rIsObsolete";

                var sqlParameters = new[] {
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, Master.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, Master.StoreLocationId.ToString())
                  };
                // Rows map into CommonIDTitle<string, string> items, and an empty list comes back
                // when no plan matches.
                return (await clConnObj.ExecuteSQLAsync<Core.Business.FrontOfficeBE.CommonIDTitle<string, string>>(strSQL, CommandType.Text, sqlParameters)).ToList();

            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown unchanged, so callers still receive
                // the original error.
                Serilog.Log.Error(ex, ex.Message);

                throw;
            }
        }

        //Diet Consultant Detail Get by Id
        public async Task<List<DietConsultation>> GetDietConsultationById(DietConsultation dietConsultation)
        {
            // Output list: header rows read from the database are copied into new objects here
            // rather than returned directly.
            List<DietConsultation> ResultdietConsultations = new List<DietConsultation>();
            List<DietConsultation> dietConsultations = new List<DietConsultation>();
            try
            {
                // Uses the same stored procedure as GetDietConsultation, but this call also
                // filters by Number and sends a null Number as an empty string.
                dietConsultations = (await clConnObj.ExecuteSQLAsync<DietConsultation>("[sSupport].[pDietConsultationGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, dietConsultation.Id.ToString()),
                             clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, dietConsultation.EmployeeId.ToString()),
                             clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, dietConsultation.Number ?? string.Empty),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, 4, dietConsultation.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dietConsultation.StoreLocationId.ToString()))).ToList();

                // For each header, the day rows and then each day's meal rows come from separate
                // calls. A consultation with 7 days costs 8 more database calls: one for its days
                // and one per day for its meals.
                foreach (var item in dietConsultations)
                {
                    // Copies the header fields into a fresh object. DoctorId, UserId and DocHtml
                    // are not among the fields copied.
                    DietConsultation diet = new DietConsultation();
                    diet.Id = item.Id;
                    diet.Number = item.Number;
                    diet.EmployeeId = item.EmployeeId;
                    diet.DoctorName = item.DoctorName;
                    diet.UserName = item.UserName;
                    diet.ConsultationDate = item.ConsultationDate;
                    diet.PlannerTypeId = item.PlannerTypeId;
                    diet.DietPlanDetails = item.DietPlanDetails;
                    diet.DietPlanRemark = item.DietPlanRemark;
                    diet.ApplyDietPlanId = item.ApplyDietPlanId;
                    diet.DietConnectProgramId = item.DietConnectProgramId;
                    diet.OrgId = item.OrgId;
                    diet.StoreLocationId = item.StoreLocationId;


                    // Filter for the day query: only ConsultationId and the organisation and store
                    // fields are set, so the day rows are looked up by this consultation's id.
                    DietConsultationDayWise dietConsultationDayWises = new DietConsultationDayWise();
                    dietConsultationDayWises.ConsultationId = diet.Id;
                    dietConsultationDayWises.OrgId = item.OrgId;
                    dietConsultationDayWises.StoreLocationId = item.StoreLocationId;
                    foreach (var dayWisedetails in await GetDietConsultationDayWise(dietConsultationDayWises))
                    {
                        if (item.DietConsultationDayWise == null)
                            item.DietConsultationDayWise = new List<DietConsultationDayWise>();

                        // Meal filter keyed by the day row's Id, passed as DetailId, within the
                        // same organisation and store.
                        DietConsultationMealWiseDetail dietConsultationMealWiseDetails = new DietConsultationMealWiseDetail();
                        dietConsultationMealWiseDetails.DetailId = dayWisedetails.Id;
                        dietConsultationMealWiseDetails.OrgId = item.OrgId;
                        dietConsultationMealWiseDetails.StoreLocationId = item.StoreLocationId;
                        foreach (var mealWisedetails in await GetDietConsultationMealWiseDetail(dietConsultationMealWiseDetails))
                        {
                            // Each meal row is copied and keeps its stored DetailId, but OrgId and
                            // StoreLocationId are taken from the parent consultation.
                            DietConsultationMealWiseDetail details = new DietConsultationMealWiseDetail();
                            details.Id = mealWisedetails.Id;
                            details.MealId = mealWisedetails.MealId;
                            details.SourceId = mealWisedetails.SourceId;
                            details.SourceTypeId = mealWisedetails.SourceTypeId;
                            details.DetailId = mealWisedetails.DetailId;
                            details.OrgId = diet.OrgId;
                            details.StoreLocationId = diet.StoreLocationId;
                            dayWisedetails.DietConsultationMealWiseDetail.Add(details);
                        }

                        // The fetched day row itself is reused, stamped with the consultation's
                        // organisation and store, and attached to the copied header.
                        dayWisedetails.OrgId = diet.OrgId;
                        dayWisedetails.StoreLocationId = diet.StoreLocationId;
                        diet.DietConsultationDayWise.Add(dayWisedetails);
                    }
                    ResultdietConsultations.Add(diet);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                throw;
            }

            return ResultdietConsultations;
        }

        //Get the Diet Cosultant List by SP IMPLEMENTED
        public async Task<DataSet> GetViewDietConsultationListHTML(DietConsultation dietConsultation)
        {
            // Returns the DataSet exactly as the procedure produces it; the table layout is set by
            // the procedure and is not mapped here.
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sSupport].[pDietConsultationListHTMLGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, 4, dietConsultation.Id.ToString()),
                                   clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, dietConsultation.Number ?? string.Empty),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, 4, dietConsultation.OrgId.ToString()),
                                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, dietConsultation.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                throw;
            }
            return ds;
        }

        //Delete the single DietConsultant detail
        public async Task<int> DeleteDietConsultation(DietConsultation dietConsultation)
        {
            // Stays 0 when the call fails, because the catch below logs without rethrowing, so 0
            // is also what a failed delete reports.
            int statusCode = 0;
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pDietConsultationDelete]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, dietConsultation.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, dietConsultation.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dietConsultation.StoreLocationId.ToString())
                    );

                // The scalar returned by the procedure becomes the status code. A null result
                // converts to 0, and a value Convert.ToInt32 cannot convert throws into the catch
                // and also yields 0.
                statusCode = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return statusCode;

        }

        /// <summary>
        /// Builds three XML documents (the consultation header, one element per day, and one
        /// element per meal) and sends them with the planner, doctor and user ids in a single
        /// stored procedure call. Returns the procedure's scalar as an int, or 0 when any step
        /// fails, because the catch logs without rethrowing.
        /// </summary>
        public async Task<int> CreateorUpdateDietConsultation(DietConsultation dietConsultation)
        {
            int statusCode = 0;
            try
            {
                StringBuilder StrBldDietMaster = new StringBuilder();
                StringBuilder StrBldDietDayMaster = new StringBuilder();
                StringBuilder StrBldDietMealMaster = new StringBuilder();

                // count totals the meals across all days, RowCount is the running row number
                // inside the loops, and RcntDays later carries a day's row number down to its
                // meals.
                int RcntDays = 0;
                int RcntWeeklyMeal = 0;
                int count = 0;
                int RowCount = 0;
                #region XML for DietConsultant Master
                // A single header element. Text fields go through SecurityElement.Escape so
                // apostrophes, quotes, ampersands and angle brackets cannot close the
                // single-quoted attributes early, while numeric ids are written as they are.
                StrBldDietMaster.Append("<DietConsultants>");
                StrBldDietMaster.Append("<DietConsultant Id = '" + dietConsultation.Id + "'");
                StrBldDietMaster.Append(" Number = '" + SecurityElement.Escape(dietConsultation.Number) + "'");
                StrBldDietMaster.Append(" EmployeeId = '" + dietConsultation.EmployeeId + "'");
                // Only the date is written, as yyyy-MM-dd, so any time part of ConsultationDate is
                // dropped.
                StrBldDietMaster.Append(" ConsultationDate = '" + dietConsultation.ConsultationDate.ToString("yyyy-MM-dd") + "'");
                StrBldDietMaster.Append(" DietPlanDetails = '" + SecurityElement.Escape(dietConsultation.DietPlanDetails) + "'");
                StrBldDietMaster.Append(" DietPlanRemark = '" + SecurityElement.Escape(dietConsultation.DietPlanRemark) + "'");
                StrBldDietMaster.Append(" ApplyDietPlanId = '" + dietConsultation.ApplyDietPlanId + "'");
                StrBldDietMaster.Append(" DietConnectProgramId = '" + dietConsultation.DietConnectProgramId + "'");
                StrBldDietMaster.Append(" />");
                StrBldDietMaster.Append("</DietConsultants>");
                # endregion
                # region XML for DietConsultant Day Wise Detail
                // Totals the meals across all days. DietConsultationDayWise must not be null, or
                // this loop throws and the method returns 0.
                foreach (var details in dietConsultation.DietConsultationDayWise)
                {
                    count += details.DietConsultationMealWiseDetail.AsEnumerable().Count();
                }
                // Upper bound for the numbering loops below: the number of days times the total
                // meal count. For example, 3 days with 2 meals each give count 6 and a bound of 3
                // × 6 = 18. When no day has any meal the bound is 0, neither loop body runs, and
                // no day or meal elements are written.
                RcntWeeklyMeal = dietConsultation.DietConsultationDayWise.AsEnumerable().Count() * count;
                StrBldDietDayMaster.Append("<DietConsultDayWises>");
                // Trace with 3 days: on the first pass xRows is 1, so RowCount starts at 1 and the
                // days get RowIdentify 1, 2 and 3. The inner break fires when RowCount reaches 3,
                // the day count, and the check below then ends the outer loop, so each day is
                // written once and numbered by position from 1.
                for (int xRows = 1; xRows <= RcntWeeklyMeal; xRows++)
                {
                    RowCount = xRows;
                    foreach (var daywise in dietConsultation.DietConsultationDayWise)
                    {
                        // RowIdentify is stored on the day object itself, and the meal section
                        // below reads it back, so this loop has to run before that one.
                        daywise.RowIdentify = RowCount;
                        StrBldDietDayMaster.Append("<DietConsultDayWise Id = '" + daywise.Id + "'");
                        StrBldDietDayMaster.Append(" DietConsultId = '" + dietConsultation.Id + "'");
                        StrBldDietDayMaster.Append(" IdentifyRowNumber = '" + daywise.RowIdentify + "'");
                        StrBldDietDayMaster.Append(" DayId = '" + daywise.DayId + "'");
                        StrBldDietDayMaster.Append(" />");
                        // Breaks before the increment so RowCount stays equal to the day count for
                        // the outer check.
                        if (RowCount == dietConsultation.DietConsultationDayWise.Count) break;

                        RowCount += 1;
                    }

                    if (RowCount == dietConsultation.DietConsultationDayWise.Count) break;
                }

                StrBldDietDayMaster.Append("</DietConsultDayWises>");
                #endregion XML for DietConsultant Day Wise detail
                #region XML for DietConsultant Day wise meal Wise

                StrBldDietMealMaster.Append("<DietConsultMealWises>");

                // The same pattern numbers each day's meals. With 2 meals, RowCount goes from 1 to
                // 2, the inner break fires at 2, and the outer check leaves the for loop, so each
                // meal is written once.
                RcntDays = 0;
                foreach (var daywise in dietConsultation.DietConsultationDayWise)
                {
                    for (int xRows = 1; xRows <= RcntWeeklyMeal; xRows++)
                    {
                        RowCount = xRows;
                        // Every meal of a day gets that day's RowIdentify as its
                        // IdentifyRowNumber, which ties the meal element to its day element by
                        // position as well as by DietConsultDayWiseId.
                        RcntDays = daywise.RowIdentify;
                        foreach (var mealwise in daywise.DietConsultationMealWiseDetail)
                        {
                            mealwise.RowIdentify = RcntDays;
                            StrBldDietMealMaster.Append("<DietConsultMealWise Id = '" + mealwise.Id + "'");
                            StrBldDietMealMaster.Append(" DietConsultDayWiseId = '" + daywise.Id + "'");
                            StrBldDietMealMaster.Append(" IdentifyRowNumber = '" + mealwise.RowIdentify + "'");
                            StrBldDietMealMaster.Append(" MealId = '" + mealwise.MealId + "'");
                            // DayId is repeated on each meal element alongside the day's Id.
                            StrBldDietMealMaster.Append(" DayId = '" + daywise.DayId + "'");
                            StrBldDietMealMaster.Append(" SourceTypeId = '" + mealwise.SourceTypeId + "'");
                            StrBldDietMealMaster.Append(" SourceId = '" + mealwise.SourceId + "'");
                            StrBldDietMealMaster.Append(" />");
                            if (RowCount == daywise.DietConsultationMealWiseDetail.Count) break;

                            RowCount += 1;
                        }

                        if (RowCount == daywise.DietConsultationMealWiseDetail.Count) break;
                    }
                }
                StrBldDietMealMaster.Append("</DietConsultMealWises>");
                #endregion XML for DietConsultant Day Wise meal wise

                // All three XML strings go as NVarChar parameters. PlannerTypeId is sent as text,
                // while DoctorId and UserId go as BigInt.
                var result = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pDietConsultantAddOrUpdate]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, dietConsultation.OrgId.ToString()),
                                                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dietConsultation.StoreLocationId.ToString()),
                                                       clConnObj.GetSqlParam("@rDietPlanMasterXML", SqlDbType.NVarChar, StrBldDietMaster.ToString()),
                                                       clConnObj.GetSqlParam("@rDietPlanDayWiseXML", SqlDbType.NVarChar, StrBldDietDayMaster.ToString()),
                                                       clConnObj.GetSqlParam("@rDietPlanMealWisesXML", SqlDbType.NVarChar, StrBldDietMealMaster.ToString()),
                                                       clConnObj.GetSqlParam("@rPlannerId", SqlDbType.NVarChar, dietConsultation.PlannerTypeId.ToString()),
                                                       clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, dietConsultation.DoctorId.ToString()),
                                                       clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, dietConsultation.UserId.ToString()));

                statusCode = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return statusCode;
        }

        // Mail Uploaded file for the selected app user 
        public async Task<StatusInfo> MailUploadedPDF(DietConsultation dietConsultation)
        {
            // A new default StatusInfo is returned unchanged when no mail is sent, for example for
            // EmployeeId 0 or for an employee without a company email.
            StatusInfo StatusInfoData = new StatusInfo();
            try
            {
                long EmployeeId = dietConsultation.EmployeeId;
                string? EmailId = string.Empty;
                // Fetches communication details for the organisation and employee, keeps the first
                // row whose EmployeeId matches, and gets null when there is none.
                EmployeeCommunication? employeeCommunication = (await DBObject.GetEmployeeCommunicationDetailsNew(dietConsultation.OrgId, EmployeeId)).AsEnumerable().FirstOrDefault(e => e.EmployeeId == EmployeeId);

                if (employeeCommunication != null)
                {
                    EmailId = employeeCommunication.CompanyEmail;
                }

                // Mail goes out only for a non-zero employee with a non-empty company email;
                // otherwise nothing is sent and no error is raised.
                if (EmployeeId != 0 && !string.IsNullOrEmpty(EmailId))
                {
                    DataSet dsSendMail = new DataSet();
                    DataTable dtSendMail;
                    DataRow drSendMaiI;
                    // Builds a one-row table in the column layout passed to SendEmail: the trimmed
                    // address, an empty mobile number, fixed plain text and subject, and the
                    // caller's DocHtml as the HTML body.
                    dtSendMail = new DataTable();
                    dtSendMail.Columns.Add("EmailId", typeof(string));
                    dtSendMail.Columns.Add("MobileNo", typeof(string));
                    dtSendMail.Columns.Add("MsgText", typeof(string));
                    dtSendMail.Columns.Add("Msghtml", typeof(string));
                    dtSendMail.Columns.Add("Subject", typeof(string));
                    drSendMaiI = dtSendMail.NewRow();
                    drSendMaiI["EmailId"] = EmailId.Trim();
                    drSendMaiI["MobileNo"] = string.Empty;
                    drSendMaiI["MsgText"] = "Diet Consultation Detail Plan Html Text";
                    drSendMaiI["Msghtml"] = dietConsultation.DocHtml;
                    drSendMaiI["Subject"] = "Diet Consultation Detail Plan";
                    dtSendMail.Rows.Add(drSendMaiI);
                    dsSendMail.Tables.Add(dtSendMail);
                    // The literal "Custom" and 29 are passed through as given, together with the
                    // consultation's OrgId and UserId, and the StatusInfo that SendEmail returns
                    // goes back to the caller.
                    StatusInfoData = await SMSHelperObject.SendEmail(dsSendMail, "Custom", 29, dietConsultation.OrgId, dietConsultation.UserId);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                throw;
            }
            return StatusInfoData;
        }

        //Get the Diet Cosultant List by object
        public async Task<List<DietConsultation>> GetDietConsultation(DietConsultation DietConsultation)
        {
            List<DietConsultation> _DietConsultation = new List<DietConsultation>();
            try
            {
                // Same procedure as GetDietConsultationById but without the Number filter; rows
                // are returned as read, with no day or meal rows attached.
                _DietConsultation = (await clConnObj.ExecuteSQLAsync<DietConsultation>("[sSupport].[pDietConsultationGet]", CommandType.StoredProcedure,
                                           clConnObj.GetSqlParam("@rId", SqlDbType.Int, DietConsultation.Id.ToString()),
                                           clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, DietConsultation.EmployeeId.ToString()),
                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, DietConsultation.OrgId.ToString()),
                                           clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, DietConsultation.StoreLocationId.ToString()))).ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                throw;
            }

            return _DietConsultation;
        }

        //Diet consultant search api
        public async Task<List<DietConsultation>> GetDietConsultationSearchListOrDetail(DietConsultation dietConsultation)
        {
            List<DietConsultation> ResultdietConsultations = new List<DietConsultation>();
            List<DietConsultation> dietConsultations = new List<DietConsultation>();
            try
            {
                // Search sends user name, doctor name and number, with nulls as empty strings. It
                // also sends the consultation date as a yyyy-MM-dd string typed DateTime, so a
                // date value always goes to the procedure, even when the caller left it unset.
                dietConsultations = (await clConnObj.ExecuteSQLAsync<DietConsultation>("[sSupport].[pDietConsultationGetDetail]", CommandType.StoredProcedure,
                             clConnObj.GetSqlParam("@rId", SqlDbType.Int, dietConsultation.Id.ToString()),
                             clConnObj.GetSqlParam("@rUserName", SqlDbType.NVarChar, dietConsultation.UserName ?? string.Empty),
                             clConnObj.GetSqlParam("@rDoctorName", SqlDbType.NVarChar, dietConsultation.DoctorName ?? string.Empty),
                             clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, dietConsultation.Number ?? string.Empty),
                             clConnObj.GetSqlParam("@rConsultationDate", SqlDbType.DateTime, dietConsultation.ConsultationDate.ToString("yyyy-MM-dd")),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, dietConsultation.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dietConsultation.StoreLocationId.ToString()))).ToList();

                foreach (var item in dietConsultations)
                {
                    // Builds the same tree as GetDietConsultationById, but this copy keeps
                    // DoctorId and leaves out PlannerTypeId, ApplyDietPlanId and
                    // DietConnectProgramId.
                    DietConsultation diet = new DietConsultation();
                    diet.Id = item.Id;
                    diet.Number = item.Number;
                    diet.EmployeeId = item.EmployeeId;
                    diet.DoctorName = item.DoctorName;
                    diet.UserName = item.UserName;
                    diet.DoctorId = item.DoctorId;
                    diet.ConsultationDate = item.ConsultationDate;
                    diet.DietPlanDetails = item.DietPlanDetails;
                    diet.DietPlanRemark = item.DietPlanRemark;
                    diet.OrgId = item.OrgId;
                    diet.StoreLocationId = item.StoreLocationId;
                    DietConsultationDayWise dietConsultationDayWises = new DietConsultationDayWise();
                    dietConsultationDayWises.ConsultationId = diet.Id;
                    dietConsultationDayWises.OrgId = item.OrgId;
                    dietConsultationDayWises.StoreLocationId = item.StoreLocationId;
                    foreach (var dayWisedetails in await GetDietConsultationDayWise(dietConsultationDayWises))
                    {
                        if (item.DietConsultationDayWise == null)
                            item.DietConsultationDayWise = new List<DietConsultationDayWise>();

                        DietConsultationMealWiseDetail dietConsultationMealWiseDetails = new DietConsultationMealWiseDetail();
                        dietConsultationMealWiseDetails.DetailId = dayWisedetails.Id;
                        dietConsultationMealWiseDetails.OrgId = item.OrgId;
                        dietConsultationMealWiseDetails.StoreLocationId = item.StoreLocationId;
                        foreach (var mealWisedetails in await GetDietConsultationMealWiseDetail(dietConsultationMealWiseDetails))
                        {
                            DietConsultationMealWiseDetail details = new DietConsultationMealWiseDetail();
                            details.Id = mealWisedetails.Id;
                            details.MealId = mealWisedetails.MealId;
                            details.SourceId = mealWisedetails.SourceId;
                            details.SourceTypeId = mealWisedetails.SourceTypeId;
                            details.DetailId = mealWisedetails.DetailId;
                            details.OrgId = diet.OrgId;
                            details.StoreLocationId = diet.StoreLocationId;
                            dayWisedetails.DietConsultationMealWiseDetail.Add(details);
                        }

                        dayWisedetails.OrgId = diet.OrgId;
                        dayWisedetails.StoreLocationId = diet.StoreLocationId;
                        diet.DietConsultationDayWise.Add(dayWisedetails);
                    }
                    ResultdietConsultations.Add(diet);
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                throw;
            }

            return ResultdietConsultations;
        }

        //Get Diet Cosultant Day wise detail
        public async Task<List<DietConsultationDayWise>> GetDietConsultationDayWise(DietConsultationDayWise dietConsultation)
        {
            List<DietConsultationDayWise> _DietConsultation = new List<DietConsultationDayWise>();
            try
            {
                // Reads day rows filtered by the given Id and ConsultationId within the
                // organisation and store. The tree builders call it with only ConsultationId and
                // those two fields set.
                _DietConsultation = (await clConnObj.ExecuteSQLAsync<DietConsultationDayWise>("[sSupport].[pDietConsultationDayWiseDetailGet]", CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rId", SqlDbType.Int, dietConsultation.Id.ToString()),
               clConnObj.GetSqlParam("@rConsultationId", SqlDbType.Int, dietConsultation.ConsultationId.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, dietConsultation.OrgId.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dietConsultation.StoreLocationId.ToString()))).ToList();


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                throw;
            }

            return _DietConsultation;
        }

        //Get diet Consultant Meal Wise detail
        public async Task<List<DietConsultationMealWiseDetail>> GetDietConsultationMealWiseDetail(DietConsultationMealWiseDetail dietConsultation)
        {
            List<DietConsultationMealWiseDetail> _DietConsultation = new List<DietConsultationMealWiseDetail>();
            try
            {
                // Reads meal rows for one day, matched by DetailId (the day row's Id) within the
                // organisation and store. The tree builders call this once per day row.
                _DietConsultation = (await clConnObj.ExecuteSQLAsync<DietConsultationMealWiseDetail>("[sSupport].[ptDietConsultationMealWiseDetailGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, dietConsultation.Id.ToString()),
                clConnObj.GetSqlParam("@rDetailId", SqlDbType.Int, dietConsultation.DetailId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, dietConsultation.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dietConsultation.StoreLocationId.ToString()))).ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

                throw;
            }
            return _DietConsultation;
        }

    }
}
