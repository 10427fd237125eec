/*
 * Builds the two location drop-down lists used by the employee location-change pages. Each list
 * comes from a SQL text query that runs through clConn. The query is filtered by the signed-in
 * user's organisation and location, both read from SecuritySession. Any exception is logged and
 * the caller gets an empty list instead of an error.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.ChangeLocation
{
    public class CommonChangeLocation
    {


        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read of this property creates a new clConn from the stored options, so the
        /// ExecuteSQLAsync call and every GetSqlParam call in a method use separate instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        public CommonChangeLocation(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public async Task<List<SelectListItem>> GetFromLocationList()
        {
            List<SelectListItem> employeeDetailslist = new List<SelectListItem>();
            try
            {
                // The SQL text comes from mr.avbt.s. Its result columns must map onto
                // SelectListItem, because ExecuteSQLAsync materialises rows of that type.
                string OrderByFields = mr.avbt.s;

                var LocationList = await clConnObj.ExecuteSQLAsync<SelectListItem>(OrderByFields, CommandType.Text,
               new SqlParameter[] {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0) ,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId  ) ,
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId  ) ,
               });
                // This line runs only when the query succeeds; on an exception the list keeps its
                // empty initial value.
                employeeDetailslist = LocationList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return employeeDetailslist;
        }
        public async Task<List<SelectListItem>> GetToLocationList()
        {
            List<SelectListItem> employeeDetailslist = new List<SelectListItem>();
            try
            {
                // This method sends the same three parameters (@rIsObsolete = 0, @rOrgId and
                // @rLocationId from the session) as GetFromLocationList; only the SQL text, taken
                // from mr.auur.s, differs.
                string OrderByFields = mr.auur.s;

                var LocationList = await clConnObj.ExecuteSQLAsync<SelectListItem>(OrderByFields, CommandType.Text,
               new SqlParameter[] {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0) ,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId  ) ,
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId  ) ,
               });
                employeeDetailslist = LocationList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return employeeDetailslist;
        }

    }
}
