/*
 * Saves and reads setup group records for the signed-in user's organisation and builds the
 * dropdown lists that the setup group pages show. Every query is scoped by the organisation id
 * from SecuritySession. CreateOrUpdateSetupGroupMaster passes one entity to a stored procedure and
 * reads a numeric status code back. It turns that code into a two-entry dictionary: "Id" is "1"
 * for success or "2" for failure, and "Tempvalue" holds the message for the page. After a
 * successful save it clears two organisation-keyed cache entries and writes an audit entry. The
 * read methods log any exception and return an empty list or "0" instead of throwing.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework;
using System.Data;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LazyCache;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core.Common;
using System;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.SetupGroupMaster
{
    public class SetupGroupMasterCommon
    {
        /// <summary>
        /// Stored procedure that GetAvailableSetupMaster calls with Id, Code, Title and MainTypeId
        /// filters.
        /// </summary>
        private const string _GetSetupMaster = "sExamination.pSetupGroupMasterGet";
        private const string _AddOrModifySetupMaster = "sExamination.pSetupGroupMasterAdd";
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration Configuration;
        private readonly IWebHostEnvironment _env;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public SetupGroupMasterCommon(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IWebHostEnvironment env)
        {
            strConnectionString = _strConnectionString;
            Configuration = configuration;
            _httpContextAccessor = httpContextAccessor;
            _env = env;
        }
        /// <summary>
        /// Expression-bodied members build a new object on every access. Each clConnObj reference,
        /// including every GetSqlParam call inside one query, therefore gets its own clConn.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        private StaticDataHelper staticDataHelper => new StaticDataHelper();
        public CommonController _commonController => new CommonController(strConnectionString, _httpContextAccessor, Configuration,_env);
        /// <summary>
        /// The stored procedure returns a status code, and the if-chain below checks it in order.
        /// 11 means an update and is checked before the general "&gt; 0" test, so 11 is never
        /// reported as a create. Any other positive value counts as a create. The codes -102, -103
        /// and -104 are duplicate or conflict messages. Everything else, including the 0 left by a
        /// null entity or a caught exception, becomes "Error in Saving Data".
        /// </summary>
        public async Task<Dictionary<string, string>> CreateOrUpdateSetupGroupMaster(SetupGroupMasterEntities setupGroupMasterEntities)
        {
            IAppCache cache = new CachingService();
            int Result = 0;
            try
            {
                if (setupGroupMasterEntities != null)
                {
                    // The boolean flags are sent as their ToString text ("True" or "False") with
                    // SqlDbType.Bit. The creating user and the updating user are both set from the
                    // current session user.
                    DataSet dtResult = await clConnObj.getDataSetAsync(_AddOrModifySetupMaster, CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rId", SqlDbType.Int, (int)setupGroupMasterEntities.Id), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId), clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.NVarChar, setupGroupMasterEntities.MainTypeId),
                        clConnObj.GetSqlParam("@rSetupGroupTypeId", SqlDbType.NVarChar, setupGroupMasterEntities.SetupGroupTypeId),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, setupGroupMasterEntities.Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupGroupMasterEntities.Title),
                        clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.NVarChar, setupGroupMasterEntities.OrderIndex),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupGroupMasterEntities.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, setupGroupMasterEntities.IsActive.ToString()),
                        clConnObj.GetSqlParam("@rIsProviderHealthCheckup", SqlDbType.Bit, setupGroupMasterEntities.IsProviderHealthCheckup.ToString()),
                        clConnObj.GetSqlParam("@rIsPublish", SqlDbType.Bit, setupGroupMasterEntities.IsPublish.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, (int)SecuritySession.UserProfile.UserId),
                                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, (int)SecuritySession.UserProfile.UserId)
                        );
                    // Only the first column of the first row of the first table is read. An empty
                    // result throws here, which the catch turns into the generic error reply.
                    Result = Convert.ToInt32(dtResult.Tables[0].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (Result == 11)
            {
                // Cache keys are prefixed with the organisation id. For OrgId 7 the keys are
                // "7_LoadRoundDropDownListsNg" and "7_LoadSetupGroupDropDownLists", so those
                // dropdowns reload after the change.
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadRoundDropDownListsNg");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadSetupGroupDropDownLists");
                // An update is audited with the entity's own Id as the record id. The create
                // branch below passes 0 instead.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.SetupGroup, "Update", setupGroupMasterEntities.Id, "Id-" + setupGroupMasterEntities.Id.ToString() + "Code-" + setupGroupMasterEntities.Code
                        + ",Name-" + setupGroupMasterEntities.Title, (int)appAction.Examination, (int)appScreen.ExaminationSetup, false, false);

                return new Dictionary<string, string>()
                { {"Id","1" }, {"Tempvalue","Updated SuccessFully"}, };
            }
            else if (Result > 0)
            {
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadRoundDropDownListsNg");
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadSetupGroupDropDownLists");
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    (int)BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.SetupGroup, "Create", 0, "Id-" + setupGroupMasterEntities.Id.ToString() + "Code-" + setupGroupMasterEntities.Code
                        + ",Name-" + setupGroupMasterEntities.Title, (int)appAction.Examination, (int)appScreen.ExaminationSetup, false, false);

                return new Dictionary<string, string>()
                { {"Id","1" }, {"Tempvalue","Created SuccessFully"}, };
            }
            else if (Result == -102)
            {
                return new Dictionary<string, string>()
                { {"Id","2" }, {"Tempvalue","Code Already Exsists"}, };
            }
            else if (Result == -103)
            {
                return new Dictionary<string, string>()
                { {"Id","2" }, {"Tempvalue"," Name Already Exsists"}, };
            }
            else if (Result == -104)
            {
                return new Dictionary<string, string>()
                { {"Id","2" }, {"Tempvalue"," Provider Health Check up is already selected for one of the Round Group. Please close it first."}, };
            }
            else
            {
                return new Dictionary<string, string>()
                { {"Id","2" }, {"Tempvalue","Error in Saving Data"}, };
            }
        }
        public async Task<List<SelectListItem>> LoadSetupTypeGroupDropDown()
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {
                string strQuery = Queries.exam_LoadSetupGroupTypeList;
                var Result = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                        strQuery, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
                selectListItems = Result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }
        public async Task<string> GetOrderIndex()
        {
            int OrderIndex = 0;
            try
            {
                // Returns the next order index for the organisation. With existing values 1, 2 and
                // 4 it returns 5. With no rows, MAX is NULL and ISNULL gives 0.
                string strQuery = " Select ISNULL(Max(OrderIndex) + 1,0) from sExamination.tSetupGroupMaster where OrgId = @rOrgId";
                OrderIndex = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                        strQuery, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // When the query fails, the default 0 is returned as "0".
            return OrderIndex.ToString();
        }

        public async Task<List<SelectListItem>> LoadMainTypeDropDopDown()
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {
                // Fills the main-type dropdown through the shared controller, passing false and a
                // fixed comma-separated list of ids.
                selectListItems = await _commonController.ExaminationMainTypeMasterGet(false, "0,2,3,4,5,6,7,8,9,10");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Only Id, Code, Title and MainTypeId from the argument are sent as filters. The
        /// organisation comes from the session, not from the entity's OrgId.
        /// </summary>
        public async Task<List<SetupGroupMasterEntities>> GetAvailableSetupMaster(SetupGroupMasterEntities setupGroupMasterEntities)
        {
            List<SetupGroupMasterEntities> setupGroupMasterList = new List<SetupGroupMasterEntities>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<SetupGroupMasterEntities>(_GetSetupMaster, CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, setupGroupMasterEntities.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, setupGroupMasterEntities.Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, setupGroupMasterEntities.Title),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.NVarChar, setupGroupMasterEntities.MainTypeId));

                setupGroupMasterList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return setupGroupMasterList;
        }

    }
    /// <summary>
    /// Flat record used both as stored-procedure input and as the shape rows are mapped into.
    /// OrderIndex is a string here, while GetOrderIndex produces it from an integer.
    /// </summary>
    public class SetupGroupMasterEntities
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int MainTypeId { get; set; }
        public string MainTypeName { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsPublish { get; set; }
        public bool IsActive { get; set; }
        public int SetupGroupTypeId { get; set; }
        public string SetupGroupType { get; set; }
        public int CreatedUserId { get; set; }
        public int UpdatedUserId { get; set; }
        public int OrgId { get; set; }
        public string OrderIndex { get; set; }
        public bool IsProviderHealthCheckup { get; set; }
    }
}
