/*
 * Reads a posted JSON filter of store location, examination type and round group, and runs one of
 * two SQL text commands through clConnObj for the user's organisation. It returns the first result
 * table as a JSON array. The reply is a list holding one key-value pair with key 1. Any exception
 * is logged with Serilog, and the reply becomes an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using System.Net.Http.Headers;

using static System.Convert;
using static LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail;
public partial class IndexModel : MasterPageModel
{
    public async Task<IActionResult> OnPostDetailListAsync([FromBody] object Obj)
    {
        try
        {
            DataSet dsData = new DataSet();

            // Fields are read dynamically, so a missing field or a non-numeric value throws and
            // ends in the catch.
            dynamic jsonData = JObject.Parse(Obj.ToString());

            var ddlStoreLocation = Convert.ToInt32(jsonData.ddlStoreLocation.ToString());
            var ddlExaminationtypeId = Convert.ToInt32(jsonData.ddlExaminationtypeId.ToString());
            var ddlRoundGroup = Convert.ToInt32(jsonData.ddlRoundGroup.ToString());

            // Types 1, 6 and 7 use this command only when a store location is chosen, and they
            // also pass the round group as @rSetupGroupId.
            if (ddlStoreLocation > 0 && ddlExaminationtypeId > 0 && (ddlExaminationtypeId == 1 || ddlExaminationtypeId == 6 || ddlExaminationtypeId == 7))
            {
                var sp_Name = mr.auql.s;
                dsData = await clConnObj.getDataSetAsync(sp_Name, System.Data.CommandType.Text,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()),
                                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ddlExaminationtypeId.ToString()),
                                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ddlRoundGroup.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ddlStoreLocation.ToString()));
            }
            else if (ddlExaminationtypeId > 0 && (ddlExaminationtypeId != 1 || ddlExaminationtypeId != 6 || ddlExaminationtypeId != 7))
            {
                // This branch is reached for any positive type id not handled above, including 1,
                // 6 or 7 with no store location, in which case 0 is sent as the store location.
                int storeLocationId = 0;
                if (ddlStoreLocation > 0)
                {
                    storeLocationId = Convert.ToInt32(ddlStoreLocation);
                }

                var sp_Name = mr.auqk.s;
                dsData = await clConnObj.getDataSetAsync(sp_Name, System.Data.CommandType.Text,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()),
                                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ddlExaminationtypeId.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId.ToString()));
            }



            // With a type id of 0 or less neither branch runs, so the DataSet has no tables and
            // Tables[0] throws, which makes the catch reply with an empty string.
            Dictionary<int, string> resutlsetData = new Dictionary<int, string> {
                                { 1, clConnObj.DataTableToJSONArray(dsData.Tables[0], false)!}
                        };
            return new JsonResult(resutlsetData.ToList());
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }

}
