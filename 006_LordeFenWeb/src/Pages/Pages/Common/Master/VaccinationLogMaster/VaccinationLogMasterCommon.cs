/*
 * Reads and writes vaccination-log data through clConn, using inline SQL for lookups and stored
 * procedures in the sSupport schema for log queries, saves, imports and deletes. Dropdown data is
 * chained: vaccine ids filter the type list, and type ids filter the detail list. The three
 * title-to-id lookups follow the same order, each needing the ids found before it. Every method
 * except FetchEmployeeSubLocationWise reads OrgId from SecuritySession.UserProfile, so a populated
 * session is a precondition. Methods wrapped in try/catch log errors through Serilog and return an
 * empty list or 0, while the four dropdown binders have no catch and let errors reach the caller.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;


namespace LordeFen.Web.Pages.Pages.Common.Master.VaccinationLogMaster
{
    public class VaccinationLogMasterCommon
    {
        /// <summary>
        /// Connection-string options handed to every clConn the class creates; set once in the
        /// constructor and never reassigned.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public VaccinationLogMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Expression-bodied, so each read builds a new clConn; one query below reads it several
        /// times, once for the execute call and once per GetSqlParam.
        /// </summary>
        public clConn clConnObj => new(strConnectionString);
        /// <summary>
        /// Same query and parameters as BindVaccineDropDownList, but it waits on the task's Result
        /// instead of awaiting, so non-async code can call it.
        /// </summary>
        public List<SelectListItem> BindDropDownList()
        {
            // Bound as isObsolete.ToString(), that is "False"; because the SQL wraps the column in
            // IsNull(IsObsolete,0), rows with IsObsolete NULL or 0 both match and rows marked 1
            // are dropped.
            bool isObsolete = false;
            // Raw SQL travels through the ProcedureName argument; CommandType.Text tells clConn to
            // run it as text rather than as a procedure name.
            string query = @"Select Id, Title
                            from sSupport.tVaccineMaster WITH(NOLOCK)
                            WHere IsNull(IsObsolete,0)=@rIsObsolete and OrgId=@rOrgId
                            order by Title desc";


            var VaccinationLogList = clConnObj.ExecuteSQLAsync<SelectListItem>(
                ProcedureName: query,
                 CommandType.Text,
                 new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                 });


            // Result blocks until the query finishes; with no catch here, a failing query surfaces
            // as an AggregateException to the caller.
            return VaccinationLogList.Result.ToList();
        }

        /// <summary>
        /// Lists the organisation's active vaccines by Title descending; the Id column is the
        /// VaccineMasterId that BindVaccineTypeMasterList filters on.
        /// </summary>
        public async Task<List<SelectListItem>> BindVaccineDropDownList()
        {
            bool isObsolete = false;
            string query = @"Select Id, Title
                            from sSupport.tVaccineMaster WITH(NOLOCK)
                            WHere IsNull(IsObsolete,0)=@rIsObsolete and OrgId=@rOrgId
                            order by Title desc";


            var VaccinationLogList = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                ProcedureName: query,
                 CommandType.Text,
                 new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                 });


            return VaccinationLogList.ToList();
        }

        /// <summary>
        /// Second step of the dropdown chain: only active types whose VaccineMasterId equals the
        /// given id in the session's organisation, so an id with no types gives an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> BindVaccineTypeMasterList(int VaccineMasterId)
        {
            bool isObsolete = false;
            string query = @"Select Id, Title 
                            from sSupport.tVaccineTypeMaster WITH(NOLOCK)
                            WHere IsNull(IsObsolete,0)=@rIsObsolete and VaccineMasterId = @rVaccineMasterId and OrgId=@rOrgId
                            order by Title desc";


            var VaccineTypeMasterNameList = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                ProcedureName: query,
                 CommandType.Text,
                 new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                    clConnObj.GetSqlParam("@rVaccineMasterId", SqlDbType.Int, VaccineMasterId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                 });


            return VaccineTypeMasterNameList.ToList();
        }

        /// <summary>
        /// Third step: active detail rows whose VaccineTypeMasterId equals the given id, so the
        /// argument comes from an Id in BindVaccineTypeMasterList's results.
        /// </summary>
        public async Task<List<SelectListItem>> BindVaccineTypeDetailList(int vaccineTypeMaster)
        {
            bool isObsolete = false;
            string query = @"Select Id, Title 
                            from sSupport.tVaccineTypeDetail WITH(NOLOCK)
                            WHere IsNull(IsObsolete,0)=@rIsObsolete and VaccineTypeMasterId = @rVaccineTypeMasterId and OrgId=@rOrgId
                            order by Title desc";


            var VaccineTypeMasterNameList = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                ProcedureName: query,
                 CommandType.Text,
                 new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                    clConnObj.GetSqlParam("@rVaccineTypeMasterId", SqlDbType.Int, vaccineTypeMaster.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                 });


            return VaccineTypeMasterNameList.ToList();
        }



        /// <summary>
        /// Runs pVaccineLogGet with the entity's vaccine, type and detail ids, its from/to date
        /// range and MultiCode, plus the session's organisation and store location, and maps the
        /// rows onto VaccinationLogMasterEntity.
        /// </summary>
        public async Task<List<VaccinationLogMasterEntity>> GetVaccinationLogMasterData(VaccinationLogMasterEntity objVaccinationLogMasterEntity)
        {
            List<VaccinationLogMasterEntity> VaccinationLogMasterDataList = new List<VaccinationLogMasterEntity>();

            try
            {
               
                string query = "[sSupport].[pVaccineLogGet]";

                // Dates are turned into strings by Common.ConvertDateToString before binding to
                // DateTime parameters; VaccineFromDate goes to @rVaccineDate and VaccineToDate to
                // @rVaccineToDate.
                var VaccinationLogList = await clConnObj.ExecuteSQLAsync<VaccinationLogMasterEntity>(
                     ProcedureName: query,
                     CommandType.StoredProcedure,
                     new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rVaccineId",SqlDbType.Int, objVaccinationLogMasterEntity.VaccineId.ToString()),
                     clConnObj.GetSqlParam("@rVaccineTypeId",SqlDbType.Int, objVaccinationLogMasterEntity.VaccineTypeId.ToString()),
                     clConnObj.GetSqlParam("@rVaccineTypeDetailId",SqlDbType.Int, objVaccinationLogMasterEntity.VaccineTypeDetailId.ToString()),
                     clConnObj.GetSqlParam("@rVaccineDate",SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString( objVaccinationLogMasterEntity.VaccineFromDate)),
                     clConnObj.GetSqlParam("@rVaccineToDate",SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString( objVaccinationLogMasterEntity.VaccineToDate)),
                     clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rMulCode",SqlDbType.NVarChar, objVaccinationLogMasterEntity.MultiCode)
                     });
                VaccinationLogMasterDataList = VaccinationLogList.ToList();

        }
            catch (Exception ex)
            {
                // The exception is only logged, so a failed query and a query with no rows both
                // return the empty list created at the start.
                Log.Error(ex, ex.Message);

            }


            return VaccinationLogMasterDataList;
        }



        /// <summary>
        /// Calls pVaccineLogEmployeeGet filtered only by organisation, the entity's Code and
        /// MultiCode; the vaccine ids and dates on the entity are not sent.
        /// </summary>
        public async Task<List<VaccinationLogMasterEntity>> GetEmployeeVaccinationLogMasterData(VaccinationLogMasterEntity objVaccinationLogMasterEntity)
        {
            List<VaccinationLogMasterEntity> VaccinationLogMasterDataList = new List<VaccinationLogMasterEntity>();

            try
            {

                string query = "[sSupport].[pVaccineLogEmployeeGet]";

                var VaccinationLogList = await clConnObj.ExecuteSQLAsync<VaccinationLogMasterEntity>(

                    ProcedureName: query,

                     CommandType.StoredProcedure,

                     new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, objVaccinationLogMasterEntity.Code),
                    clConnObj.GetSqlParam("@rMulCode",SqlDbType.NVarChar, objVaccinationLogMasterEntity.MultiCode)
                     });

                VaccinationLogMasterDataList = VaccinationLogList.ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }


            return VaccinationLogMasterDataList;
        }


        /// <summary>
        /// Like GetEmployeeVaccinationLogMasterData but calls pVaccineLogEmployeeGetNew and also
        /// sends the vaccine, type and detail ids, handed to GetSqlParam as ints rather than
        /// through ToString.
        /// </summary>
        public async Task<List<VaccinationLogMasterEntity>> GetEmployeeVaccinationLogData(VaccinationLogMasterEntity objVaccinationLogMasterEntity)
        {
            List<VaccinationLogMasterEntity> VaccinationLogMasterDataList = new List<VaccinationLogMasterEntity>();

            try
            {

                string query = "[sSupport].[pVaccineLogEmployeeGetNew]";

                var VaccinationLogList = await clConnObj.ExecuteSQLAsync<VaccinationLogMasterEntity>(

                    ProcedureName: query,

                     CommandType.StoredProcedure,

                     new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, objVaccinationLogMasterEntity.Code),

                    clConnObj.GetSqlParam("@rVaccineId", SqlDbType.Int, objVaccinationLogMasterEntity.VaccineId),
                    clConnObj.GetSqlParam("@rVaccineTypeId", SqlDbType.Int, objVaccinationLogMasterEntity.VaccineTypeId),
                    clConnObj.GetSqlParam("@rVaccineTypeDetailId", SqlDbType.Int, objVaccinationLogMasterEntity.VaccineTypeDetailId),
                    clConnObj.GetSqlParam("@rMulCode", SqlDbType.NVarChar, objVaccinationLogMasterEntity.MultiCode)
                     });

                VaccinationLogMasterDataList = VaccinationLogList.ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }


            return VaccinationLogMasterDataList;
        }
        /// <summary>
        /// Saves through pVaccinationLogMasterAddNew and returns the ImportLog rows the procedure
        /// selects, with fields such as Error and IsSaved; a caught exception leaves the list
        /// empty.
        /// </summary>
        public async Task<List<ImportLog>> CreateOrUpdateVaccinationLogMaster(VaccinationLogMasterEntity objVaccinationLogMasterEntity, string MasterXML)
        {
            List<ImportLog> importLogs = new List<ImportLog>();

            try
            {
                string strTemp = string.Empty;
                // Null or empty MasterXML leaves strTemp as an empty string, so @rId is never
                // bound to null.
                if(MasterXML != null && !string.IsNullOrEmpty(MasterXML))
                {
                    strTemp = MasterXML;
                }
                string query = "[sSupport].[pVaccinationLogMasterAddNew]";


                // The session user's id goes into both @rCreatedUserId and @rUpdatedUserId, and
                // the store location comes from the session too.
                var Result = await clConnObj.ExecuteSQLAsync<ImportLog>(
                    ProcedureName: query,
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rId",SqlDbType.NVarChar, strTemp),
                     clConnObj.GetSqlParam("@rVaccineId",SqlDbType.Int, objVaccinationLogMasterEntity.VaccineId.ToString()),
                     clConnObj.GetSqlParam("@rVaccineTypeId",SqlDbType.Int, objVaccinationLogMasterEntity.VaccineTypeId.ToString()),
                     clConnObj.GetSqlParam("@rVaccineTypeDetailId",SqlDbType.Int, objVaccinationLogMasterEntity.VaccineTypeDetailId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                     clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())


                     });
                
                importLogs = Result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }



            return importLogs;

        }



        /// <summary>
        /// Calls the same procedure as CreateOrUpdateVaccinationLogMaster but reads one scalar
        /// status and turns it into a dictionary with keys Id and Tempvalue, where Id "1" means
        /// created and Id "2" carries an error message.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateVaccinationLogMasterOld(VaccinationLogMasterEntity objVaccinationLogMasterEntity, string MasterXML)
        {
            int Result = 0;
            string strTemp = string.Empty;
            try
            {

                string query = "[sSupport].[pVaccinationLogMasterAddNew]";

                if (MasterXML != null && !string.IsNullOrEmpty(MasterXML))
                {
                    strTemp = MasterXML;
                }


                var returnVal = await clConnObj.ExecuteSQLScalarAsync(
                    ProcedureName: query,
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rId",SqlDbType.NVarChar, strTemp),
                     clConnObj.GetSqlParam("@rVaccineId",SqlDbType.Int, objVaccinationLogMasterEntity.VaccineId.ToString()),
                     clConnObj.GetSqlParam("@rVaccineTypeId",SqlDbType.Int, objVaccinationLogMasterEntity.VaccineTypeId.ToString()),
                     clConnObj.GetSqlParam("@rVaccineTypeDetailId",SqlDbType.Int, objVaccinationLogMasterEntity.VaccineTypeDetailId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                     clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())

                          

                     });
                // Convert.ToInt32 turns a null scalar into 0, which later falls through to the
                // generic error message.
                Result = Convert.ToInt32(returnVal);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }

            // Any positive status counts as success; for example a return of 5 writes an audit
            // entry and yields Id "1", while -103 skips the audit and yields Id "2" with the
            // frequency-period message.
            if (Result > 0)
            {

                // The audit call sits outside the try block, so an exception from it propagates to
                // the caller instead of being logged; its detail text embeds strTemp,
                // VaccineDoseId and VaccineDate_Insert.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                   SecuritySession.UserProfile.SessionId, 20533, "Create", 0, "EmpID-" + strTemp + ",VaccineDoseId-" + objVaccinationLogMasterEntity.VaccineDoseId.ToString() + ", VaccineDate - " + objVaccinationLogMasterEntity.VaccineDate_Insert.ToString());

                return new Dictionary<string, string>
                    {
                    { "Id", "1"},
                    { "Tempvalue", "Created SuccessFully"},
                    };
            }
            else if (Result == -102)
            {
                return new Dictionary<string, string>
                    {
                    { "Id", "2" },
                    { "Tempvalue", "Same Dose Detail Already Link With Same Vaccine"
},
                    };
            }
            else if (Result == -103)
            {
                return new Dictionary<string, string>
                    {
                    { "Id", "2" },
                    { "Tempvalue", "Same Vaccine Dose Already Given to the employees for given frequency period"},
                    };
            }
            else if (Result == -104)
            {
                return new Dictionary<string, string>
                    {
                    { "Id", "2"},
                    { "Tempvalue", "Vaccination date should not be less then last vaccination date.."},
                    };
            }

            // Reached for 0, for any negative code other than -102, -103 and -104, and after a
            // caught exception, since Result then keeps its initial 0.
            return new Dictionary<string, string>
                    {
                    { "Id", "2"},
                    { "Tempvalue", "Error in Saving Data"},
                    };


        }


        /// <summary>
        /// Finds active employees with IsOcHealth = 1 at one store location, joined to their store
        /// for its code and name. The organisation and store come from the EmployeeSearch argument,
        /// not from the session.
        /// </summary>
        public async Task<List<EmployeeSearch>> FetchEmployeeSubLocationWise(EmployeeSearchViewEntitys EmployeeSearch)
        {
            List<EmployeeSearch> EmployeeSearchs = new();

            try
            {
                // When @rEmployeeId is NULL the SQL skips the employee filter and returns every
                // matching employee of that store; otherwise only rows with that Id.
                string query = @"SELECT EMP.FromDate,EMP.ToDate,EMP.Id EmployeeId,EMP.Code,EMP.FirstName EmployeeName,EMP.BadgeNo,EMP.Gender,EMP.DOB,ST.Code StoreCode,ST.Name StoreName 
                            FROM sHrm.tEmployee EMP WITH (NOLOCK)
                            INNER JOIN sHrm.tStore ST WITH (NOLOCK) ON EMP.StoreLocationId=ST.Id
                            WHERE ISNULL(EMP.IsObsolete,0)=0 AND EMP.OrgId=@rOrgId AND (@rEmployeeId IS NULL OR EMP.Id = @rEmployeeId) AND EMP.IsOcHealth = 1 AND EMP.StoreLocationId=@rStoreLocationId ";


                var EmployeeSearchList = await clConnObj.ExecuteSQLAsync<EmployeeSearch>(
                 ProcedureName: query,
                 CommandType.Text,
                 new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, EmployeeSearch.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeSearch.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, EmployeeSearch.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, EmployeeSearch.EmployeeCode.ToString())
                                });
                EmployeeSearchs = EmployeeSearchList.ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }

            return EmployeeSearchs;

        }

        /// <summary>
        /// Sends the whole import document as one NVarChar parameter to
        /// pVaccinationLogMasterImportAdd, a null document as an empty string, and returns the
        /// ImportLog rows the procedure selects; a caught exception yields an empty list.
        /// </summary>
        public async Task<List<ImportLog>> CreateOrUpdateVaccinationLogMasterImport(string strXmlDoc)
        {
            List<ImportLog> importLogs = new List<ImportLog>();

            try
            {

                string query = "[sSupport].[pVaccinationLogMasterImportAdd]";


                var Result = await clConnObj.ExecuteSQLAsync<ImportLog>(
                    ProcedureName: query,
                    CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rVaccineDataXML",SqlDbType.NVarChar, strXmlDoc??""),
                     clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                     });

                importLogs = Result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }



            return importLogs;

        }
        /// <summary>
        /// Resolves a type title to its tVaccineTypeMaster Id within the given vaccine and the
        /// session's organisation; the vaccineTypeId argument is compared with Title, so it carries
        /// the title text.
        /// </summary>
        public async Task<int> FetchVaccineTypeIdByVaccineId(string vaccineTypeId, int VaccineId)
        {


            int Result = 0;

            try
            {

                // No IsObsolete filter here, unlike the dropdown queries, so obsolete types are
                // matched as well.
                string query = @"Select Id From sSupport.tVaccineTypeMaster WITH (NOLOCK) Where Title = @rvaccineTypeId and VaccineMasterId = @rVaccineId and OrgId= @rOrgId ";

                var returnVal = await clConnObj.ExecuteSQLScalarAsync(
                    ProcedureName: query,
                    CommandType.Text,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rvaccineTypeId", SqlDbType.NVarChar, vaccineTypeId.ToString()),
                     clConnObj.GetSqlParam("@rVaccineId",SqlDbType.Int, VaccineId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

                     });
                // A null scalar becomes 0, and a null title throws inside the try and also ends in
                // 0, so 0 means no usable match.
                Result = Convert.ToInt32(returnVal);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }



            return Result;
        }

        /// <summary>
        /// Resolves a detail title to its tVaccineTypeDetail Id and needs both the vaccine id and
        /// the type id, so it depends on the results of FetchVaccineIdByVaccine and
        /// FetchVaccineTypeIdByVaccineId; as with those, 0 means no match or a failure.
        /// </summary>
        public async Task<int> FetchVaccineTypeDetailIdByVaccineId(string VaccineTypeDetailId, int VaccineId, int VaccineTypeId)
        {


            int Result = 0;

            try
            {

                string query = @"Select Id From sSupport.tVaccineTypeDetail WITH (NOLOCK) Where Title = @rVaccineTypeDetailId and VaccineMasterId = @rVaccineId 
                                and VaccineTypeMasterId = @rvaccineTypeId
                                and OrgId= @rOrgId ";

                var returnVal = await clConnObj.ExecuteSQLScalarAsync(
                    ProcedureName: query,
                    CommandType.Text,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rVaccineTypeDetailId", SqlDbType.NVarChar, VaccineTypeDetailId.ToString()),
                     clConnObj.GetSqlParam("@rVaccineId",SqlDbType.Int, VaccineId.ToString()),
                     clConnObj.GetSqlParam("@rvaccineTypeId",SqlDbType.Int, VaccineTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

                     });
                Result = Convert.ToInt32(returnVal);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }



            return Result;
        }

        /// <summary>
        /// First lookup of the chain: exact Title match in tVaccineMaster for the session's
        /// organisation, with a null title sent as an empty string; a null scalar or caught
        /// exception gives 0.
        /// </summary>
        public async Task<int> FetchVaccineIdByVaccine(string vaccine)
        {


            int Result = 0;

            try
            {

                string query = @"select Id from sSupport.tVaccineMaster where Title = @rVaccineDose and OrgId = @rOrgId";

                var returnVal = await clConnObj.ExecuteSQLScalarAsync(
                    ProcedureName: query,
                    CommandType.Text,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rVaccineDose", SqlDbType.NVarChar, vaccine??""),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

                     });
                Result = Convert.ToInt32(returnVal);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }



            return Result;
        }

        /// <summary>
        /// Runs pVaccineLogDelete for the ids in VaccineIds, scoped to the session's store location
        /// and organisation, and returns the procedure's scalar as an int; a null list is sent as
        /// an empty string, and a failure or null scalar gives 0.
        /// </summary>
        public async Task<int> DeleteVaccineLogs(string VaccineIds)
        {
            int Result = 0;
            try
            {
                string query = "[sSupport].[pVaccineLogDelete]";


                var returnVal = await clConnObj.ExecuteSQLScalarAsync(
                     ProcedureName: query,
                     CommandType.StoredProcedure,
                     new SqlParameter[] {
                    clConnObj.GetSqlParam("@VaccineIds", SqlDbType.NVarChar, VaccineIds??""),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                     });

                Result = Convert.ToInt32(returnVal);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }

            return Result;
        }


        
    }
}
