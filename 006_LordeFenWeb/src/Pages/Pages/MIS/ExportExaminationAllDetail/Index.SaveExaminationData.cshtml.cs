/*
 * Handles a POST whose JSON body carries an examination type and a store location. It picks a
 * query by that type, runs it for the signed-in user's organisation, and returns the first result
 * table as JSON. The reply is a list holding one pair, key 1 with the serialised table. Any
 * exception is logged and an empty string is returned instead.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Cors;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Claims;

namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostSaveExaminationDataAsync([FromBody] object str)
        {
            // The data set starts with no tables, so if no branch below runs (type zero or
            // negative), Tables[0] throws and the catch block returns an empty string.
            DataSet dsInsRes = new DataSet();
            try
            {
                dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
                // A value that is not an integer string makes Convert.ToInt32 throw, which also
                // ends in the catch block.
                var ddlExaminationtype = Convert.ToInt32(Convert.ToString(obj.ddlExaminationtype));
                var ddlStoreLocation = Convert.ToInt32(Convert.ToString(obj.ddlStoreLocation));

                // Types 1, 6 and 7 pass the requested store location straight through as a filter.
                if (ddlExaminationtype > 0 && (ddlExaminationtype == 1 || ddlExaminationtype == 6 || ddlExaminationtype == 7))
                {
                    // The organisation id comes from the session profile, not from the request
                    // body.
                    dsInsRes = await clConnObj.getDataSetAsync(mr.auqj.s, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, System.Convert.ToString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId)), clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, System.Convert.ToString(false)), clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, Convert.ToString(ddlExaminationtype)), clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, Convert.ToString(ddlStoreLocation)));
                }
                else if (ddlExaminationtype > 0 && (ddlExaminationtype != 1 || ddlExaminationtype != 6 || ddlExaminationtype != 7))
                {
                    dsInsRes = await clConnObj.getDataSetAsync(mr.auqj.s, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, System.Convert.ToString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId)), clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, System.Convert.ToString(false)), clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, Convert.ToString(ddlExaminationtype)), clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, (ddlExaminationtype == 2 || ddlExaminationtype == 3 || ddlExaminationtype == 4 || ddlExaminationtype == 5) ? 0 : ddlStoreLocation.ToString()));
                }

                // For type 1 a different query runs after the first, without a store filter, and
                // its result replaces the earlier one, so only this second result is returned.
                if (ddlExaminationtype > 0 && ddlExaminationtype == 1)
                {
                    dsInsRes = await clConnObj.getDataSetAsync(mr.aqqa.s, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, System.Convert.ToString(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId)), clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, System.Convert.ToString(false)), clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, Convert.ToString(ddlExaminationtype)));
                }

                Dictionary<int, string> dictionary = new Dictionary<int, string>();
                // Only the first table of the result is serialised; any further tables are
                // dropped.
                dictionary.Add(1, clConnObj.DataTableToJSONArray(dsInsRes.Tables[0], false));
                // ToList turns the dictionary into a list of key-value pairs, so the JSON is an
                // array with one object holding key 1 and the table string.
                return new JsonResult(dictionary.ToList());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
