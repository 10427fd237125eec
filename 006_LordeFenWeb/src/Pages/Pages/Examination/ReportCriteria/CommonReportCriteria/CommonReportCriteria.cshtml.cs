/*
 * Serves AJAX POST handlers that return JSON lists of SelectListItem to fill cascading dropdowns
 * on a report criteria page. Each handler reads fields from the posted JSON and builds a SELECT
 * whose WHERE clause is a fragment from a mr member. It binds parameters, taking the organisation
 * id from the session profile, and returns the rows, often with an "All" entry of value 0 at the
 * top. Three handlers branch on RoundGroupWithLocationEnable and a literal value. When that check
 * fails they fall back to GetSetupMasterList, which loads all setup rows for the organisation
 * through a cache and filters them in memory.
 */
using Serilog;
using LazyCache;
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Application.MasterBE;
using Newtonsoft.Json;
using Microsoft.Azure.Storage.Blob;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Quartz;
using Microsoft.AspNetCore.Authorization;
using Newtonsoft.Json.Linq;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Data.SqlClient.Diagnostics;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Returns the round groups for an examination type, choosing between a direct query and
        /// the cached setup master list.
        /// </summary>
        public async Task<JsonResult> OnPostChangeExaminationtypeDropDown([FromBody] dynamic Obj)
        {
            var etype = Obj["examinationTypeId"];
            var storeLocationId = Obj["storeLocationId"];
            var setupGroupTypeId = Obj["setupGroupId"];
            List<SelectListItem> roundGrouplist =new List<SelectListItem>();
            // The direct query is used only when the flag is on and the posted location equals the
            // literal; every other case goes through the setup master filter by type and location.
            if (RoundGroupWithLocationEnable && storeLocationId == "20688")
            {
                 // Convert.ToInt16 throws OverflowException for a type id above 32767, and the
                 // handler has no catch, so such a request fails instead of returning a list.
                 roundGrouplist = await BindRoundGroup(Convert.ToInt16(etype));
            }
            else
            {
                // Only OrgId, StoreLocationId and MainTypeId are set here; any other property
                // keeps whatever value the SetupMaster constructor gives it.
                LordeFen.Core.Application.MasterBE.SetupMaster setupObj = new LordeFen.Core.Application.MasterBE.SetupMaster();
                setupObj.OrgId = SecuritySession.UserProfile.OrgId;
                setupObj.StoreLocationId = Convert.ToInt32(storeLocationId);
                setupObj.MainTypeId = Convert.ToInt32(etype); 
                roundGrouplist = await GetSetupMasterList(setupObj);
            }
            return new JsonResult(roundGrouplist);
        }
        public async Task<List<SelectListItem>> BindRoundGroup(int MainTypeId)
        {
            // The query text comes entirely from mr.aqqb.s and is filtered only by main type and
            // organisation, not by location.
            string sqlCmdRoundGroup = mr.aqqb.s;
            IEnumerable<SelectListItem> roundGrouplist1 = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlCmdRoundGroup, CommandType.Text, new[] {
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                });
            // The result is materialised into a list so the caller gets a concrete List rather
            // than a lazy sequence.
            var roundGrouplist = roundGrouplist1.ToList();
            return roundGrouplist.ToList();
        }
        /// <summary>
        /// Takes the body as a plain object and reparses its text with JObject.Parse, so the
        /// dynamic member accesses below read JSON properties.
        /// </summary>
        public async Task<JsonResult> OnPostChangeRoundGroupDropDown([FromBody] object requestData)
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            // Any failure while parsing, converting or querying is logged, and the empty list
            // created above is returned, so the client never receives an error response from this
            // handler.
            try
            {
                dynamic data = JObject.Parse(requestData.ToString());
                string etype =  data.examinationTypeId;
                string storeLocationId = data.storeLocationId;
                string setupGroupTypeId = data.setupGroupId;
                // Unlike the examination type handler, this branch tests the posted ReportId
                // against the literal rather than the store location.
                if (RoundGroupWithLocationEnable && data.ReportId == "20688")
                {
                    // The ids are passed on as strings; BindRound does its own conversion of the
                    // setup group id.
                    Result = await BindRound((etype), (storeLocationId), (setupGroupTypeId));
                }
                else
                {
                    LordeFen.Core.Application.MasterBE.SetupMaster setupObj = new LordeFen.Core.Application.MasterBE.SetupMaster();
                    setupObj.OrgId = SecuritySession.UserProfile.OrgId;
                    setupObj.StoreLocationId = Convert.ToInt32(storeLocationId);
                    setupObj.MainTypeId = Convert.ToInt32(data.examinationTypeId.ToString());
                    Result = await GetSetupMasterList(setupObj);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Returns setup master entries for the object's main type and store location, drawn from
        /// one cached list per organisation.
        /// </summary>
        public async Task<List<SelectListItem>> GetSetupMasterList(LordeFen.Core.Application.MasterBE.SetupMaster setupObj)
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            List<MasterEntity> masterSetupList = new List<MasterEntity>();
            try
            {
                // The cache key below depends only on the organisation id. The query therefore
                // runs with location and main type set to 0, and all narrowing happens afterwards
                // in memory.
                IAppCache cache = new CachingService();
                string sqlCmdUserType = mr.atqq.s;
                // Selects the columns MasterEntity needs; MainTypeId and StoreLocationId are kept
                // so the filter below can use them.
                var sqlQuery = "select Id ,Title,MainTypeId,StoreLocationId  from sExamination.vExtSetupMaster WITH (NOLOCK) where " + $"{sqlCmdUserType}";
                // Only a cache miss runs the delegate. The IsObsolete and IsClosed values passed
                // then decide which rows later calls for the same organisation receive.
                List<MasterEntity> setupMasterList = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_CashedSetupMasterList", async () =>
                {
                    IEnumerable<MasterEntity> masterSetupList1 = await clOnnObj.ExecuteSQLAsync<MasterEntity>(sqlQuery, CommandType.Text, new[] {
                    clOnnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, setupObj.IsObsolete.ToString()),
                     clOnnObj.GetSqlParam("@rIsClosed", System.Data.SqlDbType.Bit, setupObj.IsClosed.ToString()),
                   clOnnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, setupObj.OrgId.ToString()),
                    clOnnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, 0.ToString()),
                    clOnnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, 0.ToString())
                    });
                    return masterSetupList1.ToList();
                });
                masterSetupList = setupMasterList;
                // Keeps rows of the requested type whose location matches or is 0. Example:
                // MainTypeId 5 and StoreLocationId 3 keep rows (5, 3) and (5, 0) but drop rows (5,
                // 7) and (6, 3).
                masterSetupList = masterSetupList.Where(o => o.MainTypeId == setupObj.MainTypeId && (o.StoreLocationId == setupObj.StoreLocationId || o.StoreLocationId == 0)).ToList();
                // Each entry is mapped to a dropdown item, with Title as the displayed text and Id
                // as the value.
                Result = masterSetupList.Select(m => new SelectListItem { Text = m.Title, Value = m.Id.ToString() }).ToList();
            }
            catch (Exception ex)
            {
                // On error the method logs it and returns the list built so far, which is empty
                // unless the failure happened after Result was assigned.
                Log.Error(ex, ex.Message);
            }

            return Result;
        }
        /// <summary>
        /// Returns rounds for a setup group and location, or an empty list when the group id is not
        /// positive.
        /// </summary>
        public async Task<List<SelectListItem>> BindRound(string etype, string storeLocationId, string setupGroupTypeId)
        {
            List<SelectListItem> roundlist = new List<SelectListItem>();
            string roundSetupGroupId = setupGroupTypeId;
            // Convert.ToInt32 turns a null id into 0, which yields the empty list; a non-numeric
            // id throws FormatException, which propagates to the caller.
            if (Convert.ToInt32(roundSetupGroupId) > 0)
            {

                string sqlCmdRoundGroup = mr.atqp.s;
                // Id and Title are aliased as Value and Text so the rows map straight onto
                // SelectListItem.
                var sqlQuery = "SELECT Id AS Value, Title AS Text FROM sExamination.vExtSetupMaster  WITH (NOLOCK) WHERE " + $"{sqlCmdRoundGroup}";

                var sqlParams = new[]
                    {
                        clConnObj.GetSqlParam("@isObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@orgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@setupGroupId", SqlDbType.Int, roundSetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@storeLocationId", SqlDbType.Int, storeLocationId.ToString())
                    };

                roundlist = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text, sqlParams)).ToList();

            }
            return roundlist;
        }

        /// <summary>
        /// Lists sector entries from the setup master view using fixed filter values, so the result
        /// depends only on the session organisation.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] dynamic Obj)
        {

            var departmentid = Obj["departmentId"];

            string sqlCmdDepartment = mr.atql.s;
             var sqlQueryforDepartment = "select id,title from sExamination.vExtSetupMaster where " + $"{sqlCmdDepartment}";



            // The closed, obsolete, main type and location parameters are all fixed at 0.
            var sqlParams = new[]
                {
        clConnObj.GetSqlParam("@IsClosed", SqlDbType.SmallInt, "0"),
          clConnObj.GetSqlParam("@IsObsolete", SqlDbType.SmallInt, "0"),
        clConnObj.GetSqlParam("@orgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
        clConnObj.GetSqlParam("@mainTypeId", SqlDbType.Int, "0"),
        clConnObj.GetSqlParam("@storeLocationId", SqlDbType.Int, "0")
    };

            var departmentlist = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQueryforDepartment, CommandType.Text, sqlParams)).ToList();

         
            // "All" with value 0 is inserted at index 0 even when the query returns no rows.
            departmentlist.Insert(0, new SelectListItem { Text = "All", Value = "0" });

           
            return new JsonResult(departmentlist);
        }

        /// <summary>
        /// Runs the same query with the same parameters as the sector handler, so both dropdowns
        /// receive identical lists.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] dynamic Obj)
        {

            var departmentid = Obj["departmentId"];

            string sqlCmdDepartment = mr.atql.s;
            var sqlQueryforDepartment = "select id,title from sExamination.vExtSetupMaster where " + $"{sqlCmdDepartment}";



            var sqlParams = new[]
                {
        clConnObj.GetSqlParam("@IsClosed", SqlDbType.SmallInt, "0"),
          clConnObj.GetSqlParam("@IsObsolete", SqlDbType.SmallInt, "0"),
        clConnObj.GetSqlParam("@orgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
        clConnObj.GetSqlParam("@mainTypeId", SqlDbType.Int, "0"),
        clConnObj.GetSqlParam("@storeLocationId", SqlDbType.Int, "0")
    };

            var departmentlist = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQueryforDepartment, CommandType.Text, sqlParams)).ToList();


            departmentlist.Insert(0, new SelectListItem { Text = "All", Value = "0" });


            return new JsonResult(departmentlist);
        }

        /// <summary>
        /// Lists company groups for the session organisation from the company group view.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] dynamic Obj)
        {

            var CompnayGroupid = Obj["CompnayGroupId"];

            string sqlCmdCompnayGroup = mr.ahrk.s;
            var sqlQueryforCompnayGroup = "select Id,Title from OccuComp.vExtCompanyGroup where " + $"{sqlCmdCompnayGroup}";



            var sqlParams = new[]
                {
        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "0"),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())
    };

            var CompnayGrouplist = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQueryforCompnayGroup, CommandType.Text, sqlParams)).ToList();

            // "All" is added only when at least one group exists, so an empty result stays empty,
            // unlike the other handlers.
            if (CompnayGrouplist.Any())
            {
         CompnayGrouplist.Insert(0, new SelectListItem { Text = "All", Value = "0" });

            }

            return new JsonResult(CompnayGrouplist);
        }

        /// <summary>
        /// Lists department groups for a main type and store location taken from the request.
        /// </summary>
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] dynamic Obj)
        {
            // These assignments convert the dynamic JSON values to int at runtime and throw if a
            // value cannot be converted.
            int orgid = Obj["orgId"];
            int MainType = Obj["maintypeId"];
            var storeLocationId = Obj["storeLocationId"];

            string sqlCmd = mr.atsw.s;
            var sqlQuery = "SELECT Id, Title FROM sExamination.vExtDepartmentGroup WHERE " + $"{sqlCmd}";
            // @orgId is bound from the session profile rather than from the posted orgId.
            var sqlParams1 = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "0"),
                    clConnObj.GetSqlParam("@orgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@mainTypeId", SqlDbType.Int, MainType.ToString()),
                    clConnObj.GetSqlParam("@storeLocationId", SqlDbType.Int, storeLocationId.ToString())
                };
            var departments = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQuery, CommandType.Text, sqlParams1)).ToList();

            return new JsonResult(departments);
        }
         /// <summary>
         /// Lists functions for the session organisation, with DISTINCT removing duplicate Id and
         /// Title pairs returned by the view.
         /// </summary>
         public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] dynamic Obj)
        {
            var departmentid = Obj["departmentId"];

            string sqlCmdDepartment = mr.ajpu.s;
            var sqlQueryforDepartment = "select distinct Id, Title from sExamination.vExtFunction where " + $"{sqlCmdDepartment}";

            

            var sqlParams = new[]
                {
        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "0"),
        clConnObj.GetSqlParam("@orgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString())
    };

            var departmentlist = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQueryforDepartment, CommandType.Text, sqlParams)).ToList();

            departmentlist.Insert(0, new SelectListItem { Text = "All", Value = "0" });

            return new JsonResult(departmentlist);
        }
        /// <summary>
        /// Lists employee type groups from the setup master view.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] dynamic Obj)
        {

            var departmentid = Obj["departmentId"];
             int orgid = Obj["orgId"];
            var storeLocationId = Obj["storeLocationId"];
            string sqlCmdDepartment = mr.atsv.s;
            var sqlQueryforDepartment = "select Id as Value,Title as Text from sExamination.vExtSetupMaster where  " + $"{sqlCmdDepartment}";

            Log.Information("From Controller idS inside Master", departmentid);

            // The type and location parameters are fixed literals, so the result does not change
            // with the posted department or location.
            var sqlParams = new[]
                {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "0"),
        clConnObj.GetSqlParam("@orgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
        clConnObj.GetSqlParam("@etype", SqlDbType.Int, "35693"),
        clConnObj.GetSqlParam("@storeLocationId", SqlDbType.Int, "20688")
    };

            var departmentlist = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQueryforDepartment, CommandType.Text, sqlParams)).ToList();
            // "All" with value 0 is put first, as in the other setup master lists.
            departmentlist.Insert(0, new SelectListItem { Text = "All", Value = "0" });

            return new JsonResult(departmentlist);

        }
          public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] dynamic Obj)
        {
            var mastertypeid = Obj["mastertypeId"];

            string sqlCmdDepartment = mr.ajqa.s;
            var sqlQueryforDepartment = "select Id as Value,Title as Text from sExamination.vExtSetupMaster where " + $"{sqlCmdDepartment}";


            var et =0;


            var sqlParams = new[]
                {
        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "0"),
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
        clConnObj.GetSqlParam("@et", SqlDbType.SmallInt, et.ToString())
    };

            var departmentlist = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlQueryforDepartment, CommandType.Text, sqlParams)).ToList();
            departmentlist.Insert(0, new SelectListItem { Text = "All", Value = "0" });

            return new JsonResult(departmentlist);
        }
        /// <summary>
        /// Returns the rounds for a setup group type, using the same flag and location check as the
        /// examination type handler.
        /// </summary>
        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody] dynamic Obj)
        {
            var stypeId = Obj["setupGroupTypeId"];
            var sLocationId = Obj["storeLocationId"];
            var etype = Obj["etype"];
            List<SelectListItem> roundlist =new List<SelectListItem>();
            if (RoundGroupWithLocationEnable && sLocationId == "20688")
            {
                // All three ids are narrowed with Convert.ToInt16, so any value above 32767 throws
                // OverflowException before GetRoundList runs.
                roundlist = await GetRoundList(Convert.ToInt16(etype), Convert.ToInt16(sLocationId), Convert.ToInt16(stypeId));
            }
            else
            {
                // Otherwise the list is drawn from the cached setup master data, filtered by the
                // posted type and location; the setup group type plays no part in that path.
                LordeFen.Core.Application.MasterBE.SetupMaster setupObj = new LordeFen.Core.Application.MasterBE.SetupMaster();
                setupObj.OrgId = SecuritySession.UserProfile.OrgId;
                setupObj.StoreLocationId = Convert.ToInt32(sLocationId);
                setupObj.MainTypeId = Convert.ToInt32(etype);
                roundlist = await GetSetupMasterList(setupObj);
            }

            return new JsonResult(roundlist);
        }
    }
}
