/*
 * Data access for traffic-incident safety records. Each public method calls one stored procedure
 * in the sSafe schema through a clConn built from the safety connection string. Reads use either
 * ExecuteSQLAsync, which gives typed rows directly, or getDataSetAsync, whose result tables are
 * taken by position and mapped with the reflection-based MapDataTableToObject. The save methods
 * send scalar parameters, plus a table-valued document list for the doctor's rest advice, and then
 * read output parameters back from the same parameter objects.
 * GetAllTrafficApproverListWithComment calls OnGetAllTrafficApproverComment and merges its rows
 * into the approver list. Error handling differs by method: some log and return an empty list or
 * 0, some return null, and others let the exception through or rethrow it.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using MimeKit.Encodings;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Safety.IncidentDA
{
    /// <summary>
    /// Holds only the two injected option objects, so each method works on its own per call with no
    /// state shared between calls.
    /// </summary>
    public class TrafficMyActionDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<ConnectionStrings> strSafetyConnectionString;
        public TrafficMyActionDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<ConnectionStrings> _strSafetyConnectionString)
        {
            strConnectionString = _strConnectionString;
            strSafetyConnectionString = _strSafetyConnectionString;
        }

        /// <summary>
        /// Creates a new clConn on every read, so a method that reads it several times (once for
        /// the call and once per GetSqlParam) works with separate instances; no connection object
        /// is kept in a field.
        /// </summary>
        private clConn clSafetyConnObj { get { return new clConn(strSafetyConnectionString); } }

        /// <summary>
        /// Builds one T per row by copying each column whose name matches a public instance
        /// property. Values are assigned as they are through reflection with no conversion, so the
        /// column's CLR type must be assignable to the property type or SetValue throws
        /// ArgumentException. DBNull cells are skipped and leave the property at whatever the
        /// parameterless constructor set. An empty table gives an empty list, and columns with no
        /// matching property are ignored.
        /// </summary>
        private List<T> MapDataTableToObject<T>(DataTable table) where T : new()
        {
            var list = new List<T>();
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (var prop in properties)
                {
                    // Checking Contains first avoids the ArgumentException that the DataRow
                    // indexer throws for a column name the table does not have.
                    if (table.Columns.Contains(prop.Name) && row[prop.Name] != DBNull.Value)
                    {
                        prop.SetValue(item, row[prop.Name]);
                    }
                }
                list.Add(item);
            }
            return list;
        }

        #region My Gemba
        private const string _UpdateStatus = "[sSafe].sp_UpdateInspectionLogStatusNew";
        private const string _GetRecord = "[sSafe].sp_GetAllInspectionByEmployee";
        private const string _RejectInspection = "[sSafe].sp_NewRejectInspection";

        /// <summary>
        /// Returns the Gemba rows for a location, user and employee code. Any failure, including a
        /// null employeeCode whose ToString call throws inside the try, is logged and gives an
        /// empty list rather than an exception.
        /// </summary>
        public async Task<List<TrafficMyGembaDetailsPagination>> MyGenbaDetailsPaginationNew(long locationId, long userId, string employeeCode)
        {
            List<TrafficMyGembaDetailsPagination> IncData = new List<TrafficMyGembaDetailsPagination>();

            try
            {
                // The employee code travels as text but is declared as BigInt, in the same way as
                // the numeric ids.
                IncData = (await clSafetyConnObj.ExecuteSQLAsync<TrafficMyGembaDetailsPagination>(@"[sSafe].[sp_TrafficGetMyGenbaDetailsPaginationForHealth]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@rLocationId",SqlDbType.BigInt, locationId.ToString()),
                    clSafetyConnObj.GetSqlParam("@UserId",SqlDbType.BigInt, userId.ToString()),
                    clSafetyConnObj.GetSqlParam("@EmployeeCode",SqlDbType.BigInt, employeeCode.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return IncData;
        }
        #endregion

        #region Rest Advised By Doctor

        public async Task<(long Result, string ReportCode)> AddOrUpdateTrafficRestAdvisedByDoctorAsync(TrafficRestAdvisedByDoc restAdvisedByDoc)
        {
            var spParams = new List<SqlParameter>
            {
                new SqlParameter("@Id", restAdvisedByDoc.Id),
                new SqlParameter("@VictimDetailId", restAdvisedByDoc.VictimDetailId),
                new SqlParameter("@EmployeeId", restAdvisedByDoc.EmployeeId),
                new SqlParameter("@ReportId", restAdvisedByDoc.ReportId),
                new SqlParameter("@InjuryManagementId", restAdvisedByDoc.InjuryManagementId),
                new SqlParameter("@InjurySummary", restAdvisedByDoc.InjurySummary),
                new SqlParameter("@NoOfRestDays", restAdvisedByDoc.NoOfRestDays),
                new SqlParameter("@AffectedBodyParts", restAdvisedByDoc.AffectedBodyParts ?? (object)DBNull.Value),
                new SqlParameter("@RankOfAccident", restAdvisedByDoc.RankOfAccident),
                new SqlParameter("@InjuryDetails", restAdvisedByDoc.InjuryDetails),
                new SqlParameter("@InjuredBodyParts", restAdvisedByDoc.InjuredBodyParts),
                new SqlParameter("@MedicalTreatmentDetails", restAdvisedByDoc.MedicalTreatmentDetails),
                new SqlParameter("@CommentByDoctor", restAdvisedByDoc.CommentByDoctor),
                new SqlParameter("@InfoConfirmByCMO", restAdvisedByDoc.InfoConfirmByCMO),
                new SqlParameter("@CreatedDateTime", restAdvisedByDoc.CreatedDateTime),
                new SqlParameter("@CreatedUserId", restAdvisedByDoc.CreatedUserId),
                new SqlParameter("@UpdatedDateTime", restAdvisedByDoc.UpdatedDateTime),
                new SqlParameter("@UpdatedUserId", restAdvisedByDoc.UpdatedUserId),
                new SqlParameter("@InDraft", restAdvisedByDoc.InDraft),
                new SqlParameter("@IsFatal", restAdvisedByDoc.IsFatal),
                new SqlParameter("@DisabilityLevelId", restAdvisedByDoc.DisabilityLevelId),
                new SqlParameter("@FatalRemarks", restAdvisedByDoc.FatalRemarks),
                new SqlParameter { ParameterName = "@Result", SqlDbType = SqlDbType.Int, Direction = ParameterDirection.Output },
                new SqlParameter { ParameterName = "@ReportCode", SqlDbType = SqlDbType.NVarChar, Size = 150, Direction = ParameterDirection.Output }
            };

            // A structured parameter is matched to its table type by column position, so the order
            // and types here must line up with [sSafe].[DoctorDocumentsTableType]; Rows.Add
            // converts each value to its column's type.
            var docTable = new DataTable();
            docTable.Columns.Add("Id", typeof(int));
            docTable.Columns.Add("Name", typeof(string));
            docTable.Columns.Add("FileUrl", typeof(string));
            docTable.Columns.Add("VictimDetailId", typeof(long));

            // A null InvestigationDocs throws NullReferenceException before the database is
            // called, while an empty list sends an empty table.
            foreach (var doc in restAdvisedByDoc.InvestigationDocs)
            {
                docTable.Rows.Add(doc.Id, doc.Name, doc.FileUrl, doc.VictimDetailId);
            }

            var investigationDocsParam = new SqlParameter("@InvestigationDocs", SqlDbType.Structured)
            {
                TypeName = "[sSafe].[DoctorDocumentsTableType]",
                Value = docTable
            };
            spParams.Add(investigationDocsParam);

            await clSafetyConnObj.ExecuteNonQueryStoredProcedureAsync("[sSafe].[sp_TrafficAddUpdateRestAdvisedByDoctor]", spParams);

            // Outputs are read back from the same SqlParameter objects that were put in spParams.
            // Convert.ToInt64 turns a null value into 0 but throws InvalidCastException on DBNull,
            // while Convert.ToString turns either one into an empty string.
            long result = Convert.ToInt64(spParams.First(p => p.ParameterName == "@Result").Value);
            string reportCode = Convert.ToString(spParams.First(p => p.ParameterName == "@ReportCode").Value);

            return (result, reportCode);
        }

        #endregion

        #region Final Submit Rest Advised By Doctor

        /// <summary>
        /// Marks the doctor's rest advice as finally submitted and returns the scalar that the
        /// procedure selects, converted to long. Any failure, including a non-numeric scalar, is
        /// logged and gives 0, and a null scalar also converts to 0, so 0 means either nothing came
        /// back or an error.
        /// </summary>
        public async Task<long> TrafficFinalSubmitRestAdvisedByDoctor(TrafficFinalSubmitDoctor finalSubmitDoctor)
        {
            long ReportId = 0;
            try
            {
                SqlParameter[] parameters = {
                    clSafetyConnObj.GetSqlParam("@rReportId", SqlDbType.BigInt, Convert.ToString(finalSubmitDoctor.ReportId)),
                    clSafetyConnObj.GetSqlParam("@rLogId", SqlDbType.BigInt, Convert.ToString(finalSubmitDoctor.LogId)),
                    clSafetyConnObj.GetSqlParam("@UpdatedDateTime", SqlDbType.DateTime, finalSubmitDoctor.UpdatedDateTime.ToString("yyyy-MM-dd HH:mm:ss")),
                    clSafetyConnObj.GetSqlParam("@UpdatedUserId", SqlDbType.BigInt,Convert.ToString(finalSubmitDoctor.UpdatedUserId)),
                };
                string result = await clSafetyConnObj.ExecuteSQLScalarAsync("[sSafe].[sp_TrafficSubmitRestAdvisedByDoctor]", CommandType.StoredProcedure, parameters);

                ReportId = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ReportId;
        }

        #endregion

        #region Traffic Revisit Injured Person 
        /// <summary>
        /// Looks up one revisit record by victim id through sp_GetFireRevisitInjuredDetailsById and
        /// maps its first table to FireRevisitInjuredPerson. It returns null when no dataset or no
        /// tables come back, or when the first table has no rows. Query errors are not caught.
        /// </summary>
        public async Task<FireRevisitInjuredPerson> GetTrafficReportRevisitInjuredDetailsById(long VictimId)
        {

            DataSet ds = await clSafetyConnObj.getDataSetAsync("[sSafe].[sp_GetFireRevisitInjuredDetailsById]", CommandType.StoredProcedure, new SqlParameter[]
            {
                clSafetyConnObj.GetSqlParam("@VictimDetailId", SqlDbType.BigInt, VictimId.ToString()),
            });

            if (ds == null || ds.Tables.Count == 0)
                return null;



            DataTable data = ds.Tables[0];
            return MapDataTableToObject<FireRevisitInjuredPerson>(data).FirstOrDefault();
        }

        /// <summary>
        /// Saves a revisit of an injured person and returns the procedure's result code, its report
        /// code and whether the accident rank changed. The updating user and time come from the
        /// current SecuritySession and the server's local clock, not from the input object. A
        /// failed call is logged and rethrown, so the outputs are read only after a successful
        /// call.
        /// </summary>
        public async Task<(long Result, string ReportCode, bool isRankUpdated)> AddOrUpdateTrafficRevisitInjuredPersonAsync(TrafficRevisitInjuredPerson revisitInjuredPerson)
        {
            var spParams = new List<SqlParameter>
    {
                new SqlParameter("@VictimDetailId", revisitInjuredPerson.VictimDetailId),
                new SqlParameter("@ReportId", revisitInjuredPerson.ReportId),
                new SqlParameter("@RevisitResumeDutyDate", revisitInjuredPerson.RevisitResumeDutyDate ?? (object)DBNull.Value),
                new SqlParameter("@OrganizationLeftDate", revisitInjuredPerson.OrganizationLeftDate ?? (object)DBNull.Value),
                new SqlParameter("@RevisitIsLeftOrg", revisitInjuredPerson.RevisitIsLeftOrg),
                new SqlParameter("@RevisitComment", revisitInjuredPerson.RevisitComment),
                new SqlParameter("@RevisitStatus", revisitInjuredPerson.RevisitStatus ?? (object)DBNull.Value),
                new SqlParameter("@NoOfRestDays", revisitInjuredPerson.NoOfRestDays ?? (object)DBNull.Value),
                new SqlParameter("@RevisitFitnessStatus", revisitInjuredPerson.RevisitFitnessStatus ?? (object)DBNull.Value),
                new SqlParameter("@IsFatal", revisitInjuredPerson.IsFatal),
                new SqlParameter("@FatalRemark", revisitInjuredPerson.FatalRemark),
                new SqlParameter("@UpdatedUserId", SecuritySession.UserProfile.UserId),
                new SqlParameter("@UpdatedDateTime", DateTime.Now),
                new SqlParameter {ParameterName = "@Result", SqlDbType = SqlDbType.Int, Direction = ParameterDirection.Output},
                new SqlParameter {ParameterName = "@ReportCode", SqlDbType = SqlDbType.NVarChar, Size = 150,Direction = ParameterDirection.Output},
                new SqlParameter {ParameterName = "@isRankUpdated", SqlDbType = SqlDbType.Bit, Size = 150,Direction = ParameterDirection.Output}
             }; 
            try
            {
                await clSafetyConnObj.ExecuteNonQueryStoredProcedureAsync("[sSafe].[sp_TrafficAddUpdateRevisitInjuredPerson]", spParams);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }


            long result = Convert.ToInt64(spParams.First(p => p.ParameterName == "@Result").Value);
            string reportCode = Convert.ToString(spParams.First(p => p.ParameterName == "@ReportCode").Value);
            // The bit output is turned into text and then parsed. A returned true becomes "True"
            // and parses to true, but a null or DBNull value becomes an empty string, which makes
            // Convert.ToBoolean throw FormatException.
            string isRankUpdated = Convert.ToString(spParams.First(p => p.ParameterName == "@isRankUpdated").Value);

            return (result, reportCode, Convert.ToBoolean(isRankUpdated));
        }
        #endregion 

        #region Traffic Management Approved Report 
        /// <summary>
        /// Loads a traffic report with its two document lists. Table 0 holds the header, table 1
        /// the report-preparation documents and table 2 the management-approved documents. When a
        /// header row exists but fewer than three tables come back, the DataTableCollection indexer
        /// throws, and nothing here catches it. Returns null when nothing or no header row is
        /// returned.
        /// </summary>
        public async Task<TrafficReportPreparationDetails> GetTrafficDetailsById(long id)
        {
            DataSet ds = await clSafetyConnObj.getDataSetAsync("[sSafe].[sp_TrafficGetAllDetails]", CommandType.StoredProcedure, new SqlParameter[]
            {
                clSafetyConnObj.GetSqlParam("@TrafficId", SqlDbType.BigInt, id.ToString()),
            });

            if (ds == null || ds.Tables.Count == 0)
                return null;


            DataTable detailsData = ds.Tables[0];
            // trafficLogId holds the mapped header object itself, which is later filled with the
            // document lists and returned.
            var trafficLogId = MapDataTableToObject<TrafficReportPreparationDetails>(detailsData).FirstOrDefault();

            if (trafficLogId != null)
            {
                trafficLogId.TrafficReportPreparationDocs = MapDataTableToObject<TrafficInvestigationDocs>(ds.Tables[1]);
                trafficLogId.ManagementApprovedReportDocs = MapDataTableToObject<TrafficManagementApprovedReportDocs>(ds.Tables[2]);
            }

            return trafficLogId;
        }

        /// <summary>
        /// Assembles the full incident view from seven result tables read by position: incident
        /// header, doctor summaries, victims, Gemba details, countermeasures,
        /// TrafficNonSelvevoVictimDetail rows and photographs. Returns null only when no dataset or
        /// no tables come back.
        /// </summary>
        public async Task<TrafficInspectionViewDetails> GetTrafficIncidentInformationViewDetails(long reportId)
        {
            DataSet ds = await clSafetyConnObj.getDataSetAsync("[sSafe].[sp_TrafficGetIncidentInformationViewDetails]", CommandType.StoredProcedure, new SqlParameter[]
            {
                clSafetyConnObj.GetSqlParam("@RPId", SqlDbType.BigInt, reportId.ToString()),
            });

            if (ds == null || ds.Tables.Count == 0)
                return null;

            TrafficInspectionViewDetails vewDetails = new TrafficInspectionViewDetails();
            // The DataTableCollection indexer throws for an index that does not exist rather than
            // returning null. If fewer tables come back, the catch logs the error and the partly
            // filled object is still returned, with the later sections left at their defaults.
            try
            {
                vewDetails.IncidentInfo = MapDataTableToObject<TrafficIncidentInformation>(ds.Tables[0]).FirstOrDefault();
                if (ds.Tables[1] != null)
                {
                    vewDetails.restAdvisedByDoctorSummaries = MapDataTableToObject<TrafficRestAdvisedByDoctorSummary>(ds.Tables[1]).ToList();
                }
                if (ds.Tables[2] != null)
                {
                    vewDetails.VictimDetails = MapDataTableToObject<TrafficVictimDetails>(ds.Tables[2]).ToList();
                }
                if (ds.Tables[3] != null)
                {
                    vewDetails.gembaDetails = MapDataTableToObject<TrafficGembaDetail>(ds.Tables[3]).ToList();
                }

                if (ds.Tables[4] != null)
                {
                    vewDetails.CounterMeasures = MapDataTableToObject<CounterMeasureView>(ds.Tables[4]).ToList();
                }
                if (ds.Tables[5] != null)
                {
                    vewDetails.trafficNonSelvevoVictimDetail = MapDataTableToObject<TrafficNonSelvevoVictimDetail>(ds.Tables[5]).ToList();
                }
                if (ds.Tables[6] != null)
                {
                    vewDetails.PhotographIllustration = MapDataTableToObject<TrafficInvestigationDocs>(ds.Tables[6]).ToList();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return vewDetails;
        }

        /// <summary>
        /// Returns the approvers for an organisation and report, merged with their stage comments.
        /// Any exception is logged and makes this method return null instead of a list. That
        /// includes the NullReferenceException raised when OnGetAllTrafficApproverComment itself
        /// failed and returned null.
        /// </summary>
        public async Task<List<GetTrafficApproverEmployee>> GetAllTrafficApproverListWithComment(int? OrgId, long ReportId)
        {
            List<GetTrafficApproverEmployee> approverData = new List<GetTrafficApproverEmployee>();
            try
            {
                var data = await clSafetyConnObj.ExecuteSQLAsync<GetTrafficApproverEmployee>("[sSafe].[sp_TrafficGetAllApproverAuthorityWithCM]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@OrgId",SqlDbType.Int, OrgId.ToString()),
                    clSafetyConnObj.GetSqlParam("@ReportId",SqlDbType.BigInt, ReportId.ToString())
                });
                approverData = data.ToList();
                List<GetOccupationalApproverComment> approverComments = await OnGetAllTrafficApproverComment(ReportId);
                if (approverComments.Count > 0)
                {
                    foreach (var item in approverComments)
                    {
                        // Each comment's CompletedDate is formatted to millisecond text and parsed
                        // back with the same pattern, which drops anything below a millisecond. It
                        // is then shifted by IdHelper.GetConvertToIST, and the comment objects are
                        // changed in place.
                        var date = item.CompletedDate.HasValue ? item.CompletedDate.GetValueOrDefault().ToString("yyyy-MM-dd HH:mm:ss:fff") : null;
                        item.CompletedDate = item.CompletedDate.HasValue ? IdHelper.GetConvertToIST(DateTime.ParseExact(date, "yyyy-MM-dd HH:mm:ss:fff", CultureInfo.InvariantCulture)) : item.CompletedDate;
                    }
                    foreach (var item in approverData)
                    {
                        // Only the first comment found for a stage is copied, whoever wrote it,
                        // and its date becomes display text in dd/MM/yyyy hh:mm:ss tt form.
                        var itemDec = approverComments.FirstOrDefault(x => x.StageId == item.StageID);
                        if (itemDec != null)
                        {
                            item.CompletedDate = itemDec.CompletedDate.HasValue ? itemDec.CompletedDate.GetValueOrDefault().ToString("dd/MM/yyyy hh:mm:ss tt") : null;
                            item.Comment = itemDec.Comment;
                            item.Status = itemDec.Status;
                        }
                    }

                    // For a stage that has any comment whose Status is not Active, only the
                    // approvers whose EmployeeName matches one of those comments are kept. For
                    // example, if stage 3 lists approvers A and B and has a non-Active comment by
                    // A, then B is dropped and A stays. A stage whose comments are all Active
                    // keeps every approver.
                    var filterStageIds = approverComments.Where(x => x.Status != (int)DrStatusEnum.Active).Select(x => new { x.StageId, x.EmployeeName }).ToList();
                    approverData = approverData.Where(emp => !filterStageIds.Any(f => f.StageId == emp.StageID) || filterStageIds.Where(f => f.StageId == emp.StageID).Any(f => f.EmployeeName == emp.EmployeeName)).ToList();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }

            return approverData;
        }

        /// <summary>
        /// Returns the approver comment rows for a report. On failure it logs and returns null
        /// rather than an empty list, so callers must check for null before using Count.
        /// </summary>
        public async Task<List<GetOccupationalApproverComment>> OnGetAllTrafficApproverComment(long ReportId)
        {
            List<GetOccupationalApproverComment> trafficApproverComments = new List<GetOccupationalApproverComment>();
            try
            {
                var data = await clSafetyConnObj.ExecuteSQLAsync<GetOccupationalApproverComment>("[sSafe].[sp_GetTrafficApproverComment]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@ReportId",SqlDbType.BigInt, ReportId.ToString())
                });
                trafficApproverComments = data.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }

            return trafficApproverComments;
        }

        /// <summary>
        /// Returns the why-why analysis rows for a report id, which is sent as Int rather than
        /// BigInt. Errors are logged and give an empty list.
        /// </summary>
        public async Task<List<TrafficWhyWhyAnalysis>> GetTrafficWhyWhyAnalysis(int rpId)
        {
            List<TrafficWhyWhyAnalysis> listWhyWhyAnalysis = new List<TrafficWhyWhyAnalysis>();
            try
            {
                var data = await clSafetyConnObj.ExecuteSQLAsync<TrafficWhyWhyAnalysis>("[sSafe].[sp_TrafficGetWhyWhyAnalysis]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@rRPId",SqlDbType.Int, rpId.ToString())
                });
                listWhyWhyAnalysis = data.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return listWhyWhyAnalysis;
        }

        /// <summary>
        /// Returns the stage rows for a report with each ActionDateTime rewritten as display text.
        /// </summary>
        public async Task<List<StageDetails>> GetStageDetailsTraffic(long ReportId)
        {
            List<StageDetails> Data = new List<StageDetails>();
            try
            {
                var data = await clSafetyConnObj.ExecuteSQLAsync<StageDetails>("[sSafe].[sp_GetStageDetailsTraffic]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@ReportId",SqlDbType.BigInt, ReportId.ToString())
                });
                Data = data.ToList();

                var format = "yyyy-MM-dd HH:mm:ss";
                foreach (var item in Data)
                {
                    // ActionDateTime must be text in exact yyyy-MM-dd HH:mm:ss form. It is
                    // converted by IdHelper.GetConvertToIST and shown in 12-hour form, so a
                    // converted hour of 14 reads 02 with PM, and an empty or null value becomes
                    // "-". A value in any other format throws FormatException, which the catch
                    // logs. Data is already assigned at that point, so the items before it are
                    // converted and the rest keep their raw text.
                    item.ActionDateTime = !string.IsNullOrEmpty(item.ActionDateTime) ? IdHelper.GetConvertToIST(DateTime.ParseExact(item.ActionDateTime, format, CultureInfo.InvariantCulture)).ToString("dd/MM/yyyy hh:mm:ss tt") : "-";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Data;
        }

        /// <summary>
        /// Returns the timeline entries of a report and flags the ones that belong to the given
        /// user. Errors are logged and give an empty list.
        /// </summary>
        public async Task<List<SafetyLogTimeLine>> GetTrafficLogByID(long reportId, long activeUserId)
        {
            List<SafetyLogTimeLine> INSData = new List<SafetyLogTimeLine>();

            try
            {
                INSData = (await clSafetyConnObj.ExecuteSQLAsync<SafetyLogTimeLine>(@"[sSafe].[sp_TrafficGetLogTimeline]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.BigInt, reportId.ToString())
                })).ToList();

                foreach (var item in INSData)
                {
                    // An entry with no EmployeeId is never marked as the active user; otherwise
                    // its EmployeeId must equal activeUserId exactly.
                    item.IsActiveUser = item.EmployeeId.HasValue && item.EmployeeId.Value == activeUserId ? true : false;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return INSData;
        }
        #endregion
    }
}
