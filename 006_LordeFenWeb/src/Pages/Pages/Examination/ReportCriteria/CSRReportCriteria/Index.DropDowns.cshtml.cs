/*
 * Supplies option lists for the CSR report criteria page's dropdowns. Two POST handlers read a
 * JSON body and return SelectListItem lists as JSON, and a loader returns a list for server-side
 * use. Each query runs through clConnObj with SQL text taken from mr and is limited to the
 * signed-in user's OrgId and to rows not marked obsolete. The handlers log any failure and return
 * an empty-string JSON result instead of throwing.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web;
using System;
using System.Collections.Generic;
using System.Data;
using Serilog;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CSRReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        #region Employee Type Group Drop Down

        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] object Obj)
        {
            // Parsing happens before the try, so a body that is not valid JSON is not handled by
            // the catch below.
            dynamic jsonObject = JObject.Parse(Obj.ToString());

            try
            {
                // A positive group id narrows the list to that group: for 3, @rEmployeeTypeGroupId
                // is sent as "3". A value of 0 or less selects the unfiltered query.
                if (jsonObject.EmployeeTypeGroup > 0)
                {
                    var SQLStatement = mr.getemployeetype_group;
                    var s = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQLStatement,
                                CommandType.Text,
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, jsonObject.EmployeeTypeGroup.ToString()));

                    return new JsonResult(s);
                }
                else
                {
                    var SQLStatement = mr.getemployeetype_group_all;
                    var s = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQLStatement,
                                CommandType.Text,
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                    return new JsonResult(s);
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                // On failure the client receives an empty string rather than an array, so the
                // calling script must handle both shapes.
                return new JsonResult(string.Empty);
            }
        }

        /// <summary>
        /// Unlike the handlers, this returns the list directly, with no catch, so query errors
        /// reach the caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadOtherTypeDropDown()
        {
            var SQLStatement = mr.getselectlist_OtherType;
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQLStatement,
                            CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
               
            return result.ToList();
        }
        #endregion

        #region Employee Type Drop Down
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] object Obj)
        {
            try
            {
                var jsonObject = JObject.Parse(Obj.ToString());

                var SQLStatement = mr.getemployeetype;
                var s = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQLStatement,
                            CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, 4, jsonObject["EmployeeTypeGroup"].ToString()));

                return new JsonResult(s);
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                return new JsonResult(string.Empty);
            }
        }
        #endregion
    }
}
