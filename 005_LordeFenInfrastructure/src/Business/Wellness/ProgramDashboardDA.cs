/*
 * Loads a wellness program's dashboard. One multi-result call returns location-chart and parameter
 * rows, and a second call returns effectiveness rows; both are scoped to the session's org. Errors
 * are logged and swallowed, but after a failure the dashboard read returns null while the
 * effectiveness read returns an empty list.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class ProgramDashboardDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IWebHostEnvironment Environment;
        private readonly IConfiguration _configuration;
        private const string _pGetProgramDashboardDetails = "[sWellness].[pGetProgramDashboardDetails]";
        private const string _pGetProgramEffectiveness = "[sWellness].[pGetProgramEffectiveness]";

        public ProgramDashboardDA(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment env, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            Environment = env;
            _configuration = configuration;
        }

        /// <summary>
        /// A new clConn is built from the stored connection options on every access.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        public async Task<ProgramDashboard> GetProgramDashboardDetails(int programId)
        {
            // Stays null if the call throws, so callers must check for null.
            ProgramDashboard dashboard = null;
            try
            {
                // Each MapItem pairs a row type with the key under which its rows are read back
                // below, "Locations" or "Parameters".
                var mapItems = new List<MapItem>
                {
                    new MapItem(typeof(ProgramLocationChart), "ToList", "Locations"),
                    new MapItem(typeof(ProgramParameters), "ToList", "Parameters")
                };
                var data = (IDictionary<string, object>)await clConnObj.ExecuteQueryMultipleAsync(_pGetProgramDashboardDetails, CommandType.StoredProcedure, mapItems,
                    clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, programId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                // A key missing from the result gives an empty list rather than a failure, so a
                // partial result still builds a dashboard. Each stored List<object> is cast
                // element by element to its row type.
                dashboard = new ProgramDashboard
                {
                    programLocationChart = data.TryGetValue("Locations", out var locations) ? ((List<object>)locations).Cast<ProgramLocationChart>().ToList() : new List<ProgramLocationChart>(),
                    programParameters = data.TryGetValue("Parameters", out var parameters) ? ((List<object>)parameters).Cast<ProgramParameters>().ToList() : new List<ProgramParameters>()
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dashboard;
        }

        public async Task<List<ProgramEffectiveness>> GetProgramEffectiveness(int programId)
        {
            // Starts as an empty list, so a logged failure returns no rows rather than null.
            List<ProgramEffectiveness> list = new List<ProgramEffectiveness>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<ProgramEffectiveness>(_pGetProgramEffectiveness, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, programId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                list = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }
    }
}
