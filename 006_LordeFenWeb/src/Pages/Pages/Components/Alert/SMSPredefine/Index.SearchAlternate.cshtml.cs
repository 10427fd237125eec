/*
 * Runs the Search POST handler of the SMS predefine page: the request JSON in _object supplies six
 * filter ids, the signed-in user's store location is added from the session, and all seven go to a
 * stored procedure whose first result table is sent back as a JSON array. Any failure is caught
 * and returned as JSON carrying the exception message.
 */
#region using

#region System

using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

#endregion System

#region Autofac

#endregion Autofac

#region LordeFen.Core

#endregion LordeFen.Core

#endregion using

namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSPredefine
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostSearchAsync()
        {
            try
            {
                // Invalid JSON or a missing key, whose indexer yields null, throws here or below
                // and falls to the catch.
                dynamic Data = Newtonsoft.Json.Linq.JObject.Parse(_object.ToString()); 
                //dynamic Location Setting
                DataSet ds = await clOnnObj.getDataSetAsync("sExamination.pExaminationLocationGet", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, Data["LocationMainId"].Value.ToString())
                    , clOnnObj.GetSqlParam("@rLocationSubId", SqlDbType.Int, Data["LocationSubId"].Value.ToString())
                    , clOnnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, Data["FunctionId"].Value.ToString())
                    , clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, Data["LocationId"].Value.ToString())
                    , clOnnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, Data["DepartmentGroupId"].Value.ToString())
                    , clOnnObj.GetSqlParam("@rType", SqlDbType.Int, Data["Type"].Value.ToString())
                    , clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                );

                // Only the first table is returned; if the procedure returns none, Tables[0]
                // throws.
                return new JsonResult(clOnnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception e)
            {
                // Sent with the normal success status, so the caller must look for ErrorMsg.
                var ex = new { IsError = 0, ErrorMsg = e.Message };
                return new JsonResult(ex);
            }
        }
    }
}
