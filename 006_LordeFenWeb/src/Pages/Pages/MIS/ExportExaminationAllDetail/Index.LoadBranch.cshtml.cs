/*
 * Handles the page's LoadBranch POST: it reads ddlEmployeeTypeGroup from the JSON body and runs
 * one of two text SQL commands scoped to the signed-in user's OrgId. It returns the first result
 * table as a JSON array string inside a one-entry list keyed 1. A positive group id adds that id
 * as a parameter, and any exception is logged.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using Microsoft.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    public partial class IndexModel : MasterPageModel
    {


        public async Task<IActionResult> OnPostLoadBranchAsync([FromBody] dynamic Obj)
        {
            try
            {
                dynamic Jobj = JObject.Parse(Obj.ToString());
                // A missing or non-numeric ddlEmployeeTypeGroup throws here and ends in the catch
                // block.
                dynamic employeeTypeGroupId = (Convert.ToInt32(Jobj.ddlEmployeeTypeGroup.ToString()));
                // Zero or a negative id takes the branch that sends no group parameter.
                if (employeeTypeGroupId > 0)
                {
                    DataSet DataSetObj = await clConnObj.getDataSetAsync(mr.auqz.s, CommandType.Text,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, employeeTypeGroupId.ToString()));
                    Dictionary<int, string> cRes = new Dictionary<int, string>();
                    cRes.Add(1, clConnObj.DataTableToJSONArray(DataSetObj.Tables[0], false));

                    // ToList turns the dictionary into key/value pairs, so the client gets one
                    // element with Key 1 and the table JSON as Value.
                    return new JsonResult(cRes.ToList());
                }
                else
                {
                   
                    DataSet DataSetObj = await clConnObj.getDataSetAsync(mr.aumq.s, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                    Dictionary<int, string> cRes = new Dictionary<int, string>();
                    cRes.Add(1, clConnObj.DataTableToJSONArray(DataSetObj.Tables[0], false));

                    return new JsonResult(cRes.ToList());
                }
                
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // On failure the client gets an empty string instead of the list shape.
                return new JsonResult("");
            }
        }
    }
}
