/*
 * Reads an employee id from a JSON POST body, loads that employee's details for the signed-in
 * user's organisation, and returns the first result table as JSON.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.DocumentSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetallDocumentsAsync([FromBody] object Obj)
        {
            try
            {
                // A missing empid or a non-numeric value throws here and ends in the catch.
                dynamic param = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                DataSet lstPatients = await ExaminationService.GetAllEmployeeDetailById(Convert.ToInt32(param.empid.Value), SecuritySession.UserProfile.OrgId);
                return new JsonResult(clConnObj.DataTableToJSONArray(lstPatients.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The client gets an empty string with a success status, not an error.
                return new JsonResult("");
            }
        }
    }
}
