/*
 * Fetches wellness program data for coaches: employee lists by location and organisation, one
 * employee's program details by id, and program adherence rows for an employee's week. Each method
 * runs one sWellness stored procedure through a freshly built clConn, logs any exception and
 * returns whatever list it had built so far. The adherence query keeps each row's columns as a
 * name-to-value dictionary, so its shape follows the procedure's result columns.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class EmployeeCoachDA
    {
        private IOptions<ConnectionStrings> _strConnectionString;
        public EmployeeCoachDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }

        }
        private const string _pGetEmployeeListCoach = "[sWellness].[pGetEmployeeListCoach]";
        public async Task<List<EmployeeListCoach>> GetEmployeeListCoach(EmployeeListCoachRequest request)
        {
            List<EmployeeListCoach> employeeLists = new List<EmployeeListCoach>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<EmployeeListCoach>(_pGetEmployeeListCoach, System.Data.CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, request.LocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, request.OrgId.ToString()));
                employeeLists = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return employeeLists;
        }
        private const string _GetWellnessEmployeeProgramDetailsById = "[sWellness].[pGetWellnessEmployeeProgramDetailsById]";
        /// <summary>
        /// Takes its Id and OrgId from an EmployeeMHIScoreDetails object, and the rows come back as
        /// the same type.
        /// </summary>
        public async Task<List<EmployeeMHIScoreDetails>> GetWellnessEmployeeProgramDetailsById(EmployeeMHIScoreDetails request)
        {
            List<EmployeeMHIScoreDetails> employeeLists = new List<EmployeeMHIScoreDetails>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<EmployeeMHIScoreDetails>(_GetWellnessEmployeeProgramDetailsById, System.Data.CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, request.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, request.OrgId.ToString()));
                employeeLists = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return employeeLists;
        }
        private const string _pGetProgramAdherenceData = "[sWellness].[pGetProgramAdherenceData]";
        public async Task<List<Dictionary<string, object>>> GetProgramAdherenceData(ProgramAdherenceDataRequest request)
        {
            var adherenceList = new List<Dictionary<string, object>>();
            try
            {
                // Rows come back as dynamic so no fixed model is needed; the week start is sent as
                // a date string in year-month-day order.
                var result = await clConnObj.ExecuteSQLAsync<dynamic>(_pGetProgramAdherenceData, System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, request.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rWeekStart", SqlDbType.Date, request.WeekStart.ToString("yyyy-MM-dd")));

                foreach (var row in result)
                {
                    // The cast assumes each dynamic row implements IDictionary<string, object>; if
                    // one does not, the exception is caught below and rows already copied are
                    // still returned.
                    var dict = (IDictionary<string, object>)row;
                    // Copying into a new Dictionary gives each entry its own store keyed by column
                    // name, apart from the row object.
                    adherenceList.Add(new Dictionary<string, object>(dict));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return adherenceList;
        }
    }

}
