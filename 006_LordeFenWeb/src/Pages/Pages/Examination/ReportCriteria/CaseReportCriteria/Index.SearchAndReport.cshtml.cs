/*
 * Serves the case report criteria page's AJAX posts. The code autocomplete gets a stock item code
 * list from a stored procedure and caches it per org and filter values. It then keeps only rows at
 * the session's location whose title contains the typed prefix. Result and filteredResult are
 * class members shared with the rest of the partial class. The request handler and GetReportDetail
 * pass their inputs into LoadMasterRequestJSON in a fixed order.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostSearchByCode([FromBody] dynamic Obj)
        {
            try
            {
                dynamic jarr = JObject.Parse(Obj.ToString());
                // Any other contextKey, "User" included, skips the lookup and returns whatever
                // filteredResult already holds.
                if (jarr.contextKey.Value != "User")
                {
                    // The cache key holds the org and filter values, so only requests with the same
                    // values share a list until the entry expires; location is matched below.
                    Result = (await cache.GetOrAddAsync<IEnumerable<dynamic>>("Ip.StockItemMasterCode|" + SessionHelper.SecuritySession.UserProfile.OrgId + "|" + ObsoletedId + "|" + ExcludingIds, async () =>
                    {
                        // The procedure gets an empty prefix, so the list holds every code for the
                        // org. The obsoleted and excluding parameters are passed as null when
                        // ObsoletedId is "0" or ExcludingIds is empty.
                        var SqlPara = await clConnObj.ExecuteSQLAsync<dynamic>("sCommon.pAutoCompleteMasterGetNew", CommandType.StoredProcedure,
                                              clConnObj.GetSqlParam("@rContextKey", SqlDbType.NVarChar, "Ip.StockItemMasterCode"),
                                              clConnObj.GetSqlParam("@rPrefixText", SqlDbType.NVarChar, ""),
                                              clConnObj.GetSqlParam("@rSearchCondition", SqlDbType.NVarChar, " AND OrgId = " + SessionHelper.SecuritySession.UserProfile.OrgId),
                                              ObsoletedId != "0" ? clConnObj.GetSqlParam("@rObsoletedId", SqlDbType.NVarChar, ObsoletedId.Trim()) : null,
                                              !string.IsNullOrEmpty(ExcludingIds) ? clConnObj.GetSqlParam("@rExcludingIds", SqlDbType.NVarChar, "(" + FormatIdList(ExcludingIds) + ")") : null // Conditionally add the parameter
                                      );

                        return SqlPara;
                    })).ToList();

                    int Sloc = SessionHelper.SecuritySession.UserProfile.LocationId;

                    string prefixText = ((string)jarr.prefixText).Trim();
                    if (Result != null && jarr != null)
                    {
                        // Matching is a case-insensitive substring test, so prefix "ab" matches
                        // title "XABC".
                        filteredResult = (Result.Where(e => e.LocationId == Sloc && e.Title.ToUpper().Contains(prefixText.ToUpper()))).ToList();
                    }
                }
                return new JsonResult(filteredResult);
            }
            catch (Exception ex)
            {
                // A non-numeric id in ExcludingIds makes FormatIdList throw, and that exception
                // ends here too.
                Serilog.Log.Error(ex, ex.Message);
                // On failure the caller gets a JSON empty string rather than a list.
                return new JsonResult("");
            }
        }


        public async Task<JsonResult> OnPostProcessRequest([FromBody] dynamic fromdata)
        {
            if (fromdata != null)
            {
                dynamic Query = fromdata.Qry.Value;
                dynamic QueryId = fromdata.QueryId.Value;

                // If Qry is not a string, the as cast gives null, so nothing is loaded.
                bool IsBlankOrWhiteSpace = string.IsNullOrWhiteSpace(Query as string);
                if (IsBlankOrWhiteSpace == false && Query != null)
                {
                    await LoadMasterRequestJSON(Masters.CaseReportCriteria, Query, true);
                    await LoadMasterRequestJSON(Masters.CaseReportCriteria, QueryId, true);
                }
            }
            return new JsonResult("");
        }

        private static string FormatIdList(string ids)
        {
            // Entries are parsed as long and printed back with the invariant culture, so " 12,
            // 007,," becomes "12,7". An overlong value throws OverflowException.
            return string.Join(",", ids.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(id => long.Parse(id.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture)
                    .ToString(CultureInfo.InvariantCulture)));
        }

        public async Task GetReportDetail(ReportDetail reportDetailData, dynamic CaseArchive)
        {
            // The report detail is loaded before the case archive.
            await LoadMasterRequestJSON(Masters.ReportDetail, reportDetailData);
            await LoadMasterRequestJSON(Masters.CaseArchive, CaseArchive);
        }
    }
}
