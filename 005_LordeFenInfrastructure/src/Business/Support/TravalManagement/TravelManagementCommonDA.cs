/*
 * Fetches two organization-scoped dropdown sources, countries and non-obsolete vaccines, by
 * running stored procedures through a freshly built clConn and shaping the rows into
 * SelectListItem lists. Both methods bind only the organization id taken from the passed
 * TravelManagementCommon. Any exception is logged through Serilog and swallowed, so callers
 * receive whatever list the method held at that moment instead of an exception.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.TravelManagement;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.TravalManagement
{
    public class TravelManagementCommonDA
    {
        private IOptions<ConnectionStrings> _strConnectionString;
        private const string _pListCountry = "[sCommon].[pListCountry]";
        private const string _pVaccineMasterGet = "[sSupport].[pVaccineMasterGet]";

        public TravelManagementCommonDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn from the stored connection options, so the parameter
        /// helper and the execute call in one statement use separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// Country rows are mapped straight to SelectListItem by the data layer. Because the local
        /// starts as null, a failed call gives the caller null rather than an empty list.
        /// </summary>
        public async Task<List<SelectListItem?>?> ListCountry(TravelManagementCommon travelManagementCommon)
        {
            List<SelectListItem?>? selectListItems = null;
            try
            {
                IEnumerable<SelectListItem>? result = await clConnObj.ExecuteSQLAsync<SelectListItem>(_pListCountry, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, travelManagementCommon.OrgId.ToString()));
                selectListItems = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Unlike ListCountry, the list starts empty, so a failed call yields zero items, not null.
        /// </summary>
        public async Task<List<SelectListItem?>?> ListVaccination(TravelManagementCommon travelManagementCommon)
        {
            List<SelectListItem?> selectListItems = new List<SelectListItem?>();
            try
            {
                IEnumerable<VaccinationMaster> results = await clConnObj.ExecuteSQLAsync<VaccinationMaster>(_pVaccineMasterGet, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, travelManagementCommon.OrgId.ToString()));
                // Obsolete vaccines are dropped before projecting. The Id becomes the option value
                // as text and Title the display text, e.g. Id 7 gives Value "7".
                selectListItems = results
                    .Where(x => x.IsObsolete == false)
                    .Select(x => new SelectListItem { Value = x.Id.ToString(), Text = x.Title }).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }
    }
}
