/*
 * Returns the options for a dependent dropdown as JSON, picking the data source from whichever
 * selection the request carries. A positive examination type loads setup-master items scoped to
 * the signed-in user's organization and store location. Otherwise a positive department group
 * loads that group's departments through a parameterized SQL query. Any other input, or any
 * exception, yields an empty-string JSON result.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetSecondDropdwonByFirstDropdownCS(object Obj)
        {
            // Parsing happens before the try block, so a malformed JSON argument escapes this
            // handler without being logged.
            dynamic obj = JObject.Parse(Obj.ToString());
            try
            {
                // Examination type takes priority, so the department branch runs only when the
                // type is zero or below.
                if (obj.ExaminationType > 0)
                {
                    SetupMaster mst = new SetupMaster();
                    mst.OrgId = SecuritySession.UserProfile.OrgId;
                    mst.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    mst.MainTypeId = Convert.ToInt32(obj.ExaminationType.ToString());

                    CommonMasterDDL commonMasterDDL = new CommonMasterDDL(strConnectionString);
                    List<SelectListItem> Lstmst = await commonMasterDDL.GetSetupMasterList(mst);
                    return new JsonResult(Lstmst);
                }
                else if (obj.DepartmentGroup > 0 && obj.ExaminationType <= 0)
                {
                    // Walks department to group detail to group header, so only departments
                    // belonging to the requested group are returned.
                    string sql = @"Select 

                                        Id = DPD.DepartmentId
                                        ,Name = DP.Name 

                                        from 
                                       
                                        Department DP
                                        inner join 
                                        MstDepartmentGroupDetail DPD on DPD.DepartmentId = DP.Id 
                                        inner join 
                                        MstDepartmentGroup DPH on DPH.DepartmentGroupId = DPD.DepartmentGroupId

                                        where 
                                        DPH.DepartmentGroupId = @rDepartmentGroupId and 
                                        DPH.RIsObsolete = @rIsObsolete";

                    // Sent as the string form of false to the bit parameter, so only groups not
                    // flagged obsolete match.
                    var rIsObsolete = false;
                    return new JsonResult(await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString())
                        , clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, obj.DepartmentGroup.ToString())));
                }
                else
                {
                    // An empty string rather than an empty list, so the client receives a JSON
                    // string in this case.
                    return new JsonResult("");
                }
            }
            catch (Exception Ex)
            {
                // The error is logged and swallowed, so the caller sees the same empty result as
                // for no selection.
                Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }
    }
}
