/*
 * Builds the responses behind an examination dashboard and its filter drop-downs, with one public
 * method per view. Each method copies ids, and for the dashboard views a date range, from its
 * input object into stored-procedure parameters. It runs the procedure through clConn and returns
 * a wrapper whose StatusCode is 1 when rows are found, 3 when none are and -1 after any exception,
 * which is logged with Serilog and not rethrown. Several methods first hand customMapper a table
 * that pairs result column captions with output property names. TargetGroupCountDetailList instead
 * reads a two-table DataSet and nests rows of one table under rows of the other by
 * StoreLocationId.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Holds only the connection options. Every method builds its own clConn objects, input
    /// parameters and result wrappers as locals, so one call never reads another call's data
    /// through fields of this class.
    /// </summary>
    public class MISExaminationDashboardService
    {
        /// <summary>
        /// It is the IOptions wrapper itself, not a string taken out of it, that each new clConn
        /// receives.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Only stores the options. Nothing touches the database until one of the methods runs.
        /// </summary>
        public MISExaminationDashboardService(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;

        }
        /// <summary>
        /// Each read of this property constructs a new clConn, so one statement can create several.
        /// PeriodicCountDetailList builds one for customMapper, one for ExecuteSQLAsync and one for
        /// each of its seven GetSqlParam calls, nine in all. RoundGroupDropDownList builds two.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Lists round groups for one organization. The rows are attached before the emptiness
        /// check, so an empty query returns StatusCode 3 with an empty, non-null list. After a
        /// failure the method never assigns the list property.
        /// </summary>
        public async Task<RoundGroupDropDownList> RoundGroupDropDownList(RoundGroupDropDownIn InObj)
        {
            RoundGroupDropDownList RoundGroupDropDownListObj = new RoundGroupDropDownList();
            List<RoundGroupDropDownOut> RoundGroupDropDownOutObj = new List<RoundGroupDropDownOut>();

            // Schema-qualified procedure name, passed with CommandType.StoredProcedure so it is
            // run by name rather than parsed as SQL text.
            string strProc = "[sExamination].[pMobMISRoundGroupDropDownList]";
            try
            {
                // OrgId is sent as text with SqlDbType.Int. ToList enumerates the rows inside the
                // try block, so an error raised while the rows are read also ends in the catch.
                RoundGroupDropDownOutObj = (await clConnObj.ExecuteSQLAsync<RoundGroupDropDownOut>(strProc, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString())))
                        .ToList();
                // Success is recorded before the row count is known. The check after the try block
                // may still replace it with 3.
                RoundGroupDropDownListObj.StatusCode = 1;
                RoundGroupDropDownListObj.StatusMessage = "Success";
                RoundGroupDropDownListObj.RoundGroupDropDownOut = RoundGroupDropDownOutObj;
            }
            catch (Exception ex)
            {
                // The exception's own message is used as the log text, and the exception travels
                // with it. The caller gets only the fixed message and code -1, never the exception
                // details.
                Log.Error(ex, ex.Message);
                RoundGroupDropDownListObj.StatusCode = -1;
                RoundGroupDropDownListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundGroupDropDownListObj;
            }
            // Reached only when the try block finished without an exception. For example, a result
            // with zero rows gives Count 0, so StatusCode changes from 1 to 3 and the message to
            // "No Record Found". One or more rows keep code 1. A list count cannot be negative, so
            // this test acts as a test for zero.
            if (RoundGroupDropDownOutObj.Count <= 0)
            {
                RoundGroupDropDownListObj.StatusCode = 3;
                RoundGroupDropDownListObj.StatusMessage = "No Record Found";
                return RoundGroupDropDownListObj;
            }
            return RoundGroupDropDownListObj;
        }
        /// <summary>
        /// Lists store locations filtered by both a user id and an organization id, using the same
        /// three status codes as the other list methods.
        /// </summary>
        public async Task<StoreLocationDropDownList> StoreLocationDropDownList(StoreLocationDropDownIn InObj)
        {
            StoreLocationDropDownList StoreLocationDropDownListObj = new StoreLocationDropDownList();
            StoreLocationDropDownOut StoreLocationDropDownOutObj = new StoreLocationDropDownOut();
            List<StoreLocationDropDownOut> ListStoreLocationDropDownOutObj = new List<StoreLocationDropDownOut>();
            string strProc = "[sExamination].[pMobMISStoreLocationDropDownList]";
            try
            {

                // Here UserId is declared as SqlDbType.Int, while the dashboard detail methods
                // send their UserId as BigInt. The parameters go in the order user, then
                // organization.
                ListStoreLocationDropDownOutObj = (await clConnObj.ExecuteSQLAsync<StoreLocationDropDownOut>(strProc, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, InObj.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString())))
                        .ToList();
                StoreLocationDropDownListObj.StatusCode = 1;
                StoreLocationDropDownListObj.StatusMessage = "Success";
                StoreLocationDropDownListObj.StoreLocationDropDownOut = ListStoreLocationDropDownOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                StoreLocationDropDownListObj.StatusCode = -1;
                StoreLocationDropDownListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return StoreLocationDropDownListObj;
            }
            // Same empty-result rule as the other methods: the empty list stays attached and the
            // code becomes 3.
            if (ListStoreLocationDropDownOutObj.Count <= 0)
            {
                StoreLocationDropDownListObj.StatusCode = 3;
                StoreLocationDropDownListObj.StatusMessage = "No Record Found";
                return StoreLocationDropDownListObj;
            }
            return StoreLocationDropDownListObj;
        }
        /// <summary>
        /// Lists rounds narrowed by a setup group, a store location and an organization. The result
        /// goes through the same success, failure and empty-result steps.
        /// </summary>
        public async Task<RoundDropDownList> RoundDropDownList(RoundDropDownIn InObj)
        {
            RoundDropDownList RoundDropDownListObj = new RoundDropDownList();
            RoundDropDownOut RoundDropDownOutObj = new RoundDropDownOut();

            List<RoundDropDownOut> ListRoundDropDownOutObj = new List<RoundDropDownOut>();
            string strProc = "[sExamination].[pMobMISRoundDropDownList]";
            try
            {

                // The input's SetupGroupId is sent under the name @rSetupGroupId here. The detail
                // methods send their SetupGroupId under the name @rRoundGroupId instead.
                ListRoundDropDownOutObj = (await clConnObj.ExecuteSQLAsync<RoundDropDownOut>(strProc, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, InObj.SetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString())))
                        .ToList();
                RoundDropDownListObj.StatusCode = 1;
                RoundDropDownListObj.StatusMessage = "Success";
                RoundDropDownListObj.RoundDropDownOut = ListRoundDropDownOutObj;
            }
            catch (Exception ex)
            {
                // Any failure in building parameters, running the query or reading rows ends here,
                // and the method returns at once with code -1.
                Log.Error(ex, ex.Message);
                RoundDropDownListObj.StatusCode = -1;
                RoundDropDownListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundDropDownListObj;
            }
            if (ListRoundDropDownOutObj.Count <= 0)
            {
                RoundDropDownListObj.StatusCode = 3;
                RoundDropDownListObj.StatusMessage = "No Record Found";
                return RoundDropDownListObj;
            }
            return RoundDropDownListObj;
        }
        /// <summary>
        /// Returns per-location employee counts for a period, filtered by user, round group, store
        /// location, organization and round.
        /// </summary>
        public async Task<PeriodicCountDetailList> PeriodicCountDetailList(PeriodicCountDetailIn InObj)
        {
            PeriodicCountDetailList PeriodicCountDetailListObj = new PeriodicCountDetailList();
            PeriodicCountDetailOut PeriodicCountDetailOutObj = new PeriodicCountDetailOut();
            string strProc = "[sExamination].[pPeriodicExaminationAllDetail]";
            List<PeriodicCountDetailOut> ListPeriodicCountDetailOutObj = new List<PeriodicCountDetailOut>();

            try
            {
                // The keys are result column captions that contain spaces, which no C# property
                // name can hold, and each is paired with the property meant to receive that
                // column. The caption "Title" goes to StoreLocation.
                Dictionary<string, string> mappings = new()
                {
                    { "Title", nameof(PeriodicCountDetailOut.StoreLocation) },
                    { "Location Employee", nameof(PeriodicCountDetailOut.LocationEmployee) },
                    { "Freezed Employee", nameof(PeriodicCountDetailOut.FreezedEmployee) },
                    { "Examined Employee", nameof(PeriodicCountDetailOut.ExaminedEmployee) },
                    { "Pending Based on Freeze", nameof(PeriodicCountDetailOut.PendingBasedonFreeze) }
                };
                // Called before the query is issued, with the same type argument that
                // ExecuteSQLAsync uses below.
                clConnObj.customMapper<PeriodicCountDetailOut>(mappings);

                // SetupGroupId is sent as @rRoundGroupId and SetupId as @rRoundId. Both dates are
                // turned into text in the pattern yyyy-MM-dd (four-digit year, two-digit month and
                // two-digit day joined by hyphens) and typed as SqlDbType.Date, so any time of day
                // on FromDate or ToDate never reaches the procedure.
                ListPeriodicCountDetailOutObj = (await clConnObj.ExecuteSQLAsync<PeriodicCountDetailOut>(strProc, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                        clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, InObj.SetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, InObj.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd"))))
                        .ToList();
                PeriodicCountDetailListObj.StatusCode = 1;
                PeriodicCountDetailListObj.StatusMessage = "Success";
                PeriodicCountDetailListObj.PeriodicCountDetailOut = ListPeriodicCountDetailOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                PeriodicCountDetailListObj.StatusCode = -1;
                PeriodicCountDetailListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return PeriodicCountDetailListObj;
            }
            // As in the drop-down methods, zero rows turn the earlier code 1 into 3, and the empty
            // list is still returned to the caller.
            if (ListPeriodicCountDetailOutObj.Count <= 0)
            {
                PeriodicCountDetailListObj.StatusCode = 3;
                PeriodicCountDetailListObj.StatusMessage = "No Record Found";
                return PeriodicCountDetailListObj;
            }
            return PeriodicCountDetailListObj;
        }
        /// <summary>
        /// Builds a list with one entry per store location, each holding a nested list of target
        /// groups and their counts. Both come from one procedure that returns two result sets.
        /// </summary>
        public async Task<TargetGroupCountDetailList> TargetGroupCountDetailList(TargetGroupCountDetailIn InObj)
        {
            TargetGroupCountDetailList TargetGroupCountDetailListObj = new TargetGroupCountDetailList();
            TargetGroupCountDetailOut TargetGroupCountDetailOutObj = new TargetGroupCountDetailOut();
            List<TargetGroupCountDetailOut> ListTargetGroupCountDetailOutObj = new List<TargetGroupCountDetailOut>();
            List<TargetGroupListOut> ListTargetGroupListOutObj = new List<TargetGroupListOut>();
            TargetGroupListOut TargetGroupListOutObj = new TargetGroupListOut();
            DataSet dsTargetGroupCountDetailOutObj = new DataSet();
            string strProc = "[sExamination].[pMobTargetGroupCountDetail]";
            try
            {
                // getDataSetAsync returns all the result sets together. The code below treats
                // Tables[1] as the list of store locations and Tables[0] as the per-location
                // target-group counts.
                dsTargetGroupCountDetailOutObj = await clConnObj.getDataSetAsync(strProc
                  , System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString())
                  , clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, InObj.SetupGroupId.ToString())
                  , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString())
                  , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString())
                  , clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, InObj.SetupId.ToString())
                  , clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd"))
                  , clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd"))
              );

                // Guards against a null DataSet and against one with no tables. If this test
                // fails, the loop is skipped and success is set, and the check after the try block
                // then turns that into code 3.
                if (dsTargetGroupCountDetailOutObj != null && dsTargetGroupCountDetailOutObj.Tables.Count > 0)
                {
                    // Tables[1] is indexed directly, so a DataSet with exactly one table raises an
                    // exception that the catch turns into code -1. If Tables[1] has no rows, the
                    // output list stays empty while StatusCode stays 1.
                    if (dsTargetGroupCountDetailOutObj.Tables[1].Rows.Count > 0)
                    {
                        // For example, if Tables[1] holds locations 12 and 15 and Tables[0] has
                        // two rows for 12 and none for 15, the result holds two entries. The first
                        // carries two target groups and the second an empty TargetGroupList.
                        for (int i = 0; i < dsTargetGroupCountDetailOutObj.Tables[1].Rows.Count; i++)
                        {
                            TargetGroupCountDetailOutObj = new TargetGroupCountDetailOut();
                            // The cell's text is parsed with int.Parse. A DBNull cell turns into
                            // an empty string, which makes the parse throw, and the method ends
                            // with code -1.
                            TargetGroupCountDetailOutObj.StoreLocationId = int.Parse(dsTargetGroupCountDetailOutObj.Tables[1].Rows[i]["StoreLocationId"].ToString());
                            TargetGroupCountDetailOutObj.StoreLocation = dsTargetGroupCountDetailOutObj.Tables[1].Rows[i]["StoreLocation"].ToString();
                            // Filters Tables[0] with a DataTable expression built from the parsed
                            // id. For example, id 12 gives "StoreLocationId = 12". Because the
                            // value was parsed as an int, the expression is always a plain numeric
                            // comparison.
                            DataRow[] drs = dsTargetGroupCountDetailOutObj.Tables[0].Select("StoreLocationId = " + TargetGroupCountDetailOutObj.StoreLocationId);
                            ListTargetGroupListOutObj = new List<TargetGroupListOut>();
                            // Each matching row becomes one target-group entry. Row order follows
                            // what Select returns.
                            foreach (DataRow dr in drs)
                            {
                                TargetGroupListOutObj = new TargetGroupListOut();
                                // Columns are read by position: index 3 is taken as the count and
                                // index 2 as the group name. Reordering the procedure's columns
                                // would change what is read here, or make int.Parse throw on a
                                // non-numeric cell.
                                TargetGroupListOutObj.TotalCount = int.Parse(dr.ItemArray[3].ToString());
                                TargetGroupListOutObj.TargetGroup = dr.ItemArray[2].ToString();
                                ListTargetGroupListOutObj.Add(TargetGroupListOutObj);
                            }
                            // Each location receives the list created for it in this pass of the
                            // loop, so no two locations share group entries. Rows of Tables[0]
                            // whose StoreLocationId matches no row of Tables[1] are never read.
                            TargetGroupCountDetailOutObj.TargetGroupList = ListTargetGroupListOutObj;
                            ListTargetGroupCountDetailOutObj.Add(TargetGroupCountDetailOutObj);
                        }
                    }
                }

                // Reached even when nothing was added, so a DataSet whose location table is empty
                // ends here with code 1 and an empty list.
                TargetGroupCountDetailListObj.StatusCode = 1;
                TargetGroupCountDetailListObj.StatusMessage = "Success";
                TargetGroupCountDetailListObj.TargetGroupCountDetailOut = ListTargetGroupCountDetailOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TargetGroupCountDetailListObj.StatusCode = -1;
                TargetGroupCountDetailListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return TargetGroupCountDetailListObj;
            }
            // Unlike the other methods, this test looks at the DataSet rather than at the output
            // list. Only a null DataSet, or one without tables, produces code 3.
            if (dsTargetGroupCountDetailOutObj == null || dsTargetGroupCountDetailOutObj.Tables.Count <= 0)
            {
                TargetGroupCountDetailListObj.StatusCode = 3;
                TargetGroupCountDetailListObj.StatusMessage = "No Record Found";
                return TargetGroupCountDetailListObj;
            }
            return TargetGroupCountDetailListObj;
        }
        /// <summary>
        /// Returns health-index rows for the same seven filters as the other dashboard methods,
        /// through the same mapping, query and status steps.
        /// </summary>
        public async Task<HealthIndexDetailList> HealthIndexDetailList(HealthIndexDetailIn InObj)
        {
            HealthIndexDetailList HealthIndexDetailListObj = new HealthIndexDetailList();
            HealthIndexDetailOut HealthIndexDetailOutObj = new HealthIndexDetailOut();
            string strProc = "[sExamination].[pMobMISHealthAnalysis]";
            List<HealthIndexDetailOut> ListHealthIndexDetailOutObj = new List<HealthIndexDetailOut>();

            try
            {
                // The captions differ in wording from the properties they feed. OrganizationName
                // fills StoreLocation and Percentage fills HealthIndex. The five rating columns,
                // Excellent, Good, Fair, Poor and VeryPoor, fill VeryHealthy, Healthy, LowRisk,
                // ModerateRisk and HighRisk in that order.
                Dictionary<string, string> mappings = new()
                {
                    {"OrganizationName" ,nameof(HealthIndexDetailOut.StoreLocation) },
                    {"IndicatorName" ,nameof(HealthIndexDetailOut.Indicator) },
                    {"Percentage" ,nameof(HealthIndexDetailOut.HealthIndex) },
                    {"Excellent" ,nameof(HealthIndexDetailOut.VeryHealthy) },
                    {"Good" ,nameof(HealthIndexDetailOut.Healthy) },
                    {"Fair" ,nameof(HealthIndexDetailOut.LowRisk) },
                    {"Poor" ,nameof(HealthIndexDetailOut.ModerateRisk) },
                    {"VeryPoor" ,nameof(HealthIndexDetailOut.HighRisk) }
                };
                clConnObj.customMapper<HealthIndexDetailOut>(mappings);
                // Same parameter names, types and order as PeriodicCountDetailList, including the
                // date text in yyyy-MM-dd form.
                ListHealthIndexDetailOutObj = (await clConnObj.ExecuteSQLAsync<HealthIndexDetailOut>(strProc, CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, InObj.SetupGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                     clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, InObj.SetupId.ToString()),
                                                     clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                     clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd"))
                                                    )).ToList();

                HealthIndexDetailListObj.StatusCode = 1;
                HealthIndexDetailListObj.StatusMessage = "Success";
                HealthIndexDetailListObj.HealthIndexDetailOut = ListHealthIndexDetailOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                HealthIndexDetailListObj.StatusCode = -1;
                HealthIndexDetailListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return HealthIndexDetailListObj;
            }
            // Zero rows give code 3 with the empty list attached. Any row count above zero keeps
            // code 1.
            if (ListHealthIndexDetailOutObj.Count <= 0)
            {
                HealthIndexDetailListObj.StatusCode = 3;
                HealthIndexDetailListObj.StatusMessage = "No Record Found";
                return HealthIndexDetailListObj;
            }
            return HealthIndexDetailListObj;
        }
        /// <summary>
        /// Returns per-diagnosis counts for the same seven filters as the other dashboard methods.
        /// </summary>
        public async Task<DiagnosisDetailList> DiagnosisDetailList(DiagnosisDetailIn InObj)
        {
            DiagnosisDetailList DiagnosisDetailListObj = new DiagnosisDetailList();
            DiagnosisDetailOut DiagnosisDetailOutObj = new DiagnosisDetailOut();
            string strProc = "[sExamination].[pMobMISExaminationDashboardDiagnosisTracker]";
            List<DiagnosisDetailOut> ListDiagnosisDetailOutObj = new List<DiagnosisDetailOut>();
            try
            {
                // Each caption is kept character for character, including the symbols in the Hb
                // entry and the two spaces inside the elevated LDL caption. Captions like these
                // cannot double as property names. The pairs run in the same order as the
                // properties they fill.
                Dictionary<string, string> mappings = new()
                {
                    {"Pre Diabetic" ,nameof(DiagnosisDetailOut.PreDiabetic) },
                    {"Hb< 10mg /dl" ,nameof(DiagnosisDetailOut.Hb) },
                    {"Borderline Cholesterol" ,nameof(DiagnosisDetailOut.BorderlineCholesterol) },
                    {"Borderline Triglyceride" ,nameof(DiagnosisDetailOut.BorderlineTriglyceride) },
                    {"Elevated  LDL" ,nameof(DiagnosisDetailOut.ElevatedLDL) },
                    {"Borderline LDL" ,nameof(DiagnosisDetailOut.BorderlineLDL) },
                    {"Low HDL" ,nameof(DiagnosisDetailOut.LowHDL) },
                    {"Elevated SGPT" ,nameof(DiagnosisDetailOut.ElevatedSGPT) },
                    {"High Serum Creatinine" ,nameof(DiagnosisDetailOut.HighSerumCreatinine) },
                    {"Abnormal ECG" ,nameof(DiagnosisDetailOut.AbnormalECG) },
                    {"Abnormal TMT" ,nameof(DiagnosisDetailOut.AbnormalTMT) },
                    {"Abnormal ECHO" ,nameof(DiagnosisDetailOut.AbnormalECHO) },
                    {"Abnormal Sonography",nameof(DiagnosisDetailOut.AbnormalSonography) }
                };
                clConnObj.customMapper<DiagnosisDetailOut>(mappings);
                // Parameters match the other dashboard methods: UserId as BigInt, the remaining
                // ids as Int, and both dates as yyyy-MM-dd text typed as Date.
                ListDiagnosisDetailOutObj = (await clConnObj.ExecuteSQLAsync<DiagnosisDetailOut>(strProc, CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, InObj.SetupGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                     clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, InObj.SetupId.ToString()),
                                                     clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                     clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd"))
                                                    )).ToList();

                DiagnosisDetailListObj.StatusCode = 1;
                DiagnosisDetailListObj.StatusMessage = "Success";
                DiagnosisDetailListObj.DiagnosisDetailOut = ListDiagnosisDetailOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                DiagnosisDetailListObj.StatusCode = -1;
                DiagnosisDetailListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return DiagnosisDetailListObj;
            }
            // Same empty-result rule: an empty list with code 3 and "No Record Found".
            if (ListDiagnosisDetailOutObj.Count <= 0)
            {
                DiagnosisDetailListObj.StatusCode = 3;
                DiagnosisDetailListObj.StatusMessage = "No Record Found";
                return DiagnosisDetailListObj;
            }
            return DiagnosisDetailListObj;
        }
        /// <summary>
        /// Returns examination progress counts for each store location, using the usual seven
        /// filters.
        /// </summary>
        public async Task<ExaminationStatusList> ExaminationStatusDetailList(ExaminationStatusIn InObj)
        {
            ExaminationStatusList ExaminationStatusListObj = new ExaminationStatusList();
            ExaminationStatusOut ExaminationStatusOutObj = new ExaminationStatusOut();
            string strProc = "[sExamination].[pExaminationStatusDetail]";
            List<ExaminationStatusOut> ListExaminationStatusOutObj = new List<ExaminationStatusOut>();

            try
            {
                // As in the periodic count table, "Title" goes to StoreLocation. The trailing
                // comma after the last pair is valid in a C# collection initializer.
                Dictionary<string, string> mappings = new()
                {
                    { "Title", nameof(ExaminationStatusOut.StoreLocation) },
                    { "Total Freezed Employee", nameof(ExaminationStatusOut.TotalFreezedEmployee) },
                    { "Not Started", nameof(ExaminationStatusOut.NotStarted) },
                };
                clConnObj.customMapper<ExaminationStatusOut>(mappings);

                // The input's SetupGroupId and SetupId are sent as @rRoundGroupId and @rRoundId,
                // just as in the other detail methods.
                ListExaminationStatusOutObj = (await clConnObj.ExecuteSQLAsync<ExaminationStatusOut>(strProc, CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, InObj.SetupGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                     clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, InObj.SetupId.ToString()),
                                                     clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                     clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd"))
                                                    )).ToList();

                ExaminationStatusListObj.StatusCode = 1;
                ExaminationStatusListObj.StatusMessage = "Success";
                ExaminationStatusListObj.ExaminationStatusOut = ListExaminationStatusOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ExaminationStatusListObj.StatusCode = -1;
                ExaminationStatusListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ExaminationStatusListObj;
            }
            // Code 3 here means the procedure returned no rows for the given filters, not that the
            // call failed. Failures return earlier with -1.
            if (ListExaminationStatusOutObj.Count <= 0)
            {
                ExaminationStatusListObj.StatusCode = 3;
                ExaminationStatusListObj.StatusMessage = "No Record Found";
                return ExaminationStatusListObj;
            }
            return ExaminationStatusListObj;
        }
        /// <summary>
        /// Returns counseling counts for each store location. It follows the same mapping, query
        /// and status steps as the status method above.
        /// </summary>
        public async Task<ExaminationCounselingList> ExaminationCounselingList(ExaminationCounselingIn InObj)
        {
            ExaminationCounselingList ExaminationCounselingListObj = new ExaminationCounselingList();
            ExaminationCounselingOut ExaminationCounselingOutObj = new ExaminationCounselingOut();
            string strProc = "[sExamination].[pExaminationCounselingDetail]";
            List<ExaminationCounselingOut> ListExaminationCounselingOutObj = new List<ExaminationCounselingOut>();
            try
            {
                // Only two captions need pairing here: Title for the location and "Not Done",
                // whose space keeps it from matching NotDone by name.
                Dictionary<string, string> mappings = new()
                {
                    { "Title", nameof(ExaminationCounselingOut.StoreLocation) },
                    { "Not Done", nameof(ExaminationCounselingOut.NotDone) }
                };
                clConnObj.customMapper<ExaminationCounselingOut>(mappings);

                // Same seven parameters in the same order. The dates carry only the day, in
                // yyyy-MM-dd form.
                ListExaminationCounselingOutObj = (await clConnObj.ExecuteSQLAsync<ExaminationCounselingOut>(strProc, CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, InObj.SetupGroupId.ToString()),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                     clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, InObj.SetupId.ToString()),
                                                     clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                     clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd"))
                                                    )).ToList();

                ExaminationCounselingListObj.StatusCode = 1;
                ExaminationCounselingListObj.StatusMessage = "Success";
                ExaminationCounselingListObj.ExaminationCounselingOut = ListExaminationCounselingOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ExaminationCounselingListObj.StatusCode = -1;
                ExaminationCounselingListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ExaminationCounselingListObj;
            }
            // Last of the shared status steps: zero rows replace code 1 with 3, and the empty list
            // stays on the wrapper.
            if (ListExaminationCounselingOutObj.Count <= 0)
            {
                ExaminationCounselingListObj.StatusCode = 3;
                ExaminationCounselingListObj.StatusMessage = "No Record Found";
                return ExaminationCounselingListObj;
            }
            return ExaminationCounselingListObj;
        }
    }
}
