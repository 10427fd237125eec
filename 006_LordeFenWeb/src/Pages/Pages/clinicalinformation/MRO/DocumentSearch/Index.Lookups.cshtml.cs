/*
 * Serves the lookup data for the document search page: AJAX POST handlers that take a JSON body
 * and return JSON, and helper methods that fill dropdown lists. Each handler parses the body with
 * a dynamic JObject, reads its keys, calls ExaminationService with values taken from the body and
 * the session user profile, and returns the first table of the result. The dropdown helpers run
 * localised SQL through clConnObj with the session organisation id and return SelectListItem
 * lists. Handlers and the department and round-group helpers catch all exceptions, while BindRound
 * and BindRoundGroup let them reach the caller.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using System.Data;
using Newtonsoft.Json.Linq;




namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.DocumentSearch
{
    public partial class IndexModel : MasterPageModel
    {



        // For Edit Mode Binding Details
        public async Task<IActionResult> OnPostCheckExaminationDone([FromBody] object Obj)
        {
            try
            {
                // If a key is missing, the dynamic member is null and reading .Value throws, so
                // the catch below returns an empty string instead of an array.
                dynamic arrcls = JObject.Parse(Obj.ToString());

                int empid = Convert.ToInt32(arrcls.empid.Value);
                int roundid = Convert.ToInt32(arrcls.roundid.Value);

                // Only the employee and round come from the client; the other two arguments are
                // fixed here.
                var dsEmployee = await ExaminationService.CheckExaminationDone(empid, roundid, 1, 95);
                return new JsonResult(clConnObj.DataTableToJSONArray(dsEmployee.Tables[0], false));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // On any failure the client gets an empty JSON string, not an empty array, so
                // callers must tell the two shapes apart.
                return new JsonResult("");
            }
        }
        // For Edit Mode Binding Details


        //used in select employee search
        public async Task<IActionResult> OnPostGetEmployeeId([FromBody] object Obj)
        {
            try
            {
                dynamic arrcls = JObject.Parse(Obj.ToString());

                string empcode = arrcls.empcode.Value;


                // The lookup is scoped to the session user's organisation, so a code from another
                // organisation gives no row.
                var dsEmployeeId = await ExaminationService.GetEmployeeId(empcode, SecuritySession.UserProfile.OrgId, 0);
                // Stays 0 when no row matches, so the client receives "0" for an unknown code
                // rather than an error.
                long result = 0;

                if (dsEmployeeId.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is used; the Id column is parsed as text into a long.
                    result = Int64.Parse(dsEmployeeId.Tables[0].Rows[0]["Id"].ToString());
                }

                return new JsonResult(result.ToString());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostBindEmployees([FromBody] object Obj)
        {
            try
            {
                dynamic arrcls = JObject.Parse(Obj.ToString());
                string _nric = arrcls.code.Value;
                // The page index arrives as a string and is converted below; a non-numeric value
                // throws and ends in the empty-string reply.
                string _pageindex = arrcls.pageindex.Value;
                string _name = arrcls.name.Value;

                // Every "?" in the code is turned into a backslash before the search, for example
                // "AB?12" becomes "AB\12"; the name is passed unchanged.
                var dsEmployee = await ExaminationService.BindEmployees(SecuritySession.UserProfile.OrgId, Convert.ToInt32(_pageindex), _nric.Replace("?", "\\"), _name, SecuritySession.UserProfile.LocationId);
                return new JsonResult(clConnObj.DataTableToJSONArray(dsEmployee.Tables[0], false));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostGetAllEmployeeDetailById([FromBody] object Obj)
        {
            try
            {
                dynamic arrcls = JObject.Parse(Obj.ToString());
                int id = Convert.ToInt32(arrcls.id.Value);

                // The id comes from the client, but the organisation comes from the session.
                var dsEmployee = await ExaminationService.GetAllEmployeeDetailById(id, SecuritySession.UserProfile.OrgId);

                return new JsonResult(clConnObj.DataTableToJSONArray(dsEmployee.Tables[0], false));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        //BindDepartmentDropDownList
        public async Task<List<SelectListItem>> BindDepartmentDropDownList()
        {
            try
            {
                string StrSQL = Ocdoc_Query.GetOrganisationDWDepartments.GetLocalisedSql(_context);
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(StrSQL, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                return result.ToList();
            }
            catch
            {
                // Errors are swallowed and null is returned, so callers binding the dropdown must
                // handle null.
                return null;
            }
        }
        //BindDepartmentDropDownList

        // *** FOR DROPDOWN
        public async Task<List<SelectListItem>> BindRoundGrroupDropDownList()
        {
            try
            {
                string StrSQL = LordeFen_Query.GetRoundGroupHeader.GetLocalisedSql(_context);
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(StrSQL, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                return result.ToList();
            }
            catch
            {
                return null;
            }
        }
        public async Task<List<SelectListItem>> BindRound(string etype, string rgroup, string tempintSubLocationId)
        {
            string StrSQL = "";
            // Main types 2, 3, 4, 5 and 9 take the vaccination query below; any other value, such
            // as "1" or an empty string, takes this one.
            if (etype != "2" && etype != "3" && etype != "4" && etype != "5" && etype != "9")
            {
                StrSQL = LordeFen_Query.GetRoundHeaderForTOCByMainTypeId.GetLocalisedSql(_context);


            }
            else
            {
                StrSQL = LordeFen_Query.GetRoundHeaderForTOCByMainTypeIdVaccination.GetLocalisedSql(_context);
            }




            // The string arguments are sent as Int parameters, so they must hold whole numbers;
            // with no try block here, query errors reach the caller.
            var result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(StrSQL, CommandType.Text, clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, etype), clConnObj.GetSqlParam("@rrgroup", SqlDbType.Int, rgroup), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, tempintSubLocationId))).ToList();

            return result.ToList();
        }
        public async Task<List<SelectListItem>> BindRoundGroup(string etype)
        {
            string StrSQL = "";
            StrSQL = LordeFen_Query.GetRoundGroupByMainTypeId.GetLocalisedSql(_context);
            // Calling ToString on the string etype throws when etype is null; the location comes
            // from the session StoreLocationId rather than from an argument as in BindRound.
            var result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(StrSQL, CommandType.Text, clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, etype.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()))).ToList();

            return result.ToList();
        }

        // *** FOR DROPDOWN
    }
}
