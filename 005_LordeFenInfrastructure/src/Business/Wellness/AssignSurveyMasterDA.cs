/*
 * Reads assigned-survey master rows for the signed-in user's organisation and store location by
 * calling a stored procedure through clConn. The constructor stores configuration values, two of
 * them in static properties, and GetAssignSurveyMasterList builds its SQL parameters from both its
 * argument and the session profile, then returns the rows as a list.
 */
using LazyCache;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class AssignSurveyMasterDA
    {
        private IConfiguration _configuration;
        private IOptions<ConnectionStrings> _strConnectionString;
        public IWebHostEnvironment Environment;
        private const string _pGetSurveylist = "[sWellness].[pGetMySurveylist]";
        private const string _pAssignSurveyDetail = "[sWellness].[pAssignSurveyDetail]";
        private LazyCache.IAppCache cache = new LazyCache.CachingService();

        /// <summary>
        /// Static, so each construction of this class overwrites the value seen by all instances;
        /// it holds whatever configuration returns for appSettings:StorageConnection, which is null
        /// if the key is absent.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }
        public string UploadConfiguration { get; set; }
        public AssignSurveyMasterDA(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment _env, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
            Environment = _env;
            _configuration = configuration;
        }

        /// <summary>
        /// Builds a new clConn from the stored connection options on every read, so one call that
        /// touches it several times creates several instances.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }

        }

        private Common _cs
        {
            get { return new Common(_strConnectionString, null); }

        }

        public async Task<List<AssignSurveyMaster>> GetAssignSurveyMasterList(AssignSurveyMaster assignSurveyMaster)
        {
            List<AssignSurveyMaster> assignSurveyMasters = new List<AssignSurveyMaster>();
            // Despite the name, this string is passed as the command text and names the stored
            // procedure that runs.
            var cacheKey = "sSupport.pAssignSurveyMasterListGet";
            try
            {
                // Org and store location come from the session's current user profile, not from
                // the argument; only Id, HealthSurveyId and SurveyTypeId are taken from
                // assignSurveyMaster.
                assignSurveyMasters = (await clConnObj.ExecuteSQLAsync<AssignSurveyMaster>(cacheKey, System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId), clConnObj.GetSqlParam("@rId", SqlDbType.Int, assignSurveyMaster.Id),
                        clConnObj.GetSqlParam("@rHealthSurveyId", SqlDbType.Int, assignSurveyMaster.HealthSurveyId), clConnObj.GetSqlParam("@rSurveyTypeId", SqlDbType.SmallInt, assignSurveyMaster.SurveyTypeId), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId))).ToList();
            }
            catch (Exception ex)
            {
                // The error is logged and the still-empty list is returned, so callers cannot tell
                // a failure from no matching rows.
                Log.Error(ex, ex.Message);
            }
            return assignSurveyMasters;
        }
    }
}
