/*
 * Wraps the database calls behind the body part master screen: a paged search, a drop-down list,
 * loading one record by id, and two save paths that call the same save procedure. Each database
 * call gets a fresh connection helper from clConnObj, which is built from the injected connection
 * strings. Most calls also pass the signed-in user's organisation id from SecuritySession. The
 * save methods read fields from posted JSON through a dynamic JObject and take the first cell of
 * the first returned table as the outcome. A positive outcome writes an audit entry, and the
 * integer is returned to the caller as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.BodyPartMaster
{
    public class BodyPartMasterCommon
    {

        #region Constructor
        /// <summary>
        /// Kept only so clConnObj can hand it to each new clConn; it is never changed after
        /// construction.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public BodyPartMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new clConn on every read, so one method can use several instances in a single
        /// call, and no connection object is shared between methods.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #endregion

        #region Search

        /// <summary>
        /// The search procedure's row is mapped onto these two text columns, and SearchData returns
        /// them unchanged.
        /// </summary>
        public class KnowledgeHubList
        {
            public string? Grid { get; set; }
            public string? Paging { get; set; }

        }

        public class KnowledgeHub
        {
            public int MainId { get; set; }
            public string? Code { get; set; }
            public string? Title { get; set; }
            public string? res { get; set; }
            public int IsObsolete { get; set; }

        }


        /// <summary>
        /// Calls pGetAllBodyParts with the page number, the user's organisation and the code and
        /// name filters. It returns the first mapped row, or null when there are no rows or the
        /// call failed. A null Code or Name throws at ToString, which is caught and logged and
        /// leads to a null result.
        /// </summary>
        public async Task<BodyPartMasterCommon.KnowledgeHubList> SearchData(int PageIndex, string Code, string Name)
        {
            List<BodyPartMasterCommon.KnowledgeHubList> objClass = new List<BodyPartMasterCommon.KnowledgeHubList>();
            try
            {
                string strSql = "[sExamination].[pGetAllBodyParts]";
                var res = await (clConnObj.ExecuteSQLAsync<BodyPartMasterCommon.KnowledgeHubList>(strSql, System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, PageIndex.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code.ToString()),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, Name.ToString())
                    ));
                objClass = res.ToList();
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // When the query failed, objClass is still the empty list, so FirstOrDefault gives
            // null; callers must handle that as well as a populated row.
            return objClass.FirstOrDefault();
        }
        #endregion

        /// <summary>
        /// Runs SQL text taken from a LordeFenSQL constant rather than a stored procedure, filtered
        /// by IsObsolete false and the user's organisation. On any error it logs and returns an
        /// empty list, so the drop-down simply renders with no options.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownList()
        {
            List<SelectListItem> objClass = new List<SelectListItem>();

            try
            {
                string strSql = LordeFenSQL.sOCC_KnowledgeHub.pEmployeeTypeDrpDwn;

                var res = await (clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

                ));
                objClass = res.ToList();
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return objClass;
        }

        #region Save
        /// <summary>
        /// Save path that always sends MainId 0 to pSaveBodyPart. The posted JSON must carry Code,
        /// Name, IsObsolete and GroupCode. A missing field makes the dynamic ToString call throw
        /// inside the try, so the method returns 0.
        /// </summary>
        public async Task<IActionResult> SaveSpecification([FromBody] object Obj)
        {
            BodyPartMasterEntity bodyPartMasterEntity = new BodyPartMasterEntity();
            int result = 0;
            // Parsing happens before the try block, so a body whose text is not a JSON object
            // throws to the caller instead of producing a 0 result.
            dynamic data = JObject.Parse(Obj.ToString());
            DataSet ds = new DataSet();
            string strQ = string.Empty;
            try
            {
                #region GetDataSet
                ds = await clConnObj.getDataSetAsync("[sExamination].[pSaveBodyPart]",
                    System.Data.CommandType.StoredProcedure,

                    clConnObj.GetSqlParam("@rMainId", SqlDbType.Int, "0"),

                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, data.Code.ToString()),
                    clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, data.Name.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Int,data.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSessionId", SqlDbType.VarChar, 100, SecuritySession.UserProfile.SessionId.ToString()),
                    clConnObj.GetSqlParam("@rBodyPartGroupId", SqlDbType.Int, data.GroupCode.ToString())
                    );
                // Reads column 0 of row 0 of table 0. An empty result set throws
                // IndexOutOfRangeException, which is caught, and result stays 0.
                result = Convert.ToInt32(ds.Tables[0].Rows[0].ItemArray[0]);

                // Only a positive procedure result is audited; a result of 0 or below writes no
                // log. For example, a result of 5 with entity Id 0 records a Save activity with
                // record id 0.
                if (result > 0 && bodyPartMasterEntity.Id == 0)
                {
                    await AuditHelper.CreateAuditActivityLog(
                                orgId: SecuritySession.UserProfile.OrgId,
                                userId: SecuritySession.UserProfile.UserId,
                                sessionId: SecuritySession.UserProfile.SessionId,
                                activityId: 20491,
                                activityType: "Save",
                                description: "",
                                recordId: 0,
                                module: 3,
                                action: 2023
                            );
                }
                else if (result > 0 && bodyPartMasterEntity.Id > 0)
                {
                    await AuditHelper.CreateAuditActivityLog(
                                orgId: SecuritySession.UserProfile.OrgId,
                                userId: SecuritySession.UserProfile.UserId,
                                sessionId: SecuritySession.UserProfile.SessionId,
                                activityId: 20474,
                                activityType: "Update",
                                description: $"Id-{bodyPartMasterEntity.Id} Title-{bodyPartMasterEntity.Title} Code-{bodyPartMasterEntity.Code}",
                                recordId: bodyPartMasterEntity.Id,
                                module: 3,
                                action: 2023
                            );
                }
                #endregion

            }
            catch (System.Exception ex)
            {
                // The exception goes into strQ but is not returned. The caller gets result as it
                // stands: 0, or the positive value if the save succeeded and only the audit call
                // failed afterwards.
                strQ = new JsonResult(JsonConvert.SerializeObject(new { Result = 0, Message = ex.Message })).ToString();
            }
            return new JsonResult(result);
        }
        #endregion

        /// <summary>
        /// The shape that pGetAllBodyPartsById rows are mapped onto. GetSpecification reads only Id
        /// from an instance it receives.
        /// </summary>
        public class BodyPartMasterEntity
        {
            public int Id { get; set; }
            public int BodyPartGroupId { get; set; }
            public string? SearchCode { get; set; }
            public int SearchEmployeeTypeId { get; set; }
            public bool IsObsolete { get; set; }
            public int EmployeeTypeId { get; set; }
            public string? Code { get; set; }
            public string? FirstName { get; set; }
            public string? EmployeeTypeGroupId { get; set; }
            public string? Title { get; set; }
            public string? EmployeeTypeGroupName { get; set; }
            public string? res { get; set; }
            public byte[]? EmployeePhoto { get; set; }
        }

        #region List
        /// <summary>
        /// Looks up records by the Id of the passed entity and ignores every other field. It
        /// returns all mapped rows as a list, or null on any error, so callers need to tell null
        /// (failure) apart from an empty list (no match).
        /// </summary>
        public async Task<List<BodyPartMasterCommon.BodyPartMasterEntity>> GetSpecification(BodyPartMasterCommon.BodyPartMasterEntity bodyPartMasterEntity)
        {
            try
            {
                // The id goes in as an Int parameter with size 4; unlike the other calls, no
                // organisation id is sent.
                var result = await clConnObj.ExecuteSQLAsync<BodyPartMasterCommon.BodyPartMasterEntity>("[sExamination].[pGetAllBodyPartsById]", System.Data.CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rMainId", SqlDbType.Int, 4, bodyPartMasterEntity.Id.ToString())
                   );

                return result.ToList();
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        #endregion

        #region SaveSpecifications
        /// <summary>
        /// Save path for an existing record: the database is called only when BodyPartMasterId is
        /// above 0. Otherwise the method returns JsonResult(0) without touching the database. On an
        /// exception it logs and returns null rather than a JSON result, unlike SaveSpecification.
        /// </summary>
        public async Task<IActionResult> SaveSpecifications([FromBody] object Obj)
        {
            BodyPartMasterEntity bodyPartMasterEntity = new BodyPartMasterEntity();
            int result = 0;
            dynamic data = JObject.Parse(Obj.ToString());
            DataSet ds = new DataSet();
            string strQ = string.Empty;
            try
            {
                #region Get Parameters

                // For example, BodyPartMasterId 7 sends MainId 7 to the procedure, while 0 or a
                // negative id goes straight to returning 0.
                if (data.BodyPartMasterId>0)
                {
                    #region GetDataSet
                    ds = await clConnObj.getDataSetAsync("[sExamination].[pSaveBodyPart]",
                        System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rMainId", SqlDbType.Int, data.BodyPartMasterId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, data.Code.ToString()),
                        clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, data.Name.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Int,data.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rSessionId", SqlDbType.VarChar, 100, SecuritySession.UserProfile.SessionId.ToString()),
                        clConnObj.GetSqlParam("@rBodyPartGroupId",SqlDbType.Int,data.GroupCode.ToString())
                        );
                    // Same read as in SaveSpecification: the first cell of the first table. An
                    // empty result throws and ends in the catch block.
                    result = Convert.ToInt32(ds.Tables[0].Rows[0].ItemArray[0]);

                    if (result > 0 && bodyPartMasterEntity.Id == 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(
                                    orgId: SecuritySession.UserProfile.OrgId,
                                    userId: SecuritySession.UserProfile.UserId,
                                    sessionId: SecuritySession.UserProfile.SessionId,
                                    activityId: 20491,
                                    activityType: "Save",
                                    description: "",
                                    recordId: 0,
                                    module: 3,
                                    action: 2023
                                );
                    }
                    else if (result > 0 && bodyPartMasterEntity.Id > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(
                                    orgId: SecuritySession.UserProfile.OrgId,
                                    userId: SecuritySession.UserProfile.UserId,
                                    sessionId: SecuritySession.UserProfile.SessionId,
                                    activityId: 20474,
                                    activityType: "Update",
                                    description: $"Id-{bodyPartMasterEntity.Id} Title-{bodyPartMasterEntity.Title} Code-{bodyPartMasterEntity.Code}",
                                    recordId: bodyPartMasterEntity.Id,
                                    module: 3,
                                    action: 2023
                                );
                    }
                    #endregion
                }

                #endregion

                // The return is inside the try block, so a failure anywhere above, including the
                // audit call after a successful save, skips it and reaches the null return.
                return new JsonResult(result);

            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only through the catch block, so callers must treat null as a failed save.
            return null;
        }
        #endregion


    }
}
