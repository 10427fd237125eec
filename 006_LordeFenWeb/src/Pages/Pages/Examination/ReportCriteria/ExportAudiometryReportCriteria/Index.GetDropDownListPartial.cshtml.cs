/*
 * Answers a page's AJAX post with drop-down data for the audiometry report criteria, chosen by the
 * posted examination type or department group. A positive examination type yields setup master
 * entries, or round groups when the round-group-with-location setting is on and the type is 1.
 * Otherwise a positive department group yields examination types from a SQL query. Any other
 * input, or any caught exception, yields an empty string.
 */
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetDropDownListPartialAsync([FromBody] object Obj)
        {
            dynamic jsonobj = JObject.Parse(Obj.ToString());

            try
            {
                if (jsonobj.ExaminationType > 0)
                {
                    dynamic ddl = "";

                    SetupMaster _objBE = new SetupMaster();

                    _objBE.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    // The JSON value is turned into a string before conversion, so a posted "3" or
                    // 3 both become 3.
                    _objBE.MainTypeId = Convert.ToInt32(jsonobj.ExaminationType.ToString());

                    // For example, type 1 with the setting on loads round groups, while type 3
                    // filters setup masters by store location.
                    if (RoundGroupWithLocationEnable && _objBE.MainTypeId == 1)
                    {
                        ddlRoundGroup = await BindRoundGroup(_objBE.MainTypeId);
                    }
                    else
                    {
                        _objBE.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                        ddl = await GetSetupMasterList(_objBE);
                    }

                    // In the round-group branch ddl stays an empty string, while ddlRoundGroup is
                    // returned with the member's current value in either branch.
                    return new JsonResult(new { ddl, ddlRoundGroup });
                }
                else if (jsonobj.DepartmentGroup > 0 && jsonobj.ExaminationType <= 0)
                {
                    var sqlQueryName = SqlQuery.GetSpForDdlExamType;

                    // Only entries that are not marked obsolete are requested, together with the
                    // posted department group id.
                    var IsObsolete = clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString());
                    var DepartmentGroupId = clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonobj.DepartmentGroup.ToString());
                    var getData = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQueryName, System.Data.CommandType.Text, IsObsolete, DepartmentGroupId);

                    return new JsonResult(getData);
                }
                else
                    return new JsonResult("");

            }
            catch (Exception ex)
            {
                // The error is logged and the client gets the same empty result as for unmatched
                // input.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
