/*
 * Returns a main-type dropdown list as JSON, chosen by the examination type or department group in
 * the request object. A positive examination type loads setup master entries scoped to the
 * signed-in user's organisation and store location. Otherwise a positive department group queries
 * distinct main types directly. Any other input, and any exception in these branches, gives an
 * empty-string JSON result.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Web.PageController;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetMainTypeList(object Obj)
        {
            // Parsing happens before the try, so malformed JSON is not caught here.
            dynamic d = JObject.Parse(Obj.ToString());
            try {
                // Examination type wins: ExaminationType 3 with DepartmentGroup 5 takes this
                // branch.
                if (d.ExaminationType > 0)
                {
                    SetupMaster s = new SetupMaster();
                    s.OrgId = SecuritySession.UserProfile.OrgId;
                    s.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    // Going through a string accepts both 3 and "3" from the JSON.
                    s.MainTypeId =Convert.ToInt32(Convert.ToString(d.ExaminationType));
                    CommonMasterDDL AD = new CommonMasterDDL(strConnectionString);
                    var commonddl = await AD.GetSetupMasterList(s);
                    return new JsonResult(commonddl);
                }
            else if(d.DepartmentGroup > 0 && d.ExaminationType <= 0)
                {
                    // Values are passed as parameters; distinct collapses repeated id and name
                    // pairs.
                    string qry = @"select distinct MainTypeId as id, MainTypeName as name from tblanspersonalinfo  where  IsObsolete = @rIsObsolete AND DepartmentGroupId = @rDepartmentGroupId";
                    var commonddl = await clConnObj.ExecuteSQLAsync<SelectListItem>(qry,
                            CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, d.DepartmentGroup.ToString()));
                    return new JsonResult(commonddl);
                }                
                else
                {
                    // Reached when neither value is positive, for example both 0.
                    return new JsonResult("");
                }
            }
            catch(Exception ex) { Log.Error(ex, ex.Message); return new JsonResult(""); }
        }
    }
}
