/*
 * Reads and writes survey assignments for the wellness module through two stored procedures.
 * GetAssignedSurveyList passes the survey, organisation and employee ids from its input and
 * returns the matching rows. AssignSurveyDetail links a survey to a program record and takes the
 * acting user from SecuritySession. Both catch and log every exception and return an empty list or
 * 0 instead of throwing.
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
using static LordeFen.Core.Business.WellnessBE.ProgramBE.Survey;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class SurveyDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IWebHostEnvironment Environment;
        private readonly IConfiguration _configuration;
        private const string _pGetSurveylist = "[sWellness].[pGetMySurveylist]";
        private const string _pAssignSurveyDetail = "[sWellness].[pAssignSurveyDetail]";

        public SurveyDA(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment env, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            Environment = env;
            _configuration = configuration;
        }

        /// <summary>
        /// Every read creates its own clConn from the stored options.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        public async Task<List<AssignSurveyDetailOutWellness>> GetAssignedSurveyList(AssignSurveyDetailInWellness input)
        {
            // Starts empty, and ToList never yields null, so the caller always gets a list, empty
            // on failure.
            List<AssignSurveyDetailOutWellness> list = new List<AssignSurveyDetailOutWellness>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<AssignSurveyDetailOutWellness>(_pGetSurveylist, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, input.AssignSurveyId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, input.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, input.EmployeeId.ToString()));
                list = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        public async Task<long> AssignSurveyDetail(ProgramMaster input)
        {
            long result = 0;
            try
            {
                // The procedure's scalar comes back as text and is parsed below.
                var value = await clConnObj.ExecuteSQLScalarAsync(_pAssignSurveyDetail, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, input.Id.ToString()),
                    clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, input.AssignSurveyId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, input.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                // TryParse sets result to 0 when the text is null or not a whole number, so 0
                // stands for both a failure and a real zero. For example, "42" gives 42 and "abc"
                // gives 0.
                long.TryParse(value, out result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }
    }
}
