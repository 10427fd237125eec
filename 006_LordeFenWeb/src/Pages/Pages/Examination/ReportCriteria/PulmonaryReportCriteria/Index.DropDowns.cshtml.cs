/*
 * Backs a page's dependent drop-down lists: four POST handlers read a JSON body, check its
 * DepartmentGroup value and return SelectListItem rows from the database as JSON, while helper
 * methods build SelectListItem lists for setup-master, round-group and round selections and look
 * up a store location's LocationId. Every query binds the signed-in user's OrgId from
 * SecuritySession, except GetSetupMasterList and GetLocationId, which take the org id or row id
 * from their arguments. Handler failures are logged through Serilog and returned as an
 * empty-string JSON result. GetSetupMasterList keeps one list per org and flag combination in a
 * LazyCache cache and filters it in memory on each call.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using LazyCache;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.PulmonaryReportCriteria
{


    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] object Obj)
        {
            dynamic dobj = null;
            try
            {
                dobj = JObject.Parse(Obj.ToString());
                try
                {
                    string setupMaster;
                    if (dobj.DepartmentGroup > 0)
                    {
                        setupMaster = nSqlIndex.s;
                        // The location comes from the body's stroloc field, converted by
                        // getIntValue and bound as @rLocationId. @rIsObsolete is bound as false
                        // here.
                        int storeLocationId = clConnObj.getIntValue(dobj.stroloc);
                        var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(setupMaster,
                            System.Data.CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, dobj.DepartmentGroup.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, storeLocationId.ToString()));
                        return new JsonResult(data);
                    }

                    else
                    {
                        return new JsonResult("");
                    }
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    return new JsonResult("");
                }

            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Reads the same nSqlIndex.s query text and binds the same four parameters from the same
        /// body fields as OnPostChangeFunctionDropDown, with the same empty-string replies for a
        /// non-positive group or any exception.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] object Obj)
        {
            dynamic dobj = null;
            try
            {
                dobj = JObject.Parse(Obj.ToString());
                try
                {
                    string setupMaster;
                    if (dobj.DepartmentGroup > 0)
                    {
                        setupMaster = nSqlIndex.s;
                        int storeLocationId = clConnObj.getIntValue(dobj.stroloc);
                        var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(setupMaster,
                            System.Data.CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, dobj.DepartmentGroup.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, storeLocationId.ToString()));
                        return new JsonResult(data);
                    }

                    else
                    {
                        return new JsonResult("");
                    }
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    return new JsonResult("");
                }

            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Same steps, query source and parameters as OnPostChangeFunctionDropDown, so a given body
        /// yields the same JSON from either handler.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] object Obj)
        {
            dynamic dobj = null;
            try
            {
                dobj = JObject.Parse(Obj.ToString());
                try
                {
                    string setupMaster;
                    if (dobj.DepartmentGroup > 0)
                    {
                        setupMaster = nSqlIndex.s;
                        int storeLocationId = clConnObj.getIntValue(dobj.stroloc);
                        var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(setupMaster,
                            System.Data.CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, dobj.DepartmentGroup.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, storeLocationId.ToString()));
                        return new JsonResult(data);
                    }

                    else
                    {
                        return new JsonResult("");
                    }
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    return new JsonResult("");
                }

            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Unlike the three handlers above, this one uses inline SQL with unprefixed parameter
        /// names. It reads the location from the body's strLocId field rather than stroloc, and
        /// binds it as text without getIntValue.
        /// </summary>
        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody] object Obj)
        {
            dynamic dobj = null;
            try
            {
                dobj = JObject.Parse(Obj.ToString());
                try
                {
                    string setupMaster;
                    if (dobj.DepartmentGroup > 0)
                    {
                        // Returns rows of the requested setup group for the user's org whose
                        // MainTypeId is the id of a setup-master row with StoreLocationId 0 or the
                        // given location. Because @isObsolete is bound as false and is not NULL,
                        // only rows with isObsolete = 0 pass. For example, with strLocId 7, a row
                        // qualifies when its main type belongs to location 0 or 7.
                        setupMaster = "SELECT Id AS Value, Title AS Text FROM sExamination.vExtSetupMaster  WITH (NOLOCK) WHERE (@isObsolete IS NULL OR isObsolete=@isObsolete) AND [OrgId]=@orgId AND SetupGroupId=@setupGroupId AND [MainTypeId] IN(SELECT id FROM sExamination.vExtSetupMaster WITH (NOLOCK) WHERE (StoreLocationId = 0) or( StoreLocationId=@storeLocationId ))";
                        var data = clConnObj.ExecuteSQLAsync<SelectListItem>(setupMaster,
                                System.Data.CommandType.Text,
                                clConnObj.GetSqlParam("@isObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                                clConnObj.GetSqlParam("@orgId", System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@setupGroupId", System.Data.SqlDbType.Int, dobj.DepartmentGroup.ToString()),
                                clConnObj.GetSqlParam("@storeLocationId", System.Data.SqlDbType.Int, dobj.strLocId.ToString())).GetAwaiter().GetResult();
                        return new JsonResult(data);
                    }

                    else
                    {
                        return new JsonResult("");
                    }
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    return new JsonResult("");
                }

            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Returns an empty list if anything fails, because Result is only replaced after the
        /// cached list has been fetched and filtered.
        /// </summary>
        public async Task<List<SelectListItem>> GetSetupMasterList(SetupMaster setupObj)
        {
            List<SelectListItem> Result = new List<SelectListItem>();

            List<MasterEntity> f = new List<MasterEntity>();
            try
            {
                // The SQL is built by appending nSqlIndex.s after WHERE, so that text must be a
                // complete condition over the view's columns.
                IAppCache cache = new CachingService();
                var whereCondition = nSqlIndex.s;
                var query1 = "select Id ,Title,MainTypeId,StoreLocationId  from sExamination.vExtSetupMaster WITH (NOLOCK) where " + whereCondition;

                // The key holds the query's org id, and its IsObsolete and IsClosed flags when either
                // is set (the key that CommonMasterDDL fills and the setup screens remove), so one
                // fetched list serves every later call with those values regardless of MainTypeId
                // or StoreLocationId. The factory runs only when the key is missing.
                var f55 = await cache.GetOrAddAsync(setupObj.OrgId + (setupObj.IsObsolete || setupObj.IsClosed ? "_" + setupObj.IsObsolete + "_" + setupObj.IsClosed : "") + "_CashedSetupMasterList", async () =>
                {
                    // The factory binds 0 for @rStoreLocationId and @rMainTypeId, so the cached
                    // list does not take this call's MainTypeId or StoreLocationId. Those filters
                    // are applied after the cache read. A cached entry is stored under the key
                    // above, e.g. "12_CashedSetupMasterList" for OrgId 12 with both flags false,
                    // or "12_True_False_CashedSetupMasterList" when only IsObsolete is true.
                    IEnumerable<MasterEntity> f2 = await clOnnObj.ExecuteSQLAsync<MasterEntity>(query1,
                                          CommandType.Text,
                                          clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupObj.IsObsolete.ToString()),
                                          clOnnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, setupObj.IsClosed.ToString()),
                                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObj.OrgId.ToString()),
                                          clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0.ToString()),
                                          clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, 0.ToString()));
                    return f2.ToList();
                });

                f = f55;
                // Keeps rows of the requested main type whose location matches or is 0. For
                // example, with MainTypeId 3 and StoreLocationId 7, a row (3, 7) or (3, 0) stays,
                // while (3, 5) and (4, 7) are dropped.
                f = f.Where(o => o.MainTypeId == setupObj.MainTypeId && (o.StoreLocationId == setupObj.StoreLocationId || o.StoreLocationId == 0)).ToList();
                // Title becomes the option text and Id the option value.
                Result = f.Select(m => new SelectListItem()
                {
                    Text = m.Title,
                    Value = m.Id.ToString(),
                }).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }
        /// <summary>
        /// Binds MainTypeId and the session's OrgId to the nSqlIndex.s query and returns its rows
        /// as a list. There is no catch, so query exceptions reach the caller.
        /// </summary>
        public async Task<List<SelectListItem>> BindRoundGroup(int MainTypeId)
        {

            string query = "";
            query = nSqlIndex.s;
            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> results;
            IEnumerable<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> departmentGroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(query.ToString(),
                        System.Data.CommandType.Text,
                        clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                
            results = departmentGroup.ToList<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
            return results.ToList<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
        }

        public async Task<List<SelectListItem>> BindRound(string etype, String storeLocationId, String setupGroupTypeId)
        {
            List<SelectListItem> Round = new List<SelectListItem>();
            if (Convert.ToInt32(setupGroupTypeId) > 0)
            {
                string setupMaster = nSqlIndex.s;
                // The result columns are aliased to Value and Text so that each row maps onto a
                // SelectListItem.
                string query = "SELECT Id AS Value, Title AS Text FROM sExamination.vExtSetupMaster  WITH (NOLOCK) WHERE " + setupMaster;

                // @isObsolete is bound as false. The store location string is passed through as
                // given.
                var protocal = await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                                    CommandType.Text,
                                    clConnObj.GetSqlParam("@isObsolete", SqlDbType.Bit, false.ToString()),
                                    clConnObj.GetSqlParam("@orgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                                    clConnObj.GetSqlParam("@setupGroupId", SqlDbType.Int, setupGroupTypeId.ToString()),
                                    clConnObj.GetSqlParam("@storeLocationId", SqlDbType.Int, storeLocationId.ToString())
                                   );
                Round = protocal.ToList();
            }
            return Round;
        }
        /// <summary>
        /// Runs the lookup inside Task.Run and returns that task. The id is bound as an 8-byte
        /// BigInt from its string form.
        /// </summary>
        public Task<int> GetLocationId(String subLocationId)
        {

            string query = "SELECT LocationId FROM sIp.tStoreLocationMaster WHERE Id = @rId";
            return Task.Run(async () =>
            {

                var Ds = await clConnObj.getDataSetAsync(query,
                                     CommandType.Text,
                                     clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, 8, subLocationId.ToString()));
                int FId = 0;
                // FId stays 0 unless CheckDsIsNull returns true, in which case LocationId is read
                // from the first row of the first table. Callers therefore receive 0 when the
                // check fails.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(Ds))
                {
                    FId = Convert.ToInt32(Ds.Tables[0].Rows[0]["LocationId"]);
                }
                return FId;
            });

        }
    }
}
