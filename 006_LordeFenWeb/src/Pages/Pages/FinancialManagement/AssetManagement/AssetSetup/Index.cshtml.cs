/*
 * Backs an asset setup page whose handlers return the current organisation's setup rows as JSON,
 * supply a field-type dropdown, save edited rows and delete a row. The constructor resolves the
 * connection options, screen title and edit permission before any handler runs. Every database
 * call goes through a fresh clConn or ControllHelper built from those options. Save and delete
 * write audit log entries, and handler failures are logged and answered with an empty-string JSON
 * result.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework;
using System.Data;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Data.Common;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetSetup
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned from configuration in the constructor; the injected options are passed only to
        /// the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
		[BindProperty] public string IsSave { get; set; }
        [BindProperty] public int RowCount { get; set; }
        /// <summary>
        /// Each read builds a new clConn, so separate calls in one handler do not share an
        /// instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public ControllHelper _ControllHelper
        {
            get { return new ControllHelper(strConnectionString); }
        }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Exceptions here are logged and swallowed, so the model still constructs, with
            // ScreenName null and AllowEdit false if the failure came first.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.FinancialManagementScreenId.AssetManagement.AssetSetup, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); }
        }
        private void GetPermission()
        {
            try
            {
                // Only the update permission is evaluated; the delete handler checks this flag, so
                // a failed lookup leaves deletes refused.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.AssetManagement.AssetSetup, BaseFrameworkBE.PermissionType.Update);
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); }
        }
        public async Task<IActionResult> OnGetPageLoadDetails()
        {
            try
            {
                // Only the first result table is returned; a dataset without tables throws, which
                // is logged and answered with an empty string.
                DataSet ds = await Details();
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0]));
            }
            catch (Exception ex) { Log.Error(ex.InnerException?.Message ?? ex.Message); }
            return new JsonResult("");
        }
        public async Task<DataSet> Details()
        {
            // Rows are limited to the session's organisation; IsOrgSetupRow reuses this same query
            // as its ownership list.
            DataSet ds = await clConnObj.getDataSetAsync(@"[sAssetManagement].[pAssetSetupGet]", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
            return ds;
        }

        public async Task<JsonResult> OnPostBindTypeList([FromBody] object Obj)
        {
            try
            {
                List<SelectListItem> list = await BindTypeList();
                return new JsonResult(list);
            }
            catch (Exception ex) { Log.Error(ex.InnerException?.Message ?? ex.Message); }
            return new JsonResult("");
        }
        public async Task<List<SelectListItem>> BindTypeList()
        {
            // Fixed query with no parameters, so every caller gets the same field-type list.
            string str = "SELECT ID as Value,Title as Text from sCommon.tFieldTypeMaster";
            List<SelectListItem> list = await _ControllHelper.LoadDropDownList(str, false);
            return list;
        }
        public async Task<JsonResult> OnPostSaveDatas([FromBody] object Obj)
        {
            try
            {
                // The body is read as an array of objects with Id, FieldRemark, FieldTypeId,
                // FieldList, FieldGroup and FieldOrder; a missing property throws at the .Value
                // access and the whole save returns an empty string.
                dynamic jsonData = JsonConvert.DeserializeObject(Obj.ToString());
                Dictionary<string, string> Json = new Dictionary<string, string>();
                string tempvalue = string.Empty;
                // This audit entry is written before any row is processed, so it is recorded even
                // for an empty array.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20525, "Save", 0, "", 3, 2023);
                foreach (var item in jsonData)
                {
                    // Rows are saved one call at a time with no surrounding transaction, so rows
                    // saved before a later failure stay saved.
                    DataSet ds = await clConnObj.getDataSetAsync("sAssetManagement.pAssetSetupAdd", CommandType.StoredProcedure,
                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, item.Id.Value.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rFieldRemark", SqlDbType.NVarChar, item.FieldRemark.Value.ToString()),
                                        clConnObj.GetSqlParam("@rFieldTypeId", SqlDbType.SmallInt, item.FieldTypeId.Value.ToString()),
                                        clConnObj.GetSqlParam("@rFieldList", SqlDbType.NVarChar, item.FieldList.Value.ToString()),
                                        clConnObj.GetSqlParam("@rFieldGroup", SqlDbType.NVarChar, item.FieldGroup.Value.ToString()),
                                        clConnObj.GetSqlParam("@rFieldOrder", SqlDbType.SmallInt, item.FieldOrder.Value.ToString())
                                        );
                    // When this check returns false the row adds nothing to the response.
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                    {
                        // Result codes: positive means saved, -11 means referenced fields blocked
                        // the update, anything else is an error. Json is overwritten per row, so
                        // the last saved-or-error row decides; for results 5 then 0 the reply is
                        // "Error In Saving".
                        if (int.Parse(ds.Tables[0].Rows[0]["Result"].ToString()) > 0)
                        {
                            Dictionary<string, string> dict = new Dictionary<string, string>();
                            dict.Add("Id", "1");
                            dict.Add("Tempvalue", "Save Successfully");
                            Json = dict;
							// The audit entry carries the Result value returned for that row.
							await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20660, "Create", 0, ds.Tables[0].Rows[0]["Result"].ToString(), 3, 2023);
						}
						else if (int.Parse(ds.Tables[0].Rows[0]["Result"].ToString()) == -11)
						{
							// Messages accumulate across rows, separated by </br>.
							tempvalue += "referred column Type List and Field List can not updated for - " + item.FieldRemark.Value + "</br>";
						}
						else
						{
							Dictionary<string, string> dict = new Dictionary<string, string>();
							dict.Add("Id", "-11");
							dict.Add("Tempvalue", "Error In Saving");
							Json = dict;
						}
					}
                }
                // Any -11 row overrides the per-row outcome with Id 2 and the collected messages;
                // if no row yields a result, Json stays empty and serialises as {}.
                if (tempvalue != string.Empty)
                {
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    dict.Add("Id", "2");
                    dict.Add("Tempvalue", tempvalue);
                    Json = dict;
                }
                return new JsonResult(Json);
            }
            catch (Exception ex) { Log.Error(ex.InnerException?.Message ?? ex.Message); return new JsonResult(""); }
        }

        public async Task<JsonResult> OnPostDeleteRowData([FromBody] object Obj)
        {
            try
            {
                // Expects a body shaped like {"DeletedId": 7}.
                dynamic parsedObj = JObject.Parse(Obj.ToString());
                int Id = Convert.ToInt32(parsedObj.DeletedId.Value);
                // Deletion requires update permission and an Id found among the session
                // organisation's setup rows.
                if (!AllowEdit || !await IsOrgSetupRow(Id))
                {
                    return new JsonResult("Error");
                }
                string txt = string.Empty;
                // One batch deletes only when no tAssetLogField row refers to the Id and reports 1
                // on delete or -1 when referenced.
                txt = " if not exists(select 1 from sAssetManagement.tAssetLogField where AssetSetupId = @rId )";
                txt += " begin DELETE FROM sAssetManagement.tAssetSetup WHERE Id = @rId select 1 as result end";
                txt += " else begin select -1 as result end";
				DataSet ds = await clConnObj.getDataSetAsync(txt, CommandType.Text,
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()));
				if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
					// A negative result means nothing was deleted, so no audit entry is written.
					if (int.Parse(ds.Tables[0].Rows[0][0].ToString()) < 0)
					{
						return new JsonResult("Referred");
					}
					await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20660, "Delete", 0, Id.ToString(), 3, 2023);
					return new JsonResult("Successfully");
				}
				// Reached when the batch returns no usable result set.
				return new JsonResult("Error");
            }
            catch (Exception ex) { Log.Error(ex.InnerException?.Message ?? ex.Message); }
            return new JsonResult("");
        }

        /// <summary>
        /// Reruns the organisation's setup query and scans it, comparing Ids as strings; an empty
        /// or missing result gives false.
        /// </summary>
        private async Task<bool> IsOrgSetupRow(int id)
        {
            DataSet ds = await Details();
            if (!LordeFen.Core.Common.Common.CheckDsIsNull(ds)) return false;
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                if (row["Id"].ToString() == id.ToString()) return true;
            }
            return false;
        }
    }
}
