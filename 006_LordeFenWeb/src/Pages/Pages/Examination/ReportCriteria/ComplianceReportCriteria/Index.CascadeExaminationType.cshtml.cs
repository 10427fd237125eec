/*
 * Answers a cascading dropdown post with JSON. A positive examination type returns setup-master
 * entries scoped to the signed-in user's organisation and store location. Otherwise a positive
 * department group returns the examination types for that group. Any other input, or any
 * exception, returns an empty string.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ComplianceReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostcascadeExaminationType(object Obj)
        {
            // Parsing happens before the try, so malformed JSON throws out of the handler instead
            // of returning an empty string.
            dynamic DynamicObj = JObject.Parse(Obj.ToString());

            try
            {
                // Examination type is checked first, so when both values are positive the
                // department group is ignored.
                if (DynamicObj.ExaminationType > 0)
                {
                    SetupMaster prmMaster = new SetupMaster();
                    prmMaster.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    prmMaster.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    prmMaster.MainTypeId = Convert.ToInt32(DynamicObj.ExaminationType.ToString());

                    CommonMasterDDL CommonData = new CommonMasterDDL(strConnectionString);
                    var DDLData = await CommonData.GetSetupMasterList(prmMaster);
                    return new JsonResult(DDLData);
                }
                if (DynamicObj.DepartmentGroup > 0 && DynamicObj.ExaminationType <= 0)
                {
                    string ddlQuery = Utility.ExaminationType;
                    // Binds false to @rIsObsolete and the group id to the SQL held in
                    // Utility.ExaminationType.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(ddlQuery, CommandType.Text,
                          clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                          clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, DynamicObj.DepartmentGroup.ToString()));
                    return new JsonResult(result);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // The client gets the same empty result as for unusable input.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
