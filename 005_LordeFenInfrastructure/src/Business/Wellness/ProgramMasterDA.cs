/*
 * Loads everything needed to show one program in a single stored-procedure call: the program
 * record, its location and coach choice lists, and its custom fields. GetAllDetailForProgramMaster
 * hands clConn a list of MapItem entries that name each result set, then copies the returned
 * dictionary entries into a ProgramMasterAllDetail. The organisation comes from the current
 * SecuritySession rather than from the caller.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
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
    public partial class ProgramMasterDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IWebHostEnvironment Environment;
        private readonly IConfiguration _configuration;
        private const string _pGetAllDetailForProgramMaster = "[sWellness].[pGetAllDetailForProgramMaster]";

        public ProgramMasterDA(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment env, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            Environment = env;
            _configuration = configuration;
        }

        /// <summary>
        /// Each access builds a new clConn from the stored options, so the execute call and every
        /// GetSqlParam call each work on their own instance.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        public async Task<ProgramMasterAllDetail> GetAllDetailForProgramMaster(int programId)
        {
            ProgramMasterAllDetail detail = new ProgramMasterAllDetail();
            try
            {
                // The keys named here are the ones read back below. If a key is renamed here but
                // not in the TryGetValue calls, that part of the result quietly falls to its
                // default.
                var mapItems = new List<MapItem>
                {
                    new MapItem(typeof(ProgramMaster), "Single", "ProgramMaster"),
                    new MapItem(typeof(SelectListItem), "ToList", "Locations"),
                    new MapItem(typeof(SelectListItem), "ToList", "Coaches"),
                    new MapItem(typeof(ProgramCustomField), "ToList", "CustomFields")
                };
                var data = (IDictionary<string, object>)await clConnObj.ExecuteQueryMultipleAsync(_pGetAllDetailForProgramMaster, CommandType.StoredProcedure, mapItems,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, programId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                // Uses "as", so a missing entry or one of another type yields null rather than an
                // exception.
                detail.programMaster = data.TryGetValue("ProgramMaster", out var master) ? master as ProgramMaster : null;
                // A missing key gives an empty list rather than null. The direct cast to
                // List<object> throws if the entry holds anything else; the catch then logs it and
                // returns detail with the fields assigned so far kept and the rest as the
                // constructor left them.
                detail.programLocationList = data.TryGetValue("Locations", out var locations) ? ((List<object>)locations).Cast<SelectListItem>().ToList() : new List<SelectListItem>();
                detail.programCoachList = data.TryGetValue("Coaches", out var coaches) ? ((List<object>)coaches).Cast<SelectListItem>().ToList() : new List<SelectListItem>();
                detail.programCustomFields = data.TryGetValue("CustomFields", out var fields) ? ((List<object>)fields).Cast<ProgramCustomField>().ToList() : new List<ProgramCustomField>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return detail;
        }
    }
}
