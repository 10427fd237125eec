/*
 * Looks up an archived examination view for the posted examination and employee, and returns the
 * first result table as JSON. The JSON body is read dynamically and its values go to a stored
 * procedure, together with the caller's organisation taken from the session. Any failure during
 * the database call or serialization is logged, and an empty JSON string is returned.
 */
using System.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostAsync([FromBody] object? request)
        {
            // Dynamic access lets the properties below be read by name at run time.
            dynamic settings = JObject.Parse(request.ToString());

            try
            {
                // The source type and area are fixed, and the organisation comes from the session
                // rather than the request body.
                DataSet resdataSource = await clConnObj.getDataSetAsync("[sMRO].[pMROFullViewArchiveGet]", CommandType.StoredProcedure, 
                                                           clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, settings.ExaminationId.ToString()), 
                                                           clConnObj.GetSqlParam("@rParticipantSourceId", System.Data.SqlDbType.BigInt, settings.EmployeeId.ToString()),
                                                            clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, 1002.ToString()),
                                                            clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.Int, settings.ParticipantSourceTypeId.ToString()),
                                                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                            clConnObj.GetSqlParam("@rAreaId", System.Data.SqlDbType.Int, "0"),
                                                            clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, settings.Gender.ToString()),
                                                            clConnObj.GetSqlParam("@rAge", System.Data.SqlDbType.Int, settings.Age.ToString()));



                // Only the first result set is serialized, so any later tables are dropped.
                return new JsonResult(clConnObj.DataTableToJSON(resdataSource.Tables[0]));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Callers get an empty string, not an error status, so they must treat it as
                // failure.
                return new JsonResult("");
            }
           
        }

    }

}
