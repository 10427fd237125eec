/*
 * Page handlers behind the SMS predefine screen's dropdowns, each returning JSON for client-side
 * script. OnPostEventChanged takes the chosen event and alert mode. It returns that event's field
 * list from sAlert.tEventMaster and the first stored template for the user's organisation.
 * OnGetFuncId and OnGetDepartGroupId drive a cascade: a function id yields department groups, and
 * a department group id yields entries from Master.vPayorSchemeOrg. Every query is scoped by the
 * session user's OrgId, and most failures are logged with Serilog and answered with empty or null
 * JSON instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSPredefine
{
    public partial class IndexModel : MasterPageModel
    {
        #region Technical OnEvent Methods
        public async Task<JsonResult> OnPostEventChanged([FromBody] object str)
        {
            DataSet dsValue = new DataSet();

            // The body is parsed outside the try block, so malformed JSON is not caught by the
            // handler's own catch.
            dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            var TemplateTextBox = string.Empty;
            var TFieldsLabel = string.Empty;

            try
            {
                //Get Predefine Template
                int ddlEventId = obj.ddlEvent == "" ? 0 : Convert.ToInt32(obj.ddlEvent.ToString());
                // An empty string maps to 0, so {"ddlEvent":"5","AlertMode":""} gives event 5 and
                // alert mode 0.
                int AlertMode = obj.AlertMode == "" ? 0 : Convert.ToInt32(obj.AlertMode.ToString());

                var sql = @"Select ISNULL(Fields,'') AS Fields FROM sAlert.tEventMaster WHERE Id=@rId";
                var dsTFields = await clOnnObj.getDataSetAsync(sql, CommandType.Text, new SqlParameter[]{
                     clOnnObj.GetSqlParam("@rId", SqlDbType.Int, ddlEventId.ToString())
                });
                // Reads the first row of the first table before the event id is checked; if no row
                // matches, the indexer throws and the catch leaves both outputs empty.
                TFieldsLabel = dsTFields.Tables[0].Rows[0]["Fields"].ToString();

                // Only a positive event id triggers the template lookup, so event 0 returns the
                // field label with an empty template.
                if (ddlEventId > 0)
                {
                    var tempParams = new LordeFen.Core.Components.AlertBE.SMSPredefine();
                    // Int16.Parse throws an OverflowException above 32767, which is caught and
                    // leaves TemplateTextBox empty while TFieldsLabel keeps its value.
                    tempParams.Id = Int16.Parse(ddlEventId.ToString());
                    tempParams.OrgId = int.Parse(SecuritySession.UserProfile.OrgId.ToString());
                    tempParams.AlertModeId = Int16.Parse(AlertMode.ToString());
                    var templateList = await _SMSPredefine.GetEventTemplateList(tempParams);
                    if (templateList != null && templateList.Count > 0)
                    {
                        // Only the first template is used, and its "<br />" tags become newlines
                        // so the text box shows line breaks.
                        TemplateTextBox = templateList[0].Template.Replace("<br />", Environment.NewLine);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(new { TemplateTextBox, TFieldsLabel });
        }
        #endregion
        public async Task<IActionResult> OnPostBindDropDowns()
        {
            DataSet dsValue;

            // Stored procedure called with the session OrgId and a fixed user id of 0; with no try
            // block here, database errors propagate to the caller.
            var sql = "sExamination.pExaminationMainTypeGetForEmployee";

            dsValue = await clOnnObj.getDataSetAsync(sql, CommandType.StoredProcedure, new SqlParameter[]{
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,"0" ),
            });

            // Only the first result table is converted to a JSON array.
            return new JsonResult(clOnnObj.DataTableToJSONArray(dsValue.Tables[0]));
        }
        public async Task<IActionResult> OnPostGetSectorData([FromBody] object _object)
        {
            DataSet dsValue = new DataSet();
            return default;

        }

        public async Task<IActionResult> OnPostBindLocationSubGroup([FromBody] object _object)
        {
            DataSet dsValue = new DataSet();
            return default;
        }
        /// <summary>
        /// First step of the cascade; on an exception outside the list builder the client receives
        /// null JSON.
        /// </summary>
        public async Task<JsonResult> OnGetFuncId(int funcid)
        {
            try
            {
                var DepartmentGroupList = await GetDepartmentGroupList(funcid);
                return new JsonResult(DepartmentGroupList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        public async Task<List<SelectListItem>> GetDepartmentGroupList(int funcid)
        {
            List<SelectListItem> DepartmentGroupList = new List<SelectListItem>();
            try
            {
                // The false value is passed as @rIsObsolete, so only non-obsolete groups are
                // selected.
                var ShowIntake = false;
                // Although tOrgDepartmentGroup is left-joined, filtering on ODG.OrgId in WHERE
                // keeps only groups mapped to the user's organisation.
                var sql = @"select  DG.Id,DG.DepartmentGroup Pname  from Master.tDepartmentGroup DG
                            inner join [CoreFunction].[tFunctionDepartmentGroup] FDG On DG.Id=FDG.DepartmentGroupId
                            inner join [CoreFunction].[tFunction] F on F.Id=FDG.FunctionId
                            left join [master].[tOrgDepartmentGroup] ODG on ODG.DepartmentGroupId=DG.Id
                            where DG.IsObsolete=@rIsObsolete and FunctionId=@rFunctionId and ODG.OrgId=@rOrgId
                            order by DepartmentGroup

                ";
                DepartmentGroupList = (await clOnnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                    clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ShowIntake.ToString()),
                     clOnnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, funcid.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                // On failure the empty list created above is returned, so callers get an empty
                // array rather than null.
                Log.Error(ex, ex.Message);
            }

            return DepartmentGroupList;
        }
        /// <summary>
        /// Second step of the cascade, taking the department group chosen after OnGetFuncId.
        /// </summary>
        public async Task<JsonResult> OnGetDepartGroupId(int departmentgroupid)
        {
            try
            {
                var DepartmentList = await GetDepartmentList(departmentgroupid);
                return new JsonResult(DepartmentList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
        public async Task<List<SelectListItem>> GetDepartmentList(int departmentgroupid)
        {
            List<SelectListItem> DepartmentList = new List<SelectListItem>();
            try
            {
                var ShowIntake = false;
                // The join requires the view row and its department group to share the same
                // FunctionId, so rows whose group belongs to another function are excluded.
                var sql = @"SELECT P.PId Id, P.PName From   
                            Master.vPayorSchemeOrg P  
                            INNER JOIN Master.tDepartmentGroup DG on DG.Id = P.DepartmentGroupId and P.FunctionId = DG.FunctionId                      
                            WHERE P.IsObsolete=@rIsObsolete
                            and P.DepartmentGroupId = @rDepartId and OrgId=@rOrgId
                            ORDER BY P.PName";

                DepartmentList = (await clOnnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                    clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ShowIntake.ToString()),
                    clOnnObj.GetSqlParam("@rDepartId", SqlDbType.Int, departmentgroupid.ToString()),
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Returns the empty list when the query fails, matching GetDepartmentGroupList.
            return DepartmentList;
        }
    }
}
