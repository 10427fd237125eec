/*
 * Serves JSON lookup data for dropdowns and autocomplete fields over HTTP GET. Most actions build
 * named parameters, some taken from the current user session, run a stored procedure through the
 * data service or token manager, and return the rows unchanged with Ok. AutoComplete instead
 * fetches a lookup list through ApiClient and filters it in memory.
 */
using CompanyEsign.ApiContracts;
using VelnoNexCommon;
using Newtonsoft.Json;
using LordeFen.Infrastructure;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using LordeFen.Web.Server.Helper;
using LordeFen.Server.RestService;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;

namespace LordeFen.Web.Controllers
{
    [ApiExplorerSettings(IgnoreApi = true)]
    [Route("[controller]/[action]")]
    public partial class CommonController : CommonBaseController
    {
        [HttpGet]
        public async Task<IActionResult> GetStates(string country = "")
        {
            // The state list is scoped to the caller: access type, company and master location
            // come from the session, so two users passing the same country can get different rows.
            // An omitted country is sent as an empty string.
            DynamicParameters param = new();
            param.Add("CountryCode", country);
            param.Add("AccessTypeId", UserSession.UserAccessTypeId);
            param.Add("CompanyId", UserSession.CompanyId);
            param.Add("MasterLocationId", UserSession.MasterLocationId);
            List<StateDataModel> _getStates = await _dataService.SqlQuery<StateDataModel>(spName: StoredProcedureConstant.SP_MasterState_AccessType_List, sqlParameter: param);
            return Ok(_getStates);
        }
        [HttpGet]
        public async Task<IActionResult> GetAllStates()
        {
            // Unlike GetStates, only the access type is sent, so the procedure gets no country,
            // company or master location values.
            var param = new DynamicParameters();
            param.Add("AccessTypeId", UserSession.UserAccessTypeId);
            List<StateDataModel> _getStates = await _dataService.SqlQuery<StateDataModel>(spName: StoredProcedureConstant.SP_MasterState_AccessType_List, sqlParameter: param);
            return Ok(_getStates);
        }
        [HttpGet]
        public async Task<IActionResult> GetCities(int StateId, string SearchString)
        {
            DynamicParameters _param = new();
            _param.Add("@StateId", StateId);
            _param.Add("@SearchString", SearchString);
            List<CityDataModel> _getCities = await _dataService.SqlQuery<CityDataModel>(spName: StoredProcedureConstant.SP_State_City_List, sqlParameter: _param);
            return Ok(_getCities);


        }
        [HttpGet]
        public async Task<IActionResult> GetZipCode(int StateId, string SearchString, bool IsAllZipCodes = false)
        {
            DynamicParameters _param = new();
            _param.Add("@StateId", StateId);
            _param.Add("@SearchString", SearchString);
            // IsAllZipCodes is false when the query string omits it.
            _param.Add("@IsAllZipCodes", IsAllZipCodes);
            List<ZipCodeDataModel> _getCities = await _dataService.SqlQuery<ZipCodeDataModel>(spName: StoredProcedureConstant.SP_State_ZipCode_List, sqlParameter: _param);
            return Ok(_getCities);


        }

        [HttpGet]
        public async Task<IActionResult> AutoComplete([FromQuery] AutoCompleteRequestModel parameters)
        {
            // LinqCondition arrives as a comma-separated string. Null, or an empty first segment
            // such as ",5", turns location filtering off.
            string[] LinqCondition;
            if (parameters.LinqCondition == null)
            {
                LinqCondition = null;
            }
            else
            {
                LinqCondition = parameters.LinqCondition.Split(',');
                if(string.IsNullOrEmpty(LinqCondition[0]))
                    LinqCondition = null;
            }
            var _param = new DynamicParameters();
            _param.Add(nameof(parameters.DataFrom), parameters.DataFrom);
            _param.Add(nameof(parameters.ClientId), UserSession.ClientId);
            // Child locations are requested only for access types 2 and 3.
            _param.Add("@GetChildLocation", ((UserSession.UserAccessTypeId == 3 || UserSession.UserAccessTypeId == 2) ? true : false));

            // Only Item1 of the returned tuple, the item list, is used.
            var _masterDataList = await ApiClient.GetLookupDropDownItemsJson(parameters.DataFrom);

            var _autoCompleteList = _masterDataList.Item1;
            // An empty SearchString keeps every item. Otherwise titles are matched
            // case-insensitively with both sides trimmed, and items whose obj is null are dropped.
            // For example, " lab " matches the title "Main LAB".
            var _srchFilter = parameters.SearchString == string.Empty ? _autoCompleteList.ToList() : _autoCompleteList.Where(el => el.obj?.Title.ToUpper().Trim().Contains(parameters.SearchString.ToUpper().Trim()) == true).ToList();
            // prefixText may appear anywhere in the title, not only at its start. With a
            // LinqCondition such as "x,12", the second segment is parsed as a location id, so only
            // items whose LocationId is 12 remain. The result is the Value of each kept item.
            var _dataList = LinqCondition == null ? _srchFilter.Where(e => e.obj?.Title.ToUpper().Contains(parameters.prefixText.ToUpper()) == true).ToList().Select(x => x.obj?.Value) : _srchFilter.Where(e => e.obj?.LocationId == Convert.ToInt32(LinqCondition[1]) && e.obj?.Title.ToUpper().Contains(parameters.prefixText.Trim().ToUpper()) == true).ToList().Select(x => x.obj?.Value);
            return Ok(_dataList);
        }

        [HttpGet]
        public async Task<IActionResult> GetSelectListItems(string procedureName, int Id)
        {
            var _param = new DynamicParameters();
            // Id is sent only when it is positive. If no parameter was added, null is passed
            // instead of an empty parameter set.
            if (Id > 0)
            {
                _param.Add("Id", Id);
            }

            List<SelectListItem> _selectListItem = await _tokenManager.GetDataList<SelectListItem>(procedureName, _param?.ParameterNames.Any() == true ? _param : null);
            return Ok(_selectListItem);
        }

        [HttpGet]
        public async Task<IActionResult> GetLabTestsList(string procedureName, int Id, string searchString, int systemTypeId)
        {
            var _param = new DynamicParameters();
            if (Id > 0)
                _param.Add("Id", Id);

            // SearchString is added on every call, so the null branch below is never taken here.
            _param.Add("SearchString", searchString);
            if (systemTypeId > 0)
                _param.Add("SystemTypeId", systemTypeId);

            var data = await _tokenManager.GetDataList<SelectListItem>(procedureName, _param?.ParameterNames.Any() == true ? _param : null);
            return Ok(data);
        }
        [HttpGet]
        public async Task<IActionResult> GetSelectListItemsSearchable(string query)
        {

            // The query string is handed to the token manager unchanged and without parameters.
            // The rows come back as select list items.
            List<SelectListItem> _selectListItem = await _tokenManager.SqlQuery<SelectListItem>(query);
            return Ok(_selectListItem);
        }     
        
    }
}
