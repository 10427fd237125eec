/*
 * Returns dropdown data as JSON for the pulmonary report criteria page. A positive ExaminationType
 * produces the setup master list, scoped to the signed-in user's organisation and store location.
 * When round groups with location are enabled and the type is 1, it produces the round group list
 * instead. Failing that, a positive DepartmentGroup runs a parameterised text query that returns
 * select list items. Any other input, or any caught exception, returns an empty-string JSON
 * result.
 */
using System.Data;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Web;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Hosting;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetSetupMaster(
            [FromBody] object Obj
        )
        {
            // The body is re-read as a dynamic JObject, so missing fields only show up at runtime,
            // and a parse failure here happens outside the try block.
            dynamic json = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

            try
            {
                if (json.ExaminationType > 0)
                {
                    var setupmaster = new SetupMaster()
                    {
                        OrgId = SecuritySession.UserProfile.OrgId,
                        StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                        MainTypeId = Convert.ToInt32(json.ExaminationType.ToString())
                    };

                    CommonMasterDDL objCommonMasterDDL = new(strConnectionString);

                    object SetupMasterList;
                    // Type 1 goes to BindRoundGroup only while the flag is on; type 1 with the
                    // flag off falls through to GetSetupMasterList like any other type.
                    if (RoundGroupWithLocationEnable && setupmaster.MainTypeId == 1)
                    {
                        SetupMasterList = await BindRoundGroup(setupmaster.MainTypeId);
                    }
                    else
                    {
                        SetupMasterList = await objCommonMasterDDL.GetSetupMasterList(setupmaster);
                    }

                    return new JsonResult(SetupMasterList);
                }
                else if (json.DepartmentGroup > 0 && json.ExaminationType <= 0)
                {
                    bool iIsObsolete = false;
                    // @rIsObsolete is always sent as false, and the department group value is
                    // passed as an Int parameter.
                    var lstData = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                        n7QdS1JgCmuUX0n6gh.s,
                        CommandType.Text,
                        clConnObj.GetSqlParam(
                            "@rIsObsolete",
                            SqlDbType.Bit,
                            iIsObsolete.ToString()
                        ),
                        clConnObj.GetSqlParam(
                        "@rDepartmentGroupId",
                        SqlDbType.Int,
                        json.DepartmentGroup.ToString())
                    );
                    return new JsonResult(lstData);
                }
                else
                {
                    return new JsonResult("");

                }
            }
            catch (Exception ex)
            {
                // The caller gets the same empty-string result as for unmatched input, so a
                // failure looks like no match.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
