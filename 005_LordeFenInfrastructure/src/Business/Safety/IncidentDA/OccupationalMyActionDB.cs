/*
 * Runs stored procedures and parameterized SQL against the safety database for occupational
 * incident reports, approvals, timelines and an injury dashboard. Each call gets a new connection
 * helper from the safety connection string. It then turns the rows into typed lists, tuples or
 * nested objects, either through the helper's generic execute methods or through a reflection
 * mapper over DataSet tables. Error handling differs by method: some return null, some return an
 * empty or partly filled result, and some let exceptions reach the caller. Several methods read
 * user and location ids from SecuritySession.UserProfile, so a user session must be set up before
 * they are called.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.SessionHelper;
using System.Data;
using System.Globalization;

namespace LordeFen.Infrastructure.Business.Safety.IncidentDA
{
    public class OccupationalMyActionDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<ConnectionStrings> strSafetyConnectionString;
        private const string _UpdateStatus = "[sSafe].sp_UpdateInspectionLogStatusNew";
        private const string _GetRecord = "[sSafe].sp_GetAllInspectionByEmployee";
        private const string _RejectInspection = "[sSafe].sp_NewRejectInspection";
        public OccupationalMyActionDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<ConnectionStrings> _strSafetyConnectionString)
        {
            strConnectionString = _strConnectionString;
            strSafetyConnectionString = _strSafetyConnectionString;
        }
        /// <summary>
        /// Expression-bodied property, so every read builds a new clConn. Each GetSqlParam call and
        /// each execute call within one method therefore uses its own instance, and no connection
        /// state is kept between calls.
        /// </summary>
        private clConn clSafetyConnObj => new clConn(strSafetyConnectionString);

        /// <summary>
        /// Copies each row into a new T by matching public instance property names to column names.
        /// Properties with no matching column, or whose cell is DBNull, keep their defaults.
        /// SetValue does no conversion, so the column's CLR type must be assignable to the property
        /// type or SetValue throws. An empty table gives an empty list.
        /// </summary>
        private List<T> MapDataTableToObject<T>(DataTable table) where T : new()
        {
            var result = new List<T>();
            var properties = typeof(T).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (var prop in properties)
                {
                    // Both checks are needed: indexing a missing column would throw, and assigning
                    // DBNull to a typed property would fail in SetValue.
                    if (table.Columns.Contains(prop.Name) && row[prop.Name] != DBNull.Value)
                    {
                        prop.SetValue(item, row[prop.Name]);
                    }
                }
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Returns null when the call throws but an empty list when the procedure returns no rows,
        /// so callers must handle both cases.
        /// </summary>
        public async Task<List<GetOccupationalApproverEmployee>> GetAllOccupationalApproverListWithComment(int? OrgId, long ReportId)
        {
            var INSData = new List<GetOccupationalApproverEmployee>();
            try
            {
                var paramsSql = new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@OrgId", SqlDbType.Int, OrgId.ToString()),
                    clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.BigInt, ReportId.ToString())
                };
                var results = await clSafetyConnObj.ExecuteSQLAsync<GetOccupationalApproverEmployee>("[sSafe].[sp_GetAllApproverWithCommentOccupational]", CommandType.StoredProcedure, paramsSql);
                INSData = results.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
            return INSData;
        }
        /// <summary>
        /// Same contract as the approver list above: null on an exception, and the possibly empty
        /// mapped list otherwise.
        /// </summary>
        public async Task<List<GetOccupationalApproverComment>> OnGetAllOccupationalApproverComment(long ReportId)
        {
            var INSData = new List<GetOccupationalApproverComment>();
            try
            {
                var paramsSql = new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.BigInt, ReportId.ToString())
                };
                var results = await clSafetyConnObj.ExecuteSQLAsync<GetOccupationalApproverComment>("[sSafe].[sp_GetOccupationalApproverComment]", CommandType.StoredProcedure, paramsSql);
                INSData = results.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
            return INSData;
        }
        /// <summary>
        /// Unlike the two methods above, an exception is only logged and the empty list is still
        /// returned, so a failure looks the same as having no send-back users.
        /// </summary>
        public async Task<List<EmpAuthorityList>> GetOccupationalSendBackUserList(long LogId)
        {
            var INSData = new List<EmpAuthorityList>();
            try
            {
                var paramsSql = new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@LogId", SqlDbType.BigInt, LogId.ToString())
                };
                var results = await clSafetyConnObj.ExecuteSQLAsync<EmpAuthorityList>("[sSafe].[sp_GetOccupationalSendBackUsers]", CommandType.StoredProcedure, paramsSql);
                INSData = results.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return INSData;
        }

        /// <summary>
        /// Saves a reviewer's view or approval action and returns three output values from the
        /// procedure. The acting user id comes from the session profile rather than from the passed
        /// data. On any exception it returns (0, "", ""), so a result of 0 cannot be told apart
        /// from a failure.
        /// </summary>
        public async Task<(long result, string varUserId, string reportCode)> AddOccupationalViewDetailsAsyncNew(OccupationalAuthorityViewData occupationalAuthorityViewData)
        {
            try
            {
                // The output parameters declare type and size up front so the provider can receive
                // values. Size -1 on the VarChar makes it a max-length string, and the report code
                // is capped at 150 characters.
                List<SqlParameter> param = new()
                {
                     new SqlParameter("@Id", occupationalAuthorityViewData.Id),
                     new SqlParameter("@Comment", occupationalAuthorityViewData.Comment),
                     new SqlParameter("@AcknowledgeBy", occupationalAuthorityViewData.AcknowledgeBy),
                     new SqlParameter("@PartialViewId", occupationalAuthorityViewData.PartialViewId),
                     new SqlParameter("@ActionId", occupationalAuthorityViewData.ActionId),
                     new SqlParameter("@LogId", occupationalAuthorityViewData.LogId),
                     new SqlParameter("@CompleteDate", occupationalAuthorityViewData.CompleteDate),
                     new SqlParameter("@Status", occupationalAuthorityViewData.Status),
                     new SqlParameter("@AuthUserId", Convert.ToInt64(SecuritySession.UserProfile.UserId)),
                     new SqlParameter {ParameterName="@Result",SqlDbType=SqlDbType.BigInt,Direction=ParameterDirection.Output },
                     new SqlParameter { ParameterName = "@VarUserId", SqlDbType = SqlDbType.VarChar,Size=-1, Direction = ParameterDirection.Output },
                     new SqlParameter { ParameterName = "@ReportCode", SqlDbType = SqlDbType.NVarChar,Size=150, Direction = ParameterDirection.Output }
                };

                await clSafetyConnObj.ExecuteNonQueryStoredProcedureAsync("[sSafe].[sp_SaveOccupationalAuthorityViewDetailsLatest]", param);
                // The outputs are read only after the awaited call, when the provider has filled
                // their Value properties. The lookups by name rely on the names declared in the
                // list above.
                var result = Convert.ToInt64(param.First(p => p.ParameterName == "@Result").Value);
                var varUserId = Convert.ToString(param.First(p => p.ParameterName == "@VarUserId").Value);
                var reportCode = Convert.ToString(param.First(p => p.ParameterName == "@ReportCode").Value);

                return (result, varUserId, reportCode);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return (0, "", "");
            }
        }

        /// <summary>
        /// Looks up the UserId of the user who last updated the report preparation for the given
        /// report code. It returns null when no row comes back. There is no try/catch, so database
        /// errors reach the caller.
        /// </summary>
        public async Task<string> GetUpdaterUserIdByReportCode(int OrgId, string reportCode)
        {
            string sql = @" select top 1  UserId as DisplayTitle from [sSafe].[tIncidentInformation] II left join [sSafe].[tReportPreparation] RP ON II.Id = RP.ReportId left join[sCommon].[vExtEmployeeWithAllUser] eewau on eewau.UserId = RP.UpdatedUserId where II.ReportCode = @reportCode;";
            // ExecuteSQLAsync<string> yields the single selected column as strings, and only the
            // first row is used.
            var parentIdEmp = await clSafetyConnObj.ExecuteSQLAsync<string>(sql, CommandType.Text, clSafetyConnObj.GetSqlParam("@ReportCode", SqlDbType.VarChar, reportCode));

            if (parentIdEmp != null && parentIdEmp.Any())
            {
                return parentIdEmp.First();
            }
            return null;
        }

        /// <summary>
        /// Returns the company email and display title of a user within an organisation, or (null,
        /// null) if no employee row matches. Exceptions are not caught here.
        /// </summary>
        public async Task<(string Mail, string DisplayTitle)> GetEmployeeEmail(long userId, int OrgId)
        {
            string query = @"select CompanyEmail,DisplayTitle from [sCommon].[vExtEmployeeWithAllUser] where UserId = @UserId and OrgID=@OrgId ";
            var response = await clSafetyConnObj.ExecuteSQLAsync<(string Mail, string DisplayTitle)>(query, CommandType.Text,
            clSafetyConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, userId.ToString()),
            clSafetyConnObj.GetSqlParam("@OrgId", SqlDbType.Int, OrgId.ToString()));

            if (response != null && response.Any())
            {
                return response.First();
            }
            return (null, null);
        }

        /// <summary>
        /// Expects the procedure to return three result sets: the occupational record in table 0,
        /// the report preparation documents in table 1 and the management-approved report documents
        /// in table 2. The documents are attached only when table 0 yields a record, so a missing
        /// record returns null without touching the other tables.
        /// </summary>
        public async Task<SafetyOccupational> GetOccupationalDetailsById(long id)
        {
            var parameters = new SqlParameter[]
            {
             clSafetyConnObj.GetSqlParam("@OccupationalId", SqlDbType.BigInt, id.ToString())
            };
            var dataSet = await clSafetyConnObj.getDataSetAsync("[sSafe].[sp_GetOccupationalAllDetails]", CommandType.StoredProcedure, parameters);
            if (dataSet == null || dataSet.Tables.Count == 0) return null;

            var survey = MapDataTableToObject<SafetyOccupational>(dataSet.Tables[0]).FirstOrDefault();
            if (survey != null)
            {
                survey.ReportPreparationDocs = MapDataTableToObject<InvestigationDocs>(dataSet.Tables[1]);
                survey.ManagementApprovedReportDocs = MapDataTableToObject<ManagementApprovedReportDocs>(dataSet.Tables[2]);
            }
            return survey;
        }

        /// <summary>
        /// Builds the report's action timeline. It converts each CompletedDate with
        /// IdHelper.GetConvertToIST and flags the entries that belong to the given active user. An
        /// exception is logged, and whatever list had been built so far is returned.
        /// </summary>
        public async Task<List<SafetyLogTimeLine>> GetOccupationalLogByID(long reportId, long activeUserId)
        {
            var INSData = new List<SafetyLogTimeLine>();
            try
            {
                var paramsSql = new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.BigInt, reportId.ToString())
                };
                var results = await clSafetyConnObj.ExecuteSQLAsync<SafetyLogTimeLine>("[sSafe].[sp_GetOccupationalLogTimeline]", CommandType.StoredProcedure, paramsSql);

                INSData = results.ToList();
                foreach (var item in INSData)
                {
                    item.CompletedDate = LordeFen.Core.IdHelper.GetConvertToIST(item.CompletedDate);
                    // The pattern match is true only when EmployeeId holds a long. For example,
                    // EmployeeId 42 with activeUserId 42 gives true, while a null EmployeeId or 43
                    // gives false.
                    item.IsActiveUser = item.EmployeeId is long id && id == activeUserId ? true : false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return INSData;
        }

        /// <summary>
        /// Fetches the why-why analysis rows for a report preparation id. An exception leaves the
        /// empty list in place and returns it.
        /// </summary>
        public async Task<List<WhyWhyAnalysis>> GetWhyWhyAnalysis(int rpId)
        {
            var listWhyWhyAnalysis = new List<WhyWhyAnalysis>();
            try
            {
                var paramsSql = new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@rRPId", SqlDbType.Int, rpId.ToString())
                };
                listWhyWhyAnalysis = (await clSafetyConnObj.ExecuteSQLAsync<WhyWhyAnalysis>("[sSafe].[sp_GetWhyWhyAnalysis]", CommandType.StoredProcedure, paramsSql)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return listWhyWhyAnalysis;
        }

        /// <summary>
        /// Assembles view details from five result sets in a fixed order: incident information,
        /// rest advised by doctor, gemba details, victims and countermeasures. IncidentInfo is null
        /// when table 0 has no rows. Exceptions are not caught here.
        /// </summary>
        public async Task<InspectionViewDetails> GetIncidentInformationViewDetails(long reportId)
        {
            DataSet dataSet = await clSafetyConnObj.getDataSetAsync("[sSafe].[sp_GetIncidentInformationViewDetails]", CommandType.StoredProcedure, clSafetyConnObj.GetSqlParam("@RPId", SqlDbType.BigInt, reportId.ToString()));
            if (dataSet == null || dataSet.Tables.Count == 0) return null;

            var inspection = new InspectionViewDetails();
            inspection.IncidentInfo = MapDataTableToObject<IncidentInformation>(dataSet.Tables[0]).FirstOrDefault();
            if (dataSet.Tables[1] != null)
            {
                inspection.restAdvisedByDoctorSummaries = MapDataTableToObject<RestAdvisedByDoctorSummary>(dataSet.Tables[1]).ToList();
            }
            if (dataSet.Tables[2] != null)
            {
                inspection.gembaDetails = MapDataTableToObject<GembaDetail>(dataSet.Tables[2]).ToList();
            }
            if (dataSet.Tables[3] != null)
            {
                inspection.VictimDetails = MapDataTableToObject<VictimDetail>(dataSet.Tables[3]).ToList();
            }
            if (dataSet.Tables[4] != null)
            {
                inspection.CounterMeasures = MapDataTableToObject<ViewCounterMeasure>(dataSet.Tables[4]).ToList();
            }
            return inspection;
        }
        /// <summary>
        /// Loads the stage history and rewrites each ActionDateTime string for display. Empty or
        /// null values become "-". The others must match "yyyy-MM-dd HH:mm:ss" exactly, or
        /// ParseExact throws. Because Data is assigned before the loop, a parse failure returns the
        /// list with only the earlier items reformatted.
        /// </summary>
        public async Task<List<StageDetails>> GetStageDetailsOccupational(long ReportId)
        {
            var Data = new List<StageDetails>();
            try
            {
                var paramsSql = new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.BigInt, ReportId.ToString())
                };
                IEnumerable<StageDetails> results = await clSafetyConnObj.ExecuteSQLAsync<StageDetails>("[sSafe].[sp_GetStageDetailsOccupational]", CommandType.StoredProcedure, paramsSql);
                Data = results.ToList();
                string format = "yyyy-MM-dd HH:mm:ss";
                foreach (var item in Data)
                {
                    // The parsed value goes through GetConvertToIST, then is formatted day-first
                    // with a 12-hour clock. For example, an hour of 14 in the source shows as 02
                    // followed by the current culture's PM designator.
                    item.ActionDateTime = !string.IsNullOrEmpty(item.ActionDateTime) ? LordeFen.Core.IdHelper.GetConvertToIST(DateTime.ParseExact(item.ActionDateTime, format, CultureInfo.InvariantCulture)).ToString("dd/MM/yyyy hh:mm:ss tt") : "-";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Data;
        }
        #region Dashboard

        /// <summary>
        /// Builds the dashboard's pending cards for the session's location, store location and
        /// user. Table 0 gives one card per row, with TypeId from column 0 and HeaderName from
        /// column 1. Table 1 gives task rows read by position as Count, Name, Type and Link. Each
        /// task is attached to the card whose TypeId equals its Type column.
        /// </summary>
        public async Task<List<pendingCard>> GetPendingCountforDashboard()
        {
            var Data = new List<pendingCard>();
            try
            {
                var TaskList = await clSafetyConnObj.getDataSetAsync("[sSafe].[GetInuryDashboardCount]", CommandType.StoredProcedure,
                    clSafetyConnObj.GetSqlParam("@LocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId),
                    clSafetyConnObj.GetSqlParam("@StroreLocation", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId),
                    clSafetyConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                if (TaskList != null && TaskList.Tables[0] != null && TaskList.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dataRow in TaskList.Tables[0].Rows)
                    {
                        Data.Add(new pendingCard { TypeId = Convert.ToInt32(dataRow[0]), HeaderName = dataRow[1].ToString() });
                    }

                    // Task lists are set up only when table 1 has rows. In that case every card
                    // gets a list, which may be empty, while without table 1 rows the cards keep
                    // their default tasks value.
                    if (Data.Count > 0 && TaskList.Tables[1] != null && TaskList.Tables[1].Rows.Count > 0)
                    {
                        foreach (var item in Data)
                        {
                            item.tasks = new List<pendingTask>();

                            // Rows with a null type column are skipped before conversion. Each
                            // card scans all of table 1, so for example a card with TypeId 2
                            // collects only the rows whose column 2 equals 2.
                            var Rows = TaskList.Tables[1].AsEnumerable().Where(r => r[2] != DBNull.Value && Convert.ToInt32(r[2]) == item.TypeId).ToList();
                            if (Rows.Count > 0)
                            {
                                foreach (DataRow row in Rows)
                                {
                                    item.tasks.Add(new pendingTask { Count = Convert.ToInt32(row[0]), Name = row[1].ToString(), Type = Convert.ToInt32(row[2]), Link = row[3].ToString() });
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Data;
        }

        /// <summary>
        /// Returns dashboard counts grouped into five categories, each pre-filled with zeros. A
        /// missing table, an empty table or an exception therefore leaves zeros rather than missing
        /// keys. For example, if only three tables come back, InjuryClassification and
        /// InjuryCauseWise stay at 0. Only the first row of each table is read, and columns are
        /// looked up by exact name.
        /// </summary>
        public async Task<Dictionary<string, Dictionary<string, int>>> GetSummaryDataforDashboard(int Type, DateOnly? FromDate, DateOnly? ToDate)
        {
            var result = new Dictionary<string, Dictionary<string, int>>
                    {
                        ["InjuryType"] = new Dictionary<string, int> { ["InPlant"] = 0, ["OutSide"] = 0 },
                        ["RankWise"] = new Dictionary<string, int> { ["A"] = 0, ["B"] = 0, ["C"] = 0, ["D"] = 0, ["E"] = 0 },
                        ["TotalIncident"] = new Dictionary<string, int> { ["Incidents"] = 0 },
                        ["InjuryClassification"] = new Dictionary<string, int> { ["WorkRelated"] = 0, ["NonWorkRelated"] = 0 },
                        ["InjuryCauseWise"] = new Dictionary<string, int> { ["Act"] = 0, ["Condition"] = 0 }
                    };

            try
            {
                DataSet resultSet = await clSafetyConnObj.getDataSetAsync("[sSafe].[GetInuryDashboardSummaryData]", CommandType.StoredProcedure,
                    clSafetyConnObj.GetSqlParam("@Type", SqlDbType.Int, Type),
                    clSafetyConnObj.GetSqlParam("@FromDate", SqlDbType.Date, FromDate?.ToString("yyyy-MM-dd")),
                    clSafetyConnObj.GetSqlParam("@ToDate", SqlDbType.Date, ToDate?.ToString("yyyy-MM-dd")),
                    clSafetyConnObj.GetSqlParam("@LocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()));

                if (resultSet != null)
                {
                    // Table 1: InjuryType
                    if (resultSet.Tables.Count > 0 && resultSet.Tables[0].Rows.Count > 0)
                    {
                        result["InjuryType"]["InPlant"] = Convert.ToInt32(resultSet.Tables[0].Rows[0]["InPlant"]);
                        result["InjuryType"]["OutSide"] = Convert.ToInt32(resultSet.Tables[0].Rows[0]["OutSide"]);
                    }

                    // Table 2: RankWise
                    if (resultSet.Tables.Count > 1 && resultSet.Tables[1].Rows.Count > 0)
                    {
                        result["RankWise"]["A"] = Convert.ToInt32(resultSet.Tables[1].Rows[0]["A"]);
                        result["RankWise"]["B"] = Convert.ToInt32(resultSet.Tables[1].Rows[0]["B"]);
                        result["RankWise"]["C"] = Convert.ToInt32(resultSet.Tables[1].Rows[0]["C"]);
                        result["RankWise"]["D"] = Convert.ToInt32(resultSet.Tables[1].Rows[0]["D"]);
                        result["RankWise"]["E"] = Convert.ToInt32(resultSet.Tables[1].Rows[0]["E"]);
                    }

                    // Table 3: TotalIncident
                    if (resultSet.Tables.Count > 2 && resultSet.Tables[2].Rows.Count > 0)
                    {
                        // The source column is named TotalIncident but is stored under the key
                        // "Incidents".
                        result["TotalIncident"]["Incidents"] = Convert.ToInt32(resultSet.Tables[2].Rows[0]["TotalIncident"]);
                    }

                    // Table 4: InjuryClassification
                    if (resultSet.Tables.Count > 3 && resultSet.Tables[3].Rows.Count > 0)
                    {
                        result["InjuryClassification"]["WorkRelated"] = Convert.ToInt32(resultSet.Tables[3].Rows[0]["WorkRelated"]);
                        result["InjuryClassification"]["NonWorkRelated"] = Convert.ToInt32(resultSet.Tables[3].Rows[0]["NonWorkRelated"]);
                    }

                    // Table 5: InjuryCauseWise
                    if (resultSet.Tables.Count > 4 && resultSet.Tables[4].Rows.Count > 0)
                    {
                        result["InjuryCauseWise"]["Act"] = Convert.ToInt32(resultSet.Tables[4].Rows[0]["Act"]);
                        result["InjuryCauseWise"]["Condition"] = Convert.ToInt32(resultSet.Tables[4].Rows[0]["Condition"]);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return result;
        }

        #endregion Dashboard
    }
}
