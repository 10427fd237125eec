/*
 * Runs the employee health index stored procedure with the examination main type, vertical and
 * setup group read from the posted JSON, and returns the first result table as JSON, or an empty
 * string on any failure.
 */
#region Using Directives

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.IO.Compression;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;

#endregion

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        #region Method

        public async Task<JsonResult> OnPostReadDataAsync(object _str)
        {
            try
            {
                // Dynamic access means a missing property only fails when its Value is read, which
                // throws into the catch below.
                dynamic stkn = JObject.Parse(_str.ToString());
                // VerticalId is sent as the BigInt organisation parameter.
                DataSet ds = await clConnObj.getDataSetAsync(
                    "[sExamination].[pEmployeeHealthIndexGet]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, stkn.ExaminationMainTypeId.Value),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, stkn.VerticalId.Value),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, stkn.SetupGroupId.Value)
                );
                // Only the first result set is returned; if there is none, indexing throws and the
                // caller gets the empty string.
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        #endregion
    }
}
