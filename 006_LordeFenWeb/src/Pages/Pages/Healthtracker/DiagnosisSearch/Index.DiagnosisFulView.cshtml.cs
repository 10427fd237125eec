/*
 * Handles a page POST that returns the full diagnosis view of one examination and participant as
 * JSON. The posted body is parsed as JSON, and its fields, together with the signed-in user's
 * organisation id, feed a stored procedure through the shared clConnObj helper. The first result
 * table is then turned into a JSON string; an error while querying is logged and answered with an
 * empty string.
 */
using System;
using System.Threading.Tasks;
using System.Runtime;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using Newtonsoft.Json.Linq;

using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Authorization;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {

        public async Task<IActionResult> OnPostDiagnosisFulViewAsync(object _object)
        {

            // The posted object is turned back into text and parsed, and dynamic access lets the
            // query below read ExaminationId, EmployeeId, ParticipantSourceTypeId, Gender and Age
            // by name.
            dynamic data = JObject.Parse(_object.ToString());

            try
            {
                // Each value is passed as a string with its SQL type. The source type is fixed at
                // 1002 and the area at 0, and the organisation comes from the session, not the
                // request.
                DataSet objData = await clConnObj.getDataSetAsync("[sExamination].[pDaignosisFullViewGet]", CommandType.StoredProcedure, 
                    clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, data.ExaminationId.ToString()), 
                    clConnObj.GetSqlParam("@rParticipantSourceId", System.Data.SqlDbType.BigInt, data.EmployeeId.ToString()), 
                    clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, 1002.ToString()), 
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.Int, data.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rAreaId", System.Data.SqlDbType.Int, 0.ToString()),
                    clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, data.Gender.ToString()),
                    clConnObj.GetSqlParam("@rAge", System.Data.SqlDbType.Int, data.Age.ToString())
                    
                    );

                // Only the first table of the returned set is used, so any further tables are
                // ignored.
                var myJsonString = clConnObj.DataTableToJSON(objData.Tables[0]);

                return new JsonResult(myJsonString);
            }
            catch (Exception ex)
            {
                //Log Exception
                Serilog.Log.Error(ex, ex.Message);
                // On failure the caller gets an empty JSON string instead of an error status, so
                // it must treat "" as no data.
                return new JsonResult("");
            }


        }


    }
}
