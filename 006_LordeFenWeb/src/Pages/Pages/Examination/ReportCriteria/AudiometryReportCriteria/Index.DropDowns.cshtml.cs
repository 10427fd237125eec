/*
 * Serves the AJAX dropdown refreshes of the audiometry report criteria page. Each OnPost handler
 * parses the JSON body into a JObject, builds filter values from it and from the session's
 * organisation, and returns a list of SelectListItem as JSON. Most handlers call
 * GetSetupMasterList, which loads one organisation's setup-master rows through a LazyCache entry
 * and then filters them in memory by main type and store location. The round-group handler can
 * instead query the view directly through BindRound when RoundGroupWithLocationEnable is set.
 * Every handler starts from an empty list and logs any exception, so a failure reaches the browser
 * as an empty array.
 */
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using System.Data;
using LordeFen.SessionHelper;
using LazyCache;
using Newtonsoft.Json.Linq;
using Microsoft.Data.SqlClient;
using Serilog;


namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostChangeRoundGroupDropDown([FromBody] dynamic requestData)
        {
            // Created before the try so that a parse or query failure still returns an empty JSON
            // array instead of an error page.
            var maindata = new List<SelectListItem>();
            try
            {
                var jdataObj = JObject.Parse(requestData.ToString());
                // The body's property names do not match the local names: examinationTypeId and
                // setupGroupId are read here, and setupGroupId is what reaches BindRound as its
                // third argument, which both gates and filters that query.
                var setupGroupTypeId = (string)jdataObj.examinationTypeId;
                var roundGroupId = (string)jdataObj.setupGroupId;
                var subLocationId = (string)jdataObj.storeLocationId;

                if (RoundGroupWithLocationEnable)
                {
                    // Argument order follows BindRound's parameters (etype, storeLocationId,
                    // setupGroupTypeId). A setupGroupId of zero or absent yields an empty list
                    // there.
                    maindata = await BindRound(setupGroupTypeId, subLocationId, roundGroupId);
                }
                else
                {
                    var setupObj = new SetupMaster();
                    setupObj.OrgId = SecuritySession.UserProfile.OrgId;
                    setupObj.StoreLocationId = Convert.ToInt32(subLocationId);
                    // This branch reads ExaminationType, not examinationTypeId. If the property is
                    // absent, ToString is called on a null dynamic value and throws, so the
                    // request falls into the catch and returns an empty list.
                    setupObj.MainTypeId = Convert.ToInt32(jdataObj.ExaminationType.ToString());

                    maindata = await GetSetupMasterList(setupObj);
                }

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);


            }

            return new JsonResult(maindata);

        }
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] dynamic Obj)
        {
            var _result = new List<SelectListItem>();

            try
            {
                var jdataObj = JObject.Parse(Obj.ToString());
                // The explicit int cast throws when etypeValue is missing or not numeric, so such
                // a request returns an empty list even though the store location and type would
                // have been valid.
                var groupId = (int)jdataObj.etypeValue;

                var setupObj = new SetupMaster();
                setupObj.OrgId = SecuritySession.UserProfile.OrgId;
                setupObj.StoreLocationId = Convert.ToInt32((string)jdataObj.storeLocationId);
                // The value is converted to a string and then parsed, so both a JSON number and a
                // numeric string such as "12" give the same MainTypeId.
                setupObj.MainTypeId = Convert.ToInt32(Convert.ToString(jdataObj.ExaminationType));


                _result = await GetSetupMasterList(setupObj);

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);


            }

            return new JsonResult(_result);
        }
        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] dynamic Obj)
        {
            var _result = new List<SelectListItem>();

            try
            {
                var jdataObj = JObject.Parse(Obj.ToString());
                var groupId = (int)jdataObj.etypeValue;

                var setupObj = new SetupMaster();
                setupObj.OrgId = SecuritySession.UserProfile.OrgId;
                setupObj.StoreLocationId = Convert.ToInt32((string)jdataObj.storeLocationId);
                setupObj.MainTypeId = Convert.ToInt32(Convert.ToString(jdataObj.ExaminationType));

                _result = await GetSetupMasterList(setupObj);

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);


            }

            return new JsonResult(_result);
        }


        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] dynamic Obj)
        {
            var _result = new List<SelectListItem>();

            try
            {
                var jdataObj = JObject.Parse(Obj.ToString());
                var groupId = (int)jdataObj.etypeValue;

                var setupObj = new SetupMaster();
                setupObj.OrgId = SecuritySession.UserProfile.OrgId;
                setupObj.StoreLocationId = Convert.ToInt32((string)jdataObj.storeLocationId);
                setupObj.MainTypeId = Convert.ToInt32(Convert.ToString(jdataObj.ExaminationType));

                _result = await GetSetupMasterList(setupObj);

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);


            }

            return new JsonResult(_result);
        }

        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] dynamic Obj)
        {
            var maindata = new List<SelectListItem>();

            try
            {
                var jdataObj = JObject.Parse(Obj.ToString());

                var setupObj = new SetupMaster();
                setupObj.OrgId = SecuritySession.UserProfile.OrgId;
                setupObj.StoreLocationId = Convert.ToInt32((string)jdataObj.storeLocationId);
                setupObj.MainTypeId = Convert.ToInt32(Convert.ToString(jdataObj.ExaminationType));

                maindata = await GetSetupMasterList(setupObj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(maindata);

        }

        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] dynamic Obj)
        {
            var maindata = new List<SelectListItem>();


            try
            {
                var jdataObj = JObject.Parse(Obj.ToString());

                var setupObj = new SetupMaster();
                setupObj.OrgId = SecuritySession.UserProfile.OrgId;
                setupObj.StoreLocationId = Convert.ToInt32((string)jdataObj.storeLocationId);
                setupObj.MainTypeId = Convert.ToInt32(Convert.ToString(jdataObj.ExaminationType));

                maindata = await GetSetupMasterList(setupObj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(maindata);

        }

        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] dynamic Obj)
        {
            var maindata = new List<SelectListItem>();
            try
            {
                var jdataObj = JObject.Parse(Obj.ToString());
                var groupId = (int)jdataObj.etypeValue;

                var dataobj = new SetupMaster();
                // setupObj is not declared in this method, so it refers to the page's own member.
                // Only the group id comes from the request; location and organisation come from
                // the session profile.
                Task<List<SelectListItem>> setupmwithlocationaster = dataobj.GetSetupSelectMasterList(groupId, 0, setupObj.OrgId, setupObj.IsObsolete, setupObj.IsClosed,SessionHelper.SecuritySession.UserProfile.LocationId,SessionHelper.SecuritySession.UserProfile.OrgId);
                maindata = await setupmwithlocationaster;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(maindata);

        }

        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] dynamic Obj)
        {
            var _result = new List<SelectListItem>();

            try
            {
                var jdataObj = JObject.Parse(Obj.ToString());
                var etypeValue = (int)jdataObj.etypeValue;

                var dataobj = new SetupMaster();

                // Like the handler above, this takes its organisation and flags from the page's
                // setupObj member. The second argument is passed as 0.
                _result = await dataobj.GetSetupSelectMasterList(etypeValue,0,setupObj.OrgId, setupObj.IsObsolete, setupObj.IsClosed);
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);


            }

            return new JsonResult(_result);
        }

        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody] dynamic Obj)
        {
            var _result = new List<SelectListItem>();

            try
            {
                var jdataObj = JObject.Parse(Obj.ToString());
                var etypeValue = (int)jdataObj.etypeValue;

                var dataobj = new SetupMaster();

                // This is SetupMaster's own GetSetupMasterList taking a type id, not the page
                // method of the same name below.
                _result = await dataobj.GetSetupMasterList(etypeValue);

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);


            }

            return new JsonResult(_result);
        }

        /// <summary>
        /// Returns the rows whose MainTypeId equals setupObj.MainTypeId and whose StoreLocationId
        /// is either the requested one or 0. On any error it logs and returns an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> GetSetupMasterList(SetupMaster setupObj)
        {
            var Result = new List<SelectListItem>();
            var list = new List<MasterEntity>();
            try
            {

                var cache = new CachingService();

                // The WHERE text comes from mr.atqq.s. Its values are bound through the parameters
                // below rather than concatenated into the SQL.
                var where = mr.atqq.s;
                var query = "select Id ,Title,MainTypeId,StoreLocationId  from sExamination.vExtSetupMaster WITH (NOLOCK) where " + where;


                // The cache key contains only the organisation id, so the IsObsolete and IsClosed
                // values of whichever call first fills the entry decide which rows later calls get
                // for that organisation.
                var result = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + 
                    "CashedSetupMasterList", async () =>
                    {

                        // Both store location and main type are sent as 0, so the cached list
                        // spans all locations and types of the organisation, and narrowing happens
                        // in memory below.
                        var cacheResult = await clOnnObj.ExecuteSQLAsync<MasterEntity>(query,
                            CommandType.Text,
                            clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, setupObj.IsObsolete.ToString()),
                            clOnnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, setupObj.IsClosed.ToString()),
                            clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObj.OrgId.ToString()),
                            clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 0.ToString()),
                            clOnnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, 0.ToString())


                            );

                        return cacheResult.ToList();
                    });

                list = result;



                // Rows with StoreLocationId 0 are kept for every location. Example: cached rows
                // (type 5, loc 0), (5, 3), (5, 4) and (6, 3), with a request for type 5 and
                // location 3, leave only the first two.
                list = list.Where(o => o.MainTypeId == setupObj.MainTypeId && (o.StoreLocationId == setupObj.StoreLocationId || o.StoreLocationId == 0)).ToList();


                // Title becomes the visible text and Id, as a string, becomes the option value
                // posted back by the form.
                Result = list.Select(m => new SelectListItem
                {
                    Text = m.Title,
                    Value = m.Id.ToString()
                }).ToList();

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);


            }


            return Result;


        }

        public async Task<List<SelectListItem>> BindRoundGroup(int MainTypeId)
        {
            string query = "";

            // The query text comes from mr.aqqb.s and is bound with the main type and the session
            // organisation. Any exception is not caught here and reaches the caller.
            query = mr.aqqb.s;

            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            var list = result.ToList();
            return list.ToList();
        }

        public async Task<List<SelectListItem>> BindRound(string etype, string storeLocationId, string setupGroupTypeId)
        {
            var maindata = new List<SelectListItem>();

            // Convert.ToInt32 returns 0 for a null string, so an absent group id gives an empty
            // list without querying. A non-numeric string throws FormatException, which the
            // calling handler catches.
            if (Convert.ToInt32(setupGroupTypeId) > 0)
            {
                var where = mr.atqp.s;

                // The column aliases match SelectListItem's Value and Text properties, so rows
                // come back already shaped for the dropdown.
                var query = "SELECT Id AS Value, Title AS Text FROM sExamination.vExtSetupMaster  WITH (NOLOCK) WHERE " + where;

                // isObsolete is always bound as false, and the organisation is taken from the
                // session rather than from the request.
                SqlParameter[] parameters = { clConnObj.GetSqlParam("@isObsolete", SqlDbType.Bit, false.ToString()),
                            clConnObj.GetSqlParam("@orgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@setupGroupId", SqlDbType.Int,setupGroupTypeId.ToString()),
                            clConnObj.GetSqlParam("@storeLocationId", SqlDbType.Int,storeLocationId.ToString())
                        };

                maindata = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, parameters)).ToList();
            }

            return maindata;
        }

        public Task<int> GetLocationId(string subLocationId)
        {
            var query = @"SELECT LocationId FROM sIp.tStoreLocationMaster WHERE Id = @rId";
            return Task.Run(async () =>
            {
                // The id is bound as an 8-byte BigInt. The query runs inside Task.Run, so the
                // returned task completes on a thread-pool thread.
                var ds = await clConnObj.getDataSetAsync(query,
                 CommandType.Text,
                 clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, 8, subLocationId.ToString())
             );
                int result = 0;

                // The first row's LocationId is read only when Common.CheckDsIsNull returns true.
                // Otherwise the method returns 0.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    result = Convert.ToInt32(ds.Tables[0].Rows[0]["LocationId"]);
                }

                return result;
            });

        }
    }
}
