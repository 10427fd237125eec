/*
 * Reads and writes incident log data in SQL Server: lookup lists for dropdowns, incident and
 * injured-person records, site lists, per-user permissions and attached documents. The database
 * methods build their parameters through a fresh clConn instance, run either inline SQL or a
 * stored procedure, and map the rows to SelectListItem or model types. Lookup-list methods treat a
 * caller OrgId below 1 as a cue to use the session's organisation. Most record methods take
 * organisation, store location and user ids from SecuritySession.UserProfile when it exists, and
 * from the caller's c-prefixed arguments otherwise. GetInitialIncidentSafetyPermissions must run
 * first, because it stores the permission object in InitialIncidentLogSession that
 * GetDesciplinePermission later reads. Most methods log failures through Serilog and return null,
 * an empty list, false or -1 instead of throwing.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;

namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    /// <summary>
    /// Holds no state besides the connection options; all state shared between calls lives in
    /// SecuritySession and InitialIncidentLogSession.
    /// </summary>
    public class InitialIncidentLogDB
    {
        /// <summary>
        /// Connection string options injected by the constructor; every clConn built by clConnObj
        /// receives them.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public InitialIncidentLogDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new clConn on every read. A method that touches clConnObj several times (once
        /// per GetSqlParam and once to execute) therefore works with several separate instances,
        /// none of which this class keeps.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Returns active shifts for an organisation as Value/Text pairs sorted by title, or null
        /// after logging if the query or the session lookup fails.
        /// </summary>
        public async Task<List<SelectListItem>> GetShiftList(int? OrgId)
        {
            try
            {
                // A caller OrgId below 1 means the logged-in user's organisation is used: OrgId 0
                // becomes the session OrgId, while OrgId 7 stays 7. A null OrgId compares false
                // with 1 and is passed on as null. Reading the session throws if no profile
                // exists, and the catch turns that into a null result.
                int? orgId = (OrgId < 1 ? SecuritySession.UserProfile.OrgId : OrgId);

                // The column aliases Value and Text let each row map straight onto SelectListItem.
                // IsObsolete is bound as 0, so only current rows are listed.
                string strSql = @"select Id as Value, Title as Text from sSafety.tShiftMaster WHERE IsObsolete=@IsObsolete AND OrgId=@OrgId order by title";
                List<SelectListItem> lstShi = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {  clConnObj.GetSqlParam("@OrgId",SqlDbType.Int, orgId.ToString()),clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Int,"0") })).ToList();
                return lstShi;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Same shape as GetShiftList, applied to incident locations and also sorted by title.
        /// </summary>
        public async Task<List<SelectListItem>> GetIncidentLocationList(int? OrgId)
        {
            try
            {
                int? orgId = (OrgId < 1 ? SecuritySession.UserProfile.OrgId : OrgId);

                string strSql = "select Id as Value,Title as Text from sSafety.tIncidentLocationMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";

                List<SelectListItem> lstIncLocation = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString()),
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, "0"),
        })).ToList();

                return lstIncLocation;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Lists active incident types for the resolved organisation. The query returns Id a second
        /// time under RefIncidentTypeId and has no ORDER BY, so the row order is whatever the
        /// database returns.
        /// </summary>
        public async Task<List<SelectListItem>> GetIncidentTypeList(int? OrgId)
        {
            try
            {
                int? orgId = (OrgId < 1 ? SecuritySession.UserProfile.OrgId : OrgId);

                string strSql = "select Id as Value,Title as Text ,id as RefIncidentTypeId  from sSafety.tIncidentTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId ";

                List<SelectListItem> lstIncidentType = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
        })).ToList();

                return lstIncidentType;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Same query pattern as GetIncidentTypeList, but it reads sSafety.tHiraInjuryType; the
        /// result is unsorted.
        /// </summary>
        public async Task<List<SelectListItem>> GetInjuryTypeTypeList(int? OrgId)
        {
            try
            {
                int? orgId = (OrgId < 1 ? SecuritySession.UserProfile.OrgId : OrgId);

                string strSql = "select Id as Value,Title as Text ,id as RefIncidentTypeId  from sSafety.tHiraInjuryType where IsObsolete = @rIsObsolete and OrgId = @rOrgId ";

                List<SelectListItem> lstIncidentType = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
        })).ToList();

                return lstIncidentType;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns every active subtype for the organisation. RefIncidentTypeId carries each
        /// subtype's parent IncidentTypeId, which lets the list be narrowed by parent type without
        /// another query.
        /// </summary>
        public async Task<List<SelectListItem>> GetIncidentSubTypeList(int? OrgId)
        {
            try
            {
                int? orgId = (OrgId < 1 ? SecuritySession.UserProfile.OrgId : OrgId);


                string strSql = "select Id as Value,Title as Text ,IncidentTypeId as RefIncidentTypeId  from sSafety.tIncidentsubTypeMaster  where IsObsolete = @rIsObsolete and OrgId = @rOrgId ";

                List<SelectListItem> lstIncidentSubType = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())
        })).ToList();

                return lstIncidentSubType;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Fetches the active subtypes of one incident type; for example, typeId 4 returns only
        /// rows whose IncidentTypeId is 4. There is no organisation condition, so the type id alone
        /// narrows the rows.
        /// </summary>
        public async Task<List<SelectListItem>> GetChangedIncidentSubTypeList(int typeId)
        {
            try
            {


                string strSql = "select Id as Value, Title as Text from sSafety.tIncidentsubTypeMaster where IncidentTypeId = @typeId and IsObsolete = 0";

                List<SelectListItem> lstIncidentSubTypeChanged = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {
                clConnObj.GetSqlParam("@typeId", System.Data.SqlDbType.Int, typeId.ToString())
                })).ToList();

                return lstIncidentSubTypeChanged;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Delegates to the stored procedure sSafety.pGetStatusList, passing only the resolved
        /// organisation id; any further filtering happens in the procedure.
        /// </summary>
        public async Task<List<SelectListItem>> GetStatusList(int? OrgId)
        {
            try
            {
                int? orgId = (OrgId < 1 ? SecuritySession.UserProfile.OrgId : OrgId);

                string strSql = "sSafety.pGetStatusList";

                SqlParameter[] parms =
    {
               clConnObj.GetSqlParam("@OrgId", System.Data.SqlDbType.Int, orgId.ToString())
        };

                List<SelectListItem> lstStatus = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.StoredProcedure, parms)).ToList();

                return lstStatus;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Same pattern for incident report types, unsorted.
        /// </summary>
        public async Task<List<SelectListItem>> GetIncidentReportTypeList(int? OrgId)
        {
            try
            {
                int? orgId = (OrgId < 1 ? SecuritySession.UserProfile.OrgId : OrgId);

                string strSql = "select Id as Value,Title as Text from sSafety.tIncidentReportTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId ";

                List<SelectListItem> lstIncidentReportType = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())

        })).ToList();

                return lstIncidentReportType;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Lists active body parts for the given OrgId. Unlike the other lookups, no session
        /// fallback is applied, so the argument is bound exactly as given.
        /// </summary>
        public async Task<List<SelectListItem>> GetBodyPartList(int? OrgId)
        {
            try
            {
                string strSql = "select Id as Value,Title as Text from sSafety.tBodyPartMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";

                List<SelectListItem> lstBodyParts = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString())


        })).ToList();

                return lstBodyParts;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Reads severities from the sBi schema rather than sSafety, with the same organisation
        /// fallback as the other lookups.
        /// </summary>
        public async Task<List<SelectListItem>> GetSeverityTypeList(int? OrgId)
        {
            try
            {
                int? orgId = (OrgId < 1 ? SecuritySession.UserProfile.OrgId : OrgId);

                string strSql = "select Id as Value,Title as Text from sBi.tSeverityMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId ";

                List<SelectListItem> lstSeverity = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())


        })).ToList();

                return lstSeverity;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// The frequency SQL has no organisation condition, so every organisation receives the same
        /// list of active frequencies whatever orgId resolves to.
        /// </summary>
        public async Task<List<SelectListItem>> GetFrequencyTypeList(int? OrgId)
        {
            try
            {
                int? orgId = (OrgId < 1 ? SecuritySession.UserProfile.OrgId : OrgId);

                string strSql = "select Id as Value,Title as Text from sCommon.tFrequencyMaster where IsObsolete = @rIsObsolete";

                List<SelectListItem> lstFrequency = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString())


        })).ToList();

                return lstFrequency;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Reports whether another active incident in the same organisation and store location
        /// already uses this IIR number. The row whose Id equals incidentId is excluded, so
        /// re-saving an existing incident with its own id does not clash with itself.
        /// </summary>
        public async Task<bool> CheckIfIIRExists(string IIRNo, int incidentId, int? cOrgId, int? cStoreLocationId)
        {
            try
            {
                // Session values win whenever a profile exists; the c-prefixed arguments are used
                // only when SecuritySession.UserProfile is null.
                int? orgId = (SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId);
                int? storeLocationId = (SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId);
                // IIRNo is compared with LIKE, so any % or _ in the value acts as a wildcard; a
                // value without them matches the stored text as a whole.
                string strSql = "select IIRNo from sSafety.tIncidentLog where IsObsolete = 0 and OrgId = @rOrgId and Id != @rIncidentId and StoreLocationId = @rStoreLocationId and IIRNo like @rIIRNo";
                List<string> lstIIR = (await clConnObj.ExecuteSQLAsync<string>(strSql, System.Data.CommandType.Text, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,orgId.ToString()),
                    clConnObj.GetSqlParam("@rIIRNo", System.Data.SqlDbType.NVarChar,IIRNo.ToString()),
                    clConnObj.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int,incidentId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,storeLocationId.ToString())
                })).ToList();
                // Any returned row counts as a duplicate.
                if (lstIIR.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and reported as false, the same answer as no duplicate. This
                // includes a null IIRNo, which fails at ToString.
                Serilog.Log.Error(e, e.Message);
                return false;
            }
        }
        /// <summary>
        /// Inserts or updates an incident log through sSafety.pInitialIncidentLogAdd and turns the
        /// scalar the procedure returns into the Id/TempData dictionary built by GetResultMessage.
        /// An Id of 0 on the detail gets create wording in that message.
        /// </summary>
        public async Task<Dictionary<string, string>> InitialIncidentLogAddUpdate(InitialIncidentLogDetail initialIncidentLogDetail, int? cStoreLocationId, int? cOrgId, long? cUserId)
        {
            // Declared outside the try so the catch can set it to "-1" and the shared conversion
            // at the end still runs.
            string result = string.Empty;
            try
            {
                // Null free-text fields become empty strings before they are bound.
                var rAccidentDetails = initialIncidentLogDetail.AccidentDetails != null ? initialIncidentLogDetail.AccidentDetails : "";
                var rPropertyDamageing = initialIncidentLogDetail.PropertyDamage != null ? initialIncidentLogDetail.PropertyDamage : "";
                var rDamageDescription = initialIncidentLogDetail.DamageDescription != null ? initialIncidentLogDetail.DamageDescription : "";
                // Store location, organisation and the creating user come from the session profile
                // when present, otherwise from the caller.
                int? storeLocationId = (SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId);
                int? orgId = (SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId);
                long? userId = (SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId);

                // Department and company are bound as the fixed text "0". The incident date is
                // sent as yyyy-MM-dd text under a Date type, the time as the text of
                // TimeOfIncident, and a null IIRNo as an empty string.
                result = await clConnObj.ExecuteSQLScalarAsync("sSafety.pInitialIncidentLogAdd", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
               clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,storeLocationId.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,orgId.ToString()),
               clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, userId.ToString()),
               clConnObj.GetSqlParam("@rSiteId", System.Data.SqlDbType.BigInt, initialIncidentLogDetail.SiteId.ToString()),
               clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, initialIncidentLogDetail.Id.ToString()),
               clConnObj.GetSqlParam("@rIIRNo", System.Data.SqlDbType.NVarChar,  initialIncidentLogDetail.IIRNo ==null ? "" : initialIncidentLogDetail.IIRNo.ToString()),
               clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, "0"),
               clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.Int,"0"),
               clConnObj.GetSqlParam("@rIncidentDate", System.Data.SqlDbType.Date, initialIncidentLogDetail.DateOfIncident.ToString("yyyy-MM-dd")),
               clConnObj.GetSqlParam("@rIncidentTime", System.Data.SqlDbType.NVarChar, initialIncidentLogDetail.TimeOfIncident.ToString()),
               clConnObj.GetSqlParam("@rShiftId", System.Data.SqlDbType.Int, initialIncidentLogDetail.ShiftId.ToString()),
               clConnObj.GetSqlParam("@rIncidentLocation", System.Data.SqlDbType.Int, initialIncidentLogDetail.IncidentLocationId.ToString()),
               clConnObj.GetSqlParam("@rIncidentTypeId", System.Data.SqlDbType.Int, initialIncidentLogDetail.IncidentTypeId.ToString()),
               clConnObj.GetSqlParam("@rIncidentSubTypeId", System.Data.SqlDbType.Int, initialIncidentLogDetail.IncidentSubTypeId.ToString()),
               clConnObj.GetSqlParam("@rAccidentDetails", System.Data.SqlDbType.NVarChar, rAccidentDetails.ToString()),
               clConnObj.GetSqlParam("@rDamageProperty", System.Data.SqlDbType.NVarChar, rPropertyDamageing.ToString()),
               clConnObj.GetSqlParam("@rDamageDescription", System.Data.SqlDbType.NVarChar, rDamageDescription.ToString()),
               clConnObj.GetSqlParam("@rReportTypeId", System.Data.SqlDbType.Int, initialIncidentLogDetail.ReportTypeId.ToString()),
               clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, initialIncidentLogDetail.StatusId.ToString()),
               clConnObj.GetSqlParam("@rRiskRatingX", System.Data.SqlDbType.Int, initialIncidentLogDetail.RiskRatingX.ToString()),
               clConnObj.GetSqlParam("@rRiskRatingY", System.Data.SqlDbType.Int, initialIncidentLogDetail.RiskRatingY.ToString()),
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, initialIncidentLogDetail.IsObsolete.ToString()),
        });
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // A value of -1 makes GetResultMessage return its error message for this call.
                result = "-1";
            }

            // Example: Id 0 with a result of 57 gives Id "57" and "Created Successfully"; Id 12
            // with a result of 12 gives "Updated Successfully"; a result of -1 with Id 0 gives Id
            // "-1" and "Error in Adding Data".
            return GetResultMessage(initialIncidentLogDetail.Id, Convert.ToInt32(result));
        }
        /// <summary>
        /// Searches incident logs through sSafety.pBindInitialIncidentLogGet, using the filter
        /// fields on the passed detail plus the resolved session or caller ids. Any failure,
        /// including a null IIRNo, is logged and returns null.
        /// </summary>
        public async Task<List<InitialIncidentLogDetail>> InitialIncidentLogGet(InitialIncidentLogDetail initialIncidentLogDetail, long? cUserSourceId, int? cStoreLocationId, int? cOrgId, long? cUserId)
        {
            try
            {
                // UserSourceId is what the procedure receives as @rEmployeeId; UserId is sent
                // separately as @rUserId.
                long? userSourceId = (SecuritySession.UserProfile == null ? cUserSourceId : SecuritySession.UserProfile.UserSourceId);
                int? storeLocationId = (SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId);
                int? orgId = (SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId);
                long? userId = (SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId);
                // FromDate and ToDate are sent as yyyy-MM-dd strings in NVarChar parameters, so
                // the procedure handles converting them to dates.
                List<InitialIncidentLogDetail> results = (await clConnObj.ExecuteSQLAsync<InitialIncidentLogDetail>("sSafety.pBindInitialIncidentLogGet", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, storeLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString()),
                clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, initialIncidentLogDetail.Id.ToString()),
                clConnObj.GetSqlParam("@rIIRNo", System.Data.SqlDbType.NVarChar, initialIncidentLogDetail.IIRNo.ToString()),
                clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, initialIncidentLogDetail.DepartmentId.ToString()),
                clConnObj.GetSqlParam("@rIncidentLocation", System.Data.SqlDbType.Int, initialIncidentLogDetail.IncidentLocationId.ToString()),
                clConnObj.GetSqlParam("@rIncidentTypeId", System.Data.SqlDbType.Int, initialIncidentLogDetail.IncidentTypeId.ToString()),
                clConnObj.GetSqlParam("@rIncidentSubTypeId", System.Data.SqlDbType.Int, initialIncidentLogDetail.IncidentSubTypeId.ToString()),
                clConnObj.GetSqlParam("@rReportTypeId", System.Data.SqlDbType.Int, initialIncidentLogDetail.ReportTypeId.ToString()),
                clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.NVarChar, initialIncidentLogDetail.FromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.NVarChar, initialIncidentLogDetail.ToDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.Int, userSourceId.ToString()),
                clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, initialIncidentLogDetail.StatusId.ToString()),
                clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, userId.ToString())
                })).ToList();

                return results;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            // Reached only after the catch ran; a successful search returns inside the try.
            return null;
        }
        /// <summary>
        /// Adds or updates one injured person linked to IncidentId through
        /// sSafety.pInitialIncidentInjuredPeopleAdd and returns the same Id/TempData dictionary
        /// shape as InitialIncidentLogAddUpdate. The caller arguments come in the order
        /// organisation then store location, which is the reverse of InitialIncidentLogAddUpdate.
        /// </summary>
        public async Task<Dictionary<string, string>> InitialIncidentInjuredPeopleAddUpdate(InitialIncidentVictim initialIncidentVictim, int? cOrgId, int? cStoreLocationId, long? cUserId)
        {
            string result = string.Empty;
            try
            {
                int? storeLocationId = (SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId);
                int? orgId = (SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId);
                long? userId = (SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId);
                // A null other-employee name or eyewitness text is sent as an empty string; every
                // numeric field is bound from its ToString text.
                result = await clConnObj.ExecuteSQLScalarAsync("sSafety.pInitialIncidentInjuredPeopleAdd", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
               clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,storeLocationId.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,orgId.ToString()),
               clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, userId.ToString()),
               clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, initialIncidentVictim.Id.ToString()),
               clConnObj.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, initialIncidentVictim.IncidentId.ToString()),
               clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, initialIncidentVictim.EmployeeId.ToString()),
               clConnObj.GetSqlParam("@rOtherEmployeeName", System.Data.SqlDbType.NVarChar, initialIncidentVictim.OtherEmployeeName ?? ""),
               clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.Int, initialIncidentVictim.ContractorId.ToString()),
               clConnObj.GetSqlParam("@rTotalServicePeriod", System.Data.SqlDbType.Int, initialIncidentVictim.TotalServicePeriod.ToString()),
               clConnObj.GetSqlParam("@rInjuredBodyPart", System.Data.SqlDbType.Int,    initialIncidentVictim.InjuredBodyPart.ToString()),
               clConnObj.GetSqlParam("@rInjuryTypeId", System.Data.SqlDbType.Int, initialIncidentVictim.InjuryTypeId.ToString()),
               clConnObj.GetSqlParam("@rEyewitness", System.Data.SqlDbType.NVarChar,  initialIncidentVictim.Eyewitnesses ?? ""),
               clConnObj.GetSqlParam("@rLostExpectedMandays", System.Data.SqlDbType.Int, initialIncidentVictim.LostExpectedMandays.ToString()),
               clConnObj.GetSqlParam("@rSeverityId", System.Data.SqlDbType.Int, initialIncidentVictim.SeverityId.ToString()),
               clConnObj.GetSqlParam("@rFrequencyId", System.Data.SqlDbType.Int, initialIncidentVictim.FrequencyId.ToString()),
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, initialIncidentVictim.IsObsolete.ToString()),

        });

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // A value of -1 routes the call to the error message in GetResultMessage.
                result = "-1";
            }


            // The victim's own Id, not IncidentId, decides between create and update wording; for
            // example, a victim Id of 0 with a result of 0 gives "Error in Adding Data".
            return GetResultMessage(initialIncidentVictim.Id, Convert.ToInt32(result));
        }
        /// <summary>
        /// Loads the injured people of an incident through
        /// sSafety.pInitialIncidentInjuredPeopleGet, also passing id; how an id of 0 is treated is
        /// left to that procedure. Returns null after logging a failure.
        /// </summary>
        public async Task<List<InitialIncidentVictim>> InitialIncidentInjuredPeopleGet(int id, int incidentId, int? cOrgId, int? cStoreLocationId)
        {
            try
            {
                int? orgId = (SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId);
                int? storeLocationId = (SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId);
                List<InitialIncidentVictim> results = (await clConnObj.ExecuteSQLAsync<InitialIncidentVictim>("sSafety.pInitialIncidentInjuredPeopleGet", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                   clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, storeLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, orgId.ToString()),
                clConnObj.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, incidentId.ToString()),
                clConnObj.GetSqlParam("@rID", System.Data.SqlDbType.Int, id.ToString())
                })).ToList();

                return results;
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return null;
        }
        /// <summary>
        /// Returns the sites available to a user, taking the session user when a profile exists.
        /// The list starts empty and stays empty on failure, so callers get an empty list rather
        /// than null.
        /// </summary>
        public async Task<List<SafetySiteModel>> GetSiteDropdown(long? cUserId)
        {
            List<SafetySiteModel> siteData = new List<SafetySiteModel>();
            try
            {
                long? userId = (SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId);


                siteData = (await clConnObj.ExecuteSQLAsync<SafetySiteModel>("sSafety.pGetSafetySiteDropdown", System.Data.CommandType.StoredProcedure, new SqlParameter[] {clConnObj.GetSqlParam("@rUserID", System.Data.SqlDbType.Int,userId.ToString()),

                    })).ToList();
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return siteData;
        }
        /// <summary>
        /// Lists active status values of status type 121 from sCommon.tStatusMaster, ordered by
        /// title. It runs synchronously by waiting on the task's Result and has no try block, so a
        /// database error or a missing session profile reaches the caller as an exception.
        /// </summary>
        public List<SelectListItem> BindStatusDropDownList()
        {
            bool IsObsolete = false;

            string strSql = "select Id as Value,Title as Text from sCommon.tStatusMaster where IsObsolete = @rIsObsolete and StatusTypeId = @rStatusTypeId order by Title";
            List<SelectListItem> lstStatus = clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rStatusTypeId", System.Data.SqlDbType.Int,"121") }).Result.ToList();
            return lstStatus;
        }

        /// <summary>
        /// Builds the two-key result used by the add and update methods. "Id" holds the returned id
        /// on success or "-1" on failure, and "TempData" holds a message. A positive resultNumber
        /// means success, zero or negative means failure, and mainId 0 versus non-zero picks the
        /// create or update wording.
        /// </summary>
        private static Dictionary<string, string> GetResultMessage(int mainId, int resultNumber)
        {
            Dictionary<string, string> arrResult = new Dictionary<string, string>();

            if (resultNumber > 0)
            {
                if (mainId == 0)
                {
                    arrResult.Add("Id", resultNumber.ToString());
                    arrResult.Add("TempData", "Created Successfully");

                }
                else
                {
                    arrResult.Add("Id", resultNumber.ToString());
                    arrResult.Add("TempData", "Updated Successfully");
                }
            }
            else
            {
                // Example: mainId 5 with resultNumber 0 gives Id "-1" and "Error in Updating
                // Data".
                string strStatus = "";

                if (mainId == 0)
                {
                    strStatus = "Adding";
                }
                else
                {
                    strStatus = "Updating";
                }

                arrResult.Add("Id", "-1");
                arrResult.Add("TempData", "Error in " + strStatus + " Data");
            }
            return arrResult;
        }
        /// <summary>
        /// Resolves the user's incident-report permissions, stores them in
        /// InitialIncidentLogSession for GetDesciplinePermission, and returns them.
        /// </summary>
        public async Task<InitialIncidentSafetyPermission> GetInitialIncidentSafetyPermissions(long? cUserId, int? cIncidentLog_AccessType, int? cEmployeeJobTitleId, int? cOrgId, int? cStoreLocationId)
        {
            InitialIncidentSafetyPermission PermissionData = new InitialIncidentSafetyPermission();
            try
            {

                long? userId = (SecuritySession.UserProfile != null ? SecuritySession.UserProfile.UserId : cUserId);
                // A positive session access type wins; otherwise the caller's value is used. For
                // example, session 0 and caller 2 gives 2.
                int? investigationLogAccessType = InitialIncidentLogSession.IncidentLog_AccessType > 0 ? InitialIncidentLogSession.IncidentLog_AccessType : cIncidentLog_AccessType;
                int? orgId = (SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId : cOrgId);
                int? employeeJobTitleId = (SecuritySession.UserProfile == null ? cEmployeeJobTitleId : SecuritySession.UserProfile.EmployeeJobTitleId);
                int? storeLocationId = (SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId);


                // Cleared first so a failed lookup leaves no permission object from an earlier
                // call in the session. The assignment after the query runs only when no exception
                // occurred.
                InitialIncidentLogSession.InitialIncidentSafetyPermission = null;

                // Users with an id above 2 and an access type other than 3 get their permissions
                // from the database. For example, user 15 with access type 1 queries the
                // procedure, while user 2, or any user with access type 3, gets every flag set to
                // true.
                if (userId > 2 && investigationLogAccessType != 3)
                {
                    // If the procedure returns no rows, FirstOrDefault yields no object, and that
                    // empty value is what gets stored in the session and returned.
                    PermissionData = (await clConnObj.ExecuteSQLAsync<InitialIncidentSafetyPermission>("sSafety.pInitialIncidentReportPermissoionGet", CommandType.StoredProcedure
                    , new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rEventId", System.Data.SqlDbType.Int,"30"),
                        clConnObj.GetSqlParam("@rJobId", System.Data.SqlDbType.Int,employeeJobTitleId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,orgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,storeLocationId.ToString()),

                    })).FirstOrDefault();
                }
                else
                {
                    // The fallback grants create, delete, read, update and alert, with event 30
                    // matching the event id sent to the procedure above.
                    PermissionData.EventId = 30;
                    PermissionData.JobId = 1;
                    PermissionData.Create = true;
                    PermissionData.Delete = true;
                    PermissionData.Read = true;
                    PermissionData.Update = true;
                    PermissionData.Alert = true;
                }
                InitialIncidentLogSession.InitialIncidentSafetyPermission = PermissionData;

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);

            }
            // After a logged error, the returned object is the default instance built at the start
            // unless the query had already replaced it.
            return PermissionData;
        }
        /// <summary>
        /// Answers whether the current user has one permission type under the stored incident
        /// permissions. The six listed access types before NERMAnalystInvestigator all read the
        /// stored flags, and NERMAnalystInvestigator is always allowed. Any other access type, a
        /// missing stored permission object or a missing session profile throws inside the try and
        /// yields false.
        /// </summary>
        public bool GetDesciplinePermission(InitialIncidentLogEnums.Disciplines desciplineId, BaseFrameworkBE.PermissionType permissionEnum, int accessType)
        {
            try
            {
                var employeeJobTitleId = SecuritySession.UserProfile.EmployeeJobTitleId;
                // Depends on GetInitialIncidentSafetyPermissions having stored a permission object
                // earlier in the session.
                if (InitialIncidentLogSession.InitialIncidentSafetyPermission != null)
                {
                    switch (accessType)
                    {
                        case (int)BaseFrameworkBE.InvestigatorType.LeadInvestigator:
                            return GetDesciplinePermission(permissionEnum);
                        case (int)BaseFrameworkBE.InvestigatorType.ManagerInvestigator:
                            return GetDesciplinePermission(permissionEnum);
                        case (int)BaseFrameworkBE.InvestigatorType.CollaboratorInvestigator:
                            return GetDesciplinePermission(permissionEnum);
                        case (int)BaseFrameworkBE.InvestigatorType.FactFindingInvestigator:
                            return GetDesciplinePermission(permissionEnum);
                        case (int)BaseFrameworkBE.InvestigatorType.FunctionalInvestigator:
                            return GetDesciplinePermission(permissionEnum);
                        case (int)BaseFrameworkBE.InvestigatorType.SafetyPermission:
                            return GetDesciplinePermission(permissionEnum);
                        case (int)BaseFrameworkBE.InvestigatorType.NERMAnalystInvestigator:
                            return true;
                        default:
                            throw new KeyNotFoundException();
                    }

                }
                else
                {
                    throw new KeyNotFoundException("Session has been expired for TaskPermissions");
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return false;
            }

        }
        /// <summary>
        /// Maps a permission type to the matching flag on the stored permission object. A type
        /// other than Read, Create, Update, Delete or Alert throws, which the public overload turns
        /// into false.
        /// </summary>
        private bool GetDesciplinePermission(BaseFrameworkBE.PermissionType permissionEnum)
        {
            InitialIncidentSafetyPermission desciplinePermission = InitialIncidentLogSession.InitialIncidentSafetyPermission;

            switch (permissionEnum)
            {
                case BaseFrameworkBE.PermissionType.Read:
                    return desciplinePermission.Read;
                case BaseFrameworkBE.PermissionType.Create:
                    return desciplinePermission.Create;
                case BaseFrameworkBE.PermissionType.Update:
                    return desciplinePermission.Update;
                case BaseFrameworkBE.PermissionType.Delete:
                    return desciplinePermission.Delete;
                case BaseFrameworkBE.PermissionType.Alert:
                    return desciplinePermission.Alert;
                default:
                    throw new KeyNotFoundException("Investigation is not assigned for the user");
            }
        }
        /// <summary>
        /// Loads completed-screen rows for an incident using the ids on investigationView rather
        /// than the session; returns an empty list on failure.
        /// </summary>
        public async Task<List<CompletedScreens>> GetSetCompletedScreenClass(InvestigationView investigationView)
        {
            var completedScreens = new List<CompletedScreens>();
            try
            {
                var results = await clConnObj.ExecuteSQLAsync<CompletedScreens>("sSafety.pInitialIncidentCompletedScreensGet", CommandType.StoredProcedure
                    , new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int,investigationView.IncidentId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,investigationView.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,investigationView.StoreLocationId.ToString()),
                    });
                completedScreens = results.ToList();
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return completedScreens;
        }
        /// <summary>
        /// An incident log session counts as inactive only when both the stored incident id and the
        /// access type are 0. If either is non-zero, for example id 0 with access type 2, it counts
        /// as active.
        /// </summary>
        public bool CheckIfIncidentLogSessionActive()
        {
            if (InitialIncidentLogSession.IncidentLog_Id == 0 && InitialIncidentLogSession.IncidentLog_AccessType == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Records an uploaded document name against an incident through
        /// [sSafety].[pIncidentDocumentSave] and returns the procedure's scalar as an int, or -1
        /// after logging a failure. The creating user comes from the argument, not from the
        /// session.
        /// </summary>
        public async Task<int> IncidentDocumentSave(string fileName, int IncidentId, int configurationTypeId, long UserId)
        {

            try
            {
                return Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sSafety].[pIncidentDocumentSave]", System.Data.CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rIncidentId",System.Data.SqlDbType.Int,IncidentId.ToString()),
                clConnObj.GetSqlParam("@rFileName",System.Data.SqlDbType.VarChar,fileName),
                clConnObj.GetSqlParam("@rTypeId",System.Data.SqlDbType.Int,configurationTypeId.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId",System.Data.SqlDbType.BigInt,UserId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,false.ToString())

            }));
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return Convert.ToInt32(-1);
            }
        }
        public async Task<int> DeleteIncidentDocument(int docId, short type)
        {
            try
            {
                string query;
                // Type 1 treats docId as an incident id and removes every document of that
                // incident; for example, docId 40 removes all rows with IncidentId 40. Any other
                // type removes the single document whose Id is docId.
                if (type == 1)
                {
                    query = "delete from  sSafety.tInitialIncidentDocuments where IncidentId = @rId select 1";
                }
                else
                {
                    query = "delete from  sSafety.tInitialIncidentDocuments where Id = @rId select 1";
                }
                // The trailing select 1 makes the scalar 1 after the delete whether or not any row
                // matched. The result therefore separates success from an error (-1), but it does
                // not report how many rows were removed.
                return Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(query, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int,docId.ToString()),
                }));
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return -1;
            }
        }
    }
}
