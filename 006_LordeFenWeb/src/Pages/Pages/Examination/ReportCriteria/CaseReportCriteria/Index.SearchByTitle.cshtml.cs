/*
 * Answers a JSON autocomplete post with stock items whose title contains the typed prefix. Unless
 * the body's contextKey is "User", the organisation's item list is loaded through a stored
 * procedure and cached under a key built from the org id. That list is then narrowed in memory to
 * the user's location and a case-insensitive title match. Any exception is logged and answered
 * with an empty JSON string.
 */
using LordeFen.SessionHelper;
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Serilog;



namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
	public partial class IndexModel : MasterPageModel
	{
        public async Task<IActionResult> OnPostSearchByTitle([FromBody] Object Obj)
        {
            try
            {
                dynamic dynamicObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                // When contextKey is "User", no lookup runs and filteredResult is returned as it
                // already stands.
                if (dynamicObj.contextKey.Value != "User")
                {
                    // The factory runs only on a cache miss, so later calls for the same org reuse
                    // the stored list; the prefix is sent empty so that filtering happens below.
                    Result = (await cache.GetOrAddAsync("Ip.StockItemMasterCode." + SecuritySession.UserProfile.OrgId.ToString(),
                        async () =>
                        {
                            IEnumerable<dynamic> Result = await clConnObj.ExecuteSQLAsync<dynamic>("sCommon.pAutoCompleteMasterGetNew", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rContextKey", SqlDbType.NVarChar, "Ip.StockItemMasterCode"),
                                    clConnObj.GetSqlParam("@rPrefixText", SqlDbType.NVarChar, ""),
                                    clConnObj.GetSqlParam("@rSearchCondition", SqlDbType.NVarChar, " AND OrgId = "+SecuritySession.UserProfile.OrgId.ToString()),
                                    ObsoletedId != "0" ? clConnObj.GetSqlParam("@rObsoletedId", SqlDbType.NVarChar, ObsoletedId.Trim()) : null,
                                    !string.IsNullOrEmpty(ExcludingIds) ? clConnObj.GetSqlParam("@rExcludingIds", SqlDbType.NVarChar, "(" + ExcludingIds.Trim() + ")") : null);
                            return Result;
                        })).ToList();
                    int Sloc = SecuritySession.UserProfile.LocationId;
                    string prefixText = ((string)dynamicObj.prefixText).Trim();
                    if (Result != null && dynamicObj != null)
                    {
                        // Both sides are upper-cased, so the prefix "bolt" matches the title "Hex
                        // Bolt M8".
                        this.filteredResult = Result.Where(e => e.LocationId == Sloc && e.Title.ToUpper().Contains(prefixText.ToUpper())).ToList();
                    }
                }
                return new JsonResult(filteredResult);
            }
            catch (Exception err)
            {
                Log.Error(err, err.Message);
                return new JsonResult("");
            }
        }
    }
}
