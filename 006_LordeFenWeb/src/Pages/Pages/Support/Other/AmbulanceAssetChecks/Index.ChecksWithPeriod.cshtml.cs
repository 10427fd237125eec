/*
 * Two Razor Pages POST handlers fetch ambulance asset check data for one ambulance and one
 * year-month period, one for medicine checks and one for routine checks. Each parses the JSON
 * request body, passes AmbulanceId, Year and Month as bigint parameters to a stored procedure
 * through clConnObj, and returns the result as JSON. On any failure, each logs the error and
 * returns an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostAmbulanceAssetChecksMedicinesWithPeriod([FromBody] object str)
        {
            try
            {
                // The body must carry AmbulanceId, Year and Month; if one is missing, reading
                // .Value throws, and the catch block handles it.
                dynamic strJsonObj = JObject.Parse(str.ToString());
                var dt = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAmbulanceAssetMedicineChecksGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.BigInt, strJsonObj.AmbulanceId.Value),
                    clConnObj.GetSqlParam("@rYear", SqlDbType.BigInt, strJsonObj.Year.Value),
                    clConnObj.GetSqlParam("@rMonth", SqlDbType.BigInt, strJsonObj.Month.Value)
                );
                return new JsonResult(dt);
            }
            catch (Exception er)
            {
                // The client gets HTTP success with an empty JSON string instead of an error
                // status, so callers must treat "" as failure.
                Log.Error(er, er.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostAmbulanceAssetChecksRoutineCheckWithPeriod([FromBody] object str)
        {
            try
            {
                // The body shape matches the medicines handler; only the stored procedure differs.
                dynamic strJsonObj = JObject.Parse(str.ToString());
                var dt = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAmbulanceAssetRoutieCheckGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.BigInt, strJsonObj.AmbulanceId.Value),
                    clConnObj.GetSqlParam("@rYear", SqlDbType.BigInt, strJsonObj.Year.Value),
                    clConnObj.GetSqlParam("@rMonth", SqlDbType.BigInt, strJsonObj.Month.Value)
                );
                return new JsonResult(dt);
            }
            catch (Exception er)
            {
                Log.Error(er, er.Message);
                return new JsonResult("");
            }
        }
    }
}
