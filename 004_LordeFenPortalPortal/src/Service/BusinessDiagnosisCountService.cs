/*
 * Runs a set of read-only stored procedures in the sExamination schema and wraps each result in a
 * list object with a status code and message, so query errors are not passed on to the caller.
 * Every public method follows the same path. It builds SqlParameters from an input object and runs
 * the procedure through a new clConn. It copies the rows into a List and sets StatusCode 1. It
 * then overwrites that with 3 when no rows came back, or with -1 after logging when anything
 * inside the try block throws. The only state the methods share is the injected connection-string
 * options, so they carry nothing between calls and can be called in any order.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Data;
using Microsoft.Data.SqlClient;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Has one field, set in the constructor and only read afterwards. Every query method builds
    /// its own connection helper through clConnObj instead of keeping one.
    /// </summary>
    public class BusinessDiagnosisCountService
    {
        /// <summary>
        /// Connection-string options from the host's configuration. They are stored as given and
        /// handed unchanged to every clConn built by clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Expects the options object from dependency injection. Nothing here checks it, so any
        /// problem with the options shows up only when a query method builds its clConn inside its
        /// try block.
        /// </summary>
        public BusinessDiagnosisCountService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// This is an expression-bodied property, not a cached field, so every read constructs a
        /// new clConn from the options. One query therefore creates one instance for
        /// ExecuteSQLAsync plus one for each GetSqlParam call. For example,
        /// GetDiagnosisCountAllList reads it 12 times: once for the call and once for each of its
        /// 11 parameters.
        /// </summary>
        Core.Common.clConn clConnObj => new Core.Common.clConn(strConnectionString);

        /// <summary>
        /// Runs a procedure that takes no parameters and maps its rows onto StoreLocationOut, the
        /// same row type used by the store, business, sub-business and state dropdown reads, so the
        /// caller gets a StoreLocationList.
        /// </summary>
        public async Task<StoreLocationList> DiagnosisOrderWise()
        {
            StoreLocationList DiagnosisListObj = new StoreLocationList();
            // Starts as an empty list so the Count check below always reads a non-null list. That
            // check runs only after a successful query, because the catch block returns first.
            List<StoreLocationOut> DiagnosisList = new List<StoreLocationOut>();
            string strProcedureName = "[sExamination].[pDiagnosisOrderWise]";
            try
            {
                // ToList reads all the rows before any status is set. Any error raised while the
                // rows are being read is therefore still inside the try block and comes back as
                // StatusCode -1.
                DiagnosisList = (await clConnObj.ExecuteSQLAsync<StoreLocationOut>(strProcedureName, CommandType.StoredProcedure)).ToList();

                // Success is written first and the rows are attached. An empty result keeps that
                // list attached; only the code and message are overwritten below.
                DiagnosisListObj.StatusCode = 1;
                DiagnosisListObj.StatusMessage = "Success";
                DiagnosisListObj.StoreLocationOut = DiagnosisList;

            }
            catch (Exception e)
            {
                // The full exception goes to the Serilog static logger, with e.Message used as the
                // message template. The caller never sees e.Message, only the generic text set
                // next.
                Log.Error(e, e.Message);
                DiagnosisListObj.StatusCode = -1;
                DiagnosisListObj.StatusMessage = "Request failure, please contact to system administrator.";
                // This return skips the empty-result check. On this path the row list property of
                // the wrapper is never assigned, so StatusCode -1 is the only sign of failure the
                // caller gets.
                return DiagnosisListObj;
            }

            // Count cannot be negative, so this matches only an empty result. For example, zero
            // rows turns StatusCode 1 into 3 with "No Record Found", and the empty list stays
            // attached.
            if (DiagnosisList.Count <= 0)
            {
                DiagnosisListObj.StatusCode = 3;
                DiagnosisListObj.StatusMessage = "No Record Found";
                return DiagnosisListObj;
            }
            return DiagnosisListObj;
        }

        public async Task<DiagnosisCountAllList> GetDiagnosisCountAllList(DiagnosisCountAllIn DiagnosisCountAllInObj)
        {
            DiagnosisCountAllList RoundListObj = new DiagnosisCountAllList();
            // Replaced by the query result on success. It stays empty only if the catch block
            // returns, and then it is never read.
            List<DiagnosisCountAllOut> RoundListNew1 = new List<DiagnosisCountAllOut>();
            string strProcedureName = "[sExamination].[pMobAllDiagnosisCountGet]";
            try
            {
                // The argument expressions run inside the try block. If DiagnosisCountAllInObj is
                // null, the first member access throws NullReferenceException here, and the caller
                // receives StatusCode -1 instead of an exception.
                RoundListNew1 = (await clConnObj.ExecuteSQLAsync<DiagnosisCountAllOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiagnosisCountAllInObj.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, DiagnosisCountAllInObj.SetupGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, DiagnosisCountAllInObj.SectorId.ToString()),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, DiagnosisCountAllInObj.VerticalId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, DiagnosisCountAllInObj.CompanyGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.NVarChar, DiagnosisCountAllInObj.CompanyId.ToString()),
                                        clConnObj.GetSqlParam("@rGradeId", SqlDbType.NVarChar, DiagnosisCountAllInObj.GradeId.ToString()),
                                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.NVarChar, DiagnosisCountAllInObj.FunctionId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, DiagnosisCountAllInObj.StoreLocationId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, DiagnosisCountAllInObj.EmployeeTypeGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, DiagnosisCountAllInObj.IsCurrent.ToString()))).ToList();

                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.DiagnosisCountAllOut = RoundListNew1;

            }
            catch (Exception e)
            {
                // The same logging and generic message are used in every method, so the log entry
                // is the only place that shows which procedure failed. The exception's stack trace
                // and text carry that information.
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            // An empty result is reported as code 3, not as an error. Callers must tell it apart
            // from -1, which is the only code that means the query did not complete.
            if (RoundListNew1.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        public async Task<DiagnosisCountSectorList> GetSectorwiseDiagnosisCountList(DiagnosisCountSectorIn DiagnosisCountSectorInObj)
        {
            DiagnosisCountSectorList RoundListObj = new DiagnosisCountSectorList();
            List<DiagnosisCountSectorOut> RoundListNew1 = new List<DiagnosisCountSectorOut>();
            string strProcedureName = "[sExamination].[pMobSectorWiseDiagnosisCountGet]";
            try
            {
                // SectorId, VerticalId, CompanyGroupId, CompanyId, GradeId, FunctionId and
                // StoreLocationId are all typed NVarChar after ToString, while OrgId,
                // SetupGroupId, DiseaseId, EmployeeTypeGroupId and IsCurrent are typed Int.
                RoundListNew1 = (await clConnObj.ExecuteSQLAsync<DiagnosisCountSectorOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiagnosisCountSectorInObj.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, DiagnosisCountSectorInObj.SetupGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, DiagnosisCountSectorInObj.SectorId.ToString()),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, DiagnosisCountSectorInObj.VerticalId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, DiagnosisCountSectorInObj.CompanyGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.NVarChar, DiagnosisCountSectorInObj.CompanyId.ToString()),
                                        clConnObj.GetSqlParam("@rGradeId", SqlDbType.NVarChar, DiagnosisCountSectorInObj.GradeId.ToString()),
                                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.NVarChar, DiagnosisCountSectorInObj.FunctionId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, DiagnosisCountSectorInObj.StoreLocationId.ToString()),
                                        clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, DiagnosisCountSectorInObj.DiseaseId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, DiagnosisCountSectorInObj.EmployeeTypeGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, DiagnosisCountSectorInObj.IsCurrent.ToString()))).ToList();

                // The rows are attached before the empty check, so a caller that reads
                // DiagnosisCountSectorOut on code 3 gets an empty list rather than an unset
                // property.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.DiagnosisCountSectorOut = RoundListNew1;

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            if (RoundListNew1.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Same twelve parameters, types and status handling as the sector-wise query; only the
        /// procedure name and row type differ. A filter added to one of these dimension queries has
        /// to be added to each of the others separately.
        /// </summary>
        public async Task<DiagnosisCountVerticalList> GetVerticalwiseDiagnosisCountList(DiagnosisCountVerticalIn DiagnosisCountVerticalInObj)
        {
            DiagnosisCountVerticalList RoundListObj = new DiagnosisCountVerticalList();
            List<DiagnosisCountVerticalOut> RoundListNew1 = new List<DiagnosisCountVerticalOut>();
            string strProcedureName = "[sExamination].[pMobVerticalWiseDiagnosisCountGet]";
            try
            {
                // Each GetSqlParam call reads clConnObj, so this statement builds thirteen clConn
                // instances: one for the call and one for each of the twelve parameters.
                RoundListNew1 = (await clConnObj.ExecuteSQLAsync<DiagnosisCountVerticalOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiagnosisCountVerticalInObj.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, DiagnosisCountVerticalInObj.SetupGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, DiagnosisCountVerticalInObj.SectorId.ToString()),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, DiagnosisCountVerticalInObj.VerticalId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, DiagnosisCountVerticalInObj.CompanyGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.NVarChar, DiagnosisCountVerticalInObj.CompanyId.ToString()),
                                        clConnObj.GetSqlParam("@rGradeId", SqlDbType.NVarChar, DiagnosisCountVerticalInObj.GradeId.ToString()),
                                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.NVarChar, DiagnosisCountVerticalInObj.FunctionId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, DiagnosisCountVerticalInObj.StoreLocationId.ToString()),
                                        clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, DiagnosisCountVerticalInObj.DiseaseId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, DiagnosisCountVerticalInObj.EmployeeTypeGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, DiagnosisCountVerticalInObj.IsCurrent.ToString()))).ToList();

                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.DiagnosisCountVerticalOut = RoundListNew1;

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            // Zero rows here gives code 3 even though the procedure ran without error.
            if (RoundListNew1.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        public async Task<DiagnosisCountLocationList> GetLocationwiseDiagnosisCountList(DiagnosisCountLocationIn DiagnosisCountLocationInObj)
        {
            DiagnosisCountLocationList RoundListObj = new DiagnosisCountLocationList();
            List<DiagnosisCountLocationOut> RoundListNew1 = new List<DiagnosisCountLocationOut>();
            string strProcedureName = "[sExamination].[pMobLocationWiseDiagnosisCountGet]";
            try
            {
                // The last argument here is @rFlag, which the sector-wise and vertical-wise
                // queries do not send.
                RoundListNew1 = (await clConnObj.ExecuteSQLAsync<DiagnosisCountLocationOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiagnosisCountLocationInObj.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, DiagnosisCountLocationInObj.SetupGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, DiagnosisCountLocationInObj.SectorId.ToString()),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, DiagnosisCountLocationInObj.VerticalId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, DiagnosisCountLocationInObj.CompanyGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.NVarChar, DiagnosisCountLocationInObj.CompanyId.ToString()),
                                        clConnObj.GetSqlParam("@rGradeId", SqlDbType.NVarChar, DiagnosisCountLocationInObj.GradeId.ToString()),
                                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.NVarChar, DiagnosisCountLocationInObj.FunctionId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, DiagnosisCountLocationInObj.StoreLocationId.ToString()),
                                        clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, DiagnosisCountLocationInObj.DiseaseId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, DiagnosisCountLocationInObj.EmployeeTypeGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, DiagnosisCountLocationInObj.IsCurrent.ToString()),
                                        clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, DiagnosisCountLocationInObj.Flag.ToString()))).ToList();
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.DiagnosisCountLocationOut = RoundListNew1;

            }
            catch (Exception e)
            {
                // The catch also covers building the parameters. A failure in ToString or
                // GetSqlParam is reported the same way as a database error.
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            if (RoundListNew1.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        public async Task<DiagnosisCountEmployeeList> GetEmployeewiseDiagnosisCountList(DiagnosisCountEmployeeIn DiagnosisCountEmployeeInObj)
        {
            DiagnosisCountEmployeeList RoundListObj = new DiagnosisCountEmployeeList();
            List<DiagnosisCountEmployeeOut> RoundListNew1 = new List<DiagnosisCountEmployeeOut>();
            string strProcedureName = "[sExamination].[pMobEmployeeWiseDiagnosisGet]";
            try
            {
                // The procedure name differs from the count procedures: it is
                // pMobEmployeeWiseDiagnosisGet, not a name ending in CountGet.
                RoundListNew1 = (await clConnObj.ExecuteSQLAsync<DiagnosisCountEmployeeOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiagnosisCountEmployeeInObj.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, DiagnosisCountEmployeeInObj.SetupGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, DiagnosisCountEmployeeInObj.SectorId.ToString()),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, DiagnosisCountEmployeeInObj.VerticalId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, DiagnosisCountEmployeeInObj.CompanyGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.NVarChar, DiagnosisCountEmployeeInObj.CompanyId.ToString()),
                                        clConnObj.GetSqlParam("@rGradeId", SqlDbType.NVarChar, DiagnosisCountEmployeeInObj.GradeId.ToString()),
                                        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.NVarChar, DiagnosisCountEmployeeInObj.FunctionId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, DiagnosisCountEmployeeInObj.StoreLocationId.ToString()),
                                        clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, DiagnosisCountEmployeeInObj.DiseaseId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, DiagnosisCountEmployeeInObj.EmployeeTypeGroupId.ToString()),
                                        clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, DiagnosisCountEmployeeInObj.IsCurrent.ToString()),
                                        clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, DiagnosisCountEmployeeInObj.Flag.ToString()))).ToList();
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.DiagnosisCountEmployeeOut = RoundListNew1;

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            // Code 3 here means the filters matched no rows, not that the request failed.
            if (RoundListNew1.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// StoreLocationIn is shared by four methods that each read a different subset of its
        /// members. This one reads OrgId, StateId and StoreLocationId; the business, sub-business
        /// and state reads take other members, and unused members are ignored.
        /// </summary>
        public async Task<StoreLocationList> GetStoreLocationList(StoreLocationIn StoreLocationInObj)
        {
            StoreLocationList RoundListObj = new StoreLocationList();
            List<StoreLocationOut> RoundListNew1 = new List<StoreLocationOut>();
            string strProcedureName = "[sExamination].[pMobStoreLocationGet]";
            try
            {
                // Only OrgId goes through ToString. StateId and StoreLocationId are handed to
                // GetSqlParam as they are, and both are typed NVarChar.
                RoundListNew1 = (await clConnObj.ExecuteSQLAsync<StoreLocationOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StoreLocationInObj.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rStateId", SqlDbType.NVarChar, StoreLocationInObj.StateId),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, StoreLocationInObj.StoreLocationId))).ToList();

                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.StoreLocationOut = RoundListNew1;

            }
            catch (Exception e)
            {
                // Returns right after logging, so the StoreLocationOut property is never assigned
                // on this path.
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            // With zero rows, a caller filling a dropdown receives code 3 and an empty list.
            if (RoundListNew1.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        public async Task<SetupDropDownList> GetSetupDropDownList(SetupDropDownIn SetupDropDownInObj)
        {
            SetupDropDownList RoundListObj = new SetupDropDownList();
            List<SetupDropDownOut> RoundListNew1 = new List<SetupDropDownOut>();
            string strProcedureName = "[sExamination].[pMobSetupGet]";
            try
            {
                // Both values pass through ToString before GetSqlParam, and both are typed Int.
                RoundListNew1 = (await clConnObj.ExecuteSQLAsync<SetupDropDownOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupDropDownInObj.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SetupDropDownInObj.StoreLocationId.ToString()))).ToList();

                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.SetupDropDownOut = RoundListNew1;

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            // No rows for the given organisation and store location gives code 3.
            if (RoundListNew1.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Sends seven values to pMobImproveDeteriorateCountGet and reads the rows as
        /// ImproveDeteriorateDiagnosisCountOut. Before the query, it hands clConn a name pairing
        /// for that row type. GetImproveDeteriorateEmployeeList calls the same procedure with the
        /// same parameters but reads a different row type.
        /// </summary>
        public async Task<ImproveDeteriorateDiagnosisCountList> GetImproveDeteriorateDiagnosisCountList(ImproveDeteriorateDiagnosisCountIn ImproveDeteriorateDiagnosisCountInObj)
        {
            ImproveDeteriorateDiagnosisCountList RoundListObj = new ImproveDeteriorateDiagnosisCountList();
            List<ImproveDeteriorateDiagnosisCountOut> ImproveDeteriorateDiagnosisCountOutList = new List<ImproveDeteriorateDiagnosisCountOut>();
            string strProcedureName = "[sExamination].[pMobImproveDeteriorateCountGet]";
            try
            {
                // Pairs the name UP with Up. The dictionary is rebuilt on every call and passed to
                // customMapper together with the row type it applies to.
                Dictionary<String, String> colMappings = new Dictionary<String, String>()
                {
                    { "UP","Up" }
                };
                // This call reads clConnObj and so uses a new clConn instance; the ExecuteSQLAsync
                // below uses a different one. The pairing can affect that query only through state
                // that clConn keeps outside a single instance. Calling customMapper before the
                // query matters, because reversing the order would register the pairing after the
                // rows were read.
                clConnObj.customMapper<ImproveDeteriorateDiagnosisCountOut>(colMappings);
                // SectorId, VerticalId and StateId are passed without ToString and typed NVarChar.
                // Setup1Id, Setup2Id and Flag are typed Int. @rIsCurrent is typed VarChar here,
                // while the diagnosis count queries type it Int.
                ImproveDeteriorateDiagnosisCountOutList = (await clConnObj.ExecuteSQLAsync<ImproveDeteriorateDiagnosisCountOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, ImproveDeteriorateDiagnosisCountInObj.SectorId),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, ImproveDeteriorateDiagnosisCountInObj.VerticalId),
                                        clConnObj.GetSqlParam("@rStateId", SqlDbType.NVarChar, ImproveDeteriorateDiagnosisCountInObj.StateId),
                                        clConnObj.GetSqlParam("@rSetup1Id", SqlDbType.Int, ImproveDeteriorateDiagnosisCountInObj.Setup1Id.ToString()),
                                        clConnObj.GetSqlParam("@rSetup2Id", SqlDbType.Int, ImproveDeteriorateDiagnosisCountInObj.Setup2Id.ToString()),
                                        clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, ImproveDeteriorateDiagnosisCountInObj.Flag.ToString()),
                                        clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, ImproveDeteriorateDiagnosisCountInObj.IsCurrent.ToString())
                                        )).ToList();

                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.ImproveDeteriorateDiagnosisCountOut = ImproveDeteriorateDiagnosisCountOutList;

            }
            catch (Exception e)
            {
                // A failure inside customMapper is caught here as well, since that call sits
                // inside the try block, and it gives StatusCode -1.
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            // Code 3 is set only when the query succeeded and returned no rows.
            if (ImproveDeteriorateDiagnosisCountOutList.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }

            return RoundListObj;
        }

        /// <summary>
        /// Same procedure and same seven parameters, with the same types, as
        /// GetImproveDeteriorateDiagnosisCountList. This method reads the rows as
        /// ImproveDeteriorateEmployeeOut and makes no customMapper call. The EmployeeId member of
        /// its input is not sent here.
        /// </summary>
        public async Task<ImproveDeteriorateEmployeeList> GetImproveDeteriorateEmployeeList(ImproveDeteriorateEmployeeIn ImproveDeteriorateEmployeeInObj)
        {
            ImproveDeteriorateEmployeeList RoundListObj = new ImproveDeteriorateEmployeeList();
            List<ImproveDeteriorateEmployeeOut> ImproveDeteriorateEmployeeOutList = new List<ImproveDeteriorateEmployeeOut>();
            string strProcedureName = "[sExamination].[pMobImproveDeteriorateCountGet]";
            try
            {
                // @rIsCurrent is typed VarChar, matching the count variant of this procedure call.
                ImproveDeteriorateEmployeeOutList = (await clConnObj.ExecuteSQLAsync<ImproveDeteriorateEmployeeOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, ImproveDeteriorateEmployeeInObj.SectorId),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, ImproveDeteriorateEmployeeInObj.VerticalId),
                                        clConnObj.GetSqlParam("@rStateId", SqlDbType.NVarChar, ImproveDeteriorateEmployeeInObj.StateId),
                                        clConnObj.GetSqlParam("@rSetup1Id", SqlDbType.Int, ImproveDeteriorateEmployeeInObj.Setup1Id.ToString()),
                                        clConnObj.GetSqlParam("@rSetup2Id", SqlDbType.Int, ImproveDeteriorateEmployeeInObj.Setup2Id.ToString()),
                                        clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, ImproveDeteriorateEmployeeInObj.Flag.ToString()),
                                        clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.VarChar, ImproveDeteriorateEmployeeInObj.IsCurrent.ToString())
                                        )).ToList();

                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.ImproveDeteriorateEmployeeOut = ImproveDeteriorateEmployeeOutList;

            }
            catch (Exception e)
            {
                // Same failure path as the other methods: log the exception, set code -1, and
                // leave the list unassigned.
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            // Empty rows give code 3 with an empty ImproveDeteriorateEmployeeOut list attached.
            if (ImproveDeteriorateEmployeeOutList.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }

            return RoundListObj;
        }

        /// <summary>
        /// Reads OrgId and SectorId from StoreLocationIn. SectorId is passed without ToString as
        /// NVarChar, and the rows fill a StoreLocationList like the other dropdown reads.
        /// </summary>
        public async Task<StoreLocationList> GetBusinessDropDownList(StoreLocationIn StoreLocationInObj)
        {
            StoreLocationList RoundListObj = new StoreLocationList();
            List<StoreLocationOut> RoundListNew1 = new List<StoreLocationOut>();
            string strProcedureName = "[sExamination].[pMobBusinessGet]";
            try
            {
                // Only two parameters are sent, so the other members of StoreLocationIn have no
                // effect on this query.
                RoundListNew1 = (await clConnObj.ExecuteSQLAsync<StoreLocationOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StoreLocationInObj.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, StoreLocationInObj.SectorId))).ToList();

                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.StoreLocationOut = RoundListNew1;

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            // No business rows for the given organisation and sector gives code 3.
            if (RoundListNew1.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Same as the business dropdown, plus VerticalId. It reads OrgId, SectorId and VerticalId,
        /// and the two IDs go through without ToString, typed NVarChar.
        /// </summary>
        public async Task<StoreLocationList> GetSubBusinessDropDownList(StoreLocationIn StoreLocationInObj)
        {
            StoreLocationList RoundListObj = new StoreLocationList();
            List<StoreLocationOut> RoundListNew1 = new List<StoreLocationOut>();
            string strProcedureName = "[sExamination].[pMobSubBusinessGet]";
            try
            {
                // The three parameters build four clConn instances in total, counting the one used
                // for ExecuteSQLAsync.
                RoundListNew1 = (await clConnObj.ExecuteSQLAsync<StoreLocationOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StoreLocationInObj.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, StoreLocationInObj.SectorId),
                                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, StoreLocationInObj.VerticalId))).ToList();

                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.StoreLocationOut = RoundListNew1;

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            // Code 3 when nothing matches the given organisation, sector and vertical.
            if (RoundListNew1.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        public async Task<StoreLocationList> GetStateDropDownList(StoreLocationIn StoreLocationInObj)
        {
            StoreLocationList RoundListObj = new StoreLocationList();
            List<StoreLocationOut> RoundListNew1 = new List<StoreLocationOut>();
            string strProcedureName = "[sExamination].[pMobStateGet]";
            try
            {
                // LocationId is passed as it is, typed NVarChar. Only OrgId goes through ToString.
                RoundListNew1 = (await clConnObj.ExecuteSQLAsync<StoreLocationOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StoreLocationInObj.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, StoreLocationInObj.LocationId))).ToList();

                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.StoreLocationOut = RoundListNew1;

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
            }

            // Code 3 when no state rows are returned for that organisation and location.
            if (RoundListNew1.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }

        /// <summary>
        /// Reuses ImproveDeteriorateEmployeeIn but reads only EmployeeId, Setup1Id and Setup2Id.
        /// The sector, vertical, state, flag and current-status members used by the employee list
        /// call are ignored here.
        /// </summary>
        public async Task<ImproveDeteriorateTestParameterList> ImproveDeteriorateTestParameterGet(ImproveDeteriorateEmployeeIn ImproveDeteriorateEmployeeInObj)
        {
            ImproveDeteriorateTestParameterList TestParameterListObj = new ImproveDeteriorateTestParameterList();
            List<ImproveDeteriorateTestParameterOut> ImproveDeteriorateEmployeeOutList = new List<ImproveDeteriorateTestParameterOut>();
            string strProcedureName = "[sExamination].[pImproveDeteriorateTestParameterGet]";
            try
            {
                // EmployeeId is sent as BigInt, the only 64-bit parameter in this class. The two
                // setup IDs are typed Int, and all three go through ToString.
                ImproveDeteriorateEmployeeOutList = (await clConnObj.ExecuteSQLAsync<ImproveDeteriorateTestParameterOut>(strProcedureName, CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, ImproveDeteriorateEmployeeInObj.EmployeeId.ToString()),
                                        clConnObj.GetSqlParam("@rSetup1Id", SqlDbType.Int, ImproveDeteriorateEmployeeInObj.Setup1Id.ToString()),
                                        clConnObj.GetSqlParam("@rSetup2Id", SqlDbType.Int, ImproveDeteriorateEmployeeInObj.Setup2Id.ToString()))).ToList();

                // The test-parameter rows are attached before the empty check, so on code 3 the
                // property still holds an empty list.
                TestParameterListObj.StatusCode = 1;
                TestParameterListObj.StatusMessage = "Success";
                TestParameterListObj.ImproveDeteriorateTestParameterOut = ImproveDeteriorateEmployeeOutList;

            }
            catch (Exception e)
            {
                // Returns after logging; ImproveDeteriorateTestParameterOut stays unassigned on
                // this path.
                Log.Error(e, e.Message);
                TestParameterListObj.StatusCode = -1;
                TestParameterListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return TestParameterListObj;
            }

            // Zero rows for the given employee and setup pair gives code 3 and "No Record Found".
            if (ImproveDeteriorateEmployeeOutList.Count <= 0)
            {
                TestParameterListObj.StatusCode = 3;
                TestParameterListObj.StatusMessage = "No Record Found";
                return TestParameterListObj;
            }
            return TestParameterListObj;
        }
    }
}
