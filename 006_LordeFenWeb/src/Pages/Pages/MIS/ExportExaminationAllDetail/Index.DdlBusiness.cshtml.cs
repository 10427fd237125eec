/*
 * Loads business units for a chosen sector: it parses a JSON argument, reads the sector id, and
 * queries them through a stored procedure filtered by the user's organisation. The first result
 * table comes back as a JSON array string under key 1. Errors are logged and answered with an
 * empty string.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Quartz;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnGetddlBusinessAsync(object Obj)
        {
            try
            {
                dynamic data = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

                // A missing or non-numeric ddlBusiness throws here and lands in the catch.
                var CompanyId = Convert.ToInt32(data.ddlBusiness.ToString());

                DataSet ds = new DataSet();
                // Zero or negative ids skip the query, so the empty DataSet sends the else branch
                // to return "[]".
                if (CompanyId > 0)
                {
                    string proc = @"mr.GetBusinessUnitListBySectorId";

                    ds = await clConnObj.getDataSetAsync(proc, CommandType.StoredProcedure
                            , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString())
                            , clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, CompanyId.ToString())
                            );
                }

                Dictionary<int, string> pairs = new Dictionary<int, string>();
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
                {
                    pairs.Add(1, clConnObj.DataTableToJSONArray(ds.Tables[0], false));
                }
                else
                {
                    pairs.Add(1, "[]");
                }

                // ToList turns the dictionary into a list of key/value pairs.
                return new JsonResult(pairs.ToList());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
