/*
 * Returns a test's parameters as dropdown items in a JSON response, each with the parameter name
 * as text and its id as value. They are loaded by a stored procedure filtered by the signed-in
 * user's organisation.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.TestDetailsReport
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetSetExamList(object Obj)
        {
            List<SelectListItem> olst = new List<SelectListItem>();
            try
            {
                // Obj is parsed as a JSON object, and TestId is read from it dynamically, so bad
                // JSON or a missing field ends up in the catch below.
                dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetTestParameterByTestId]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, obj.TestId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId));
                // Rows are read only when this check passes; otherwise the list stays empty.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    foreach (DataRow dtrw in ds.Tables[0].Rows)
                    {
                        SelectListItem lst = new SelectListItem();
                        lst.Text = dtrw.Field<string>("ParameterName");
                        lst.Value = Convert.ToString(dtrw.Field<int>("ParamterId"));
                        olst.Add(lst);
                    }
                }
            }
            catch (Exception ex)
            {
                 // The error is logged, and the list is still returned, either empty or partly
                 // filled.
                 Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(olst);
        }
    }
}
