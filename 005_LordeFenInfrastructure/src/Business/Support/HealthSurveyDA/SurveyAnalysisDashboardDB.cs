/*
 * Supplies data for the survey analysis dashboard: the organization's survey assignments, the
 * dashboard DataSet for one assignment, and the current user's dashlets. Every query takes the
 * organization or user ID from SecuritySession.UserProfile and runs through a fresh clConn from
 * clConnObj. Exceptions are logged via Serilog and swallowed, so the method returns the empty list
 * or DataSet it created first.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using static LordeFen.Core.Business.Support.MyDashboardBE.MyDashboard;
namespace LordeFen.Infrastructure.Business.Support.HealthSurveyDA
{
    public class SurveyAnalysisDashboardDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public SurveyAnalysisDashboardDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read returns a new clConn built from the injected connection-string options; no
        /// instance is kept between calls.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Filters by OrgId only, unlike the similar query in HealthSurveyAnalysisDB, which also
        /// filters by store location. The Value and Text aliases match SelectListItem's property
        /// names.
        /// </summary>
        public async Task<List<SelectListItem>> GetSurveyAnalysisDashboardDropdownList()
        {
            List<SelectListItem> _selectListItems = new List<SelectListItem>();

            string strQuery = "select Id as Value,Title as Text from sSupport.tAssignSurveyMaster where OrgId=@rOrgId and IsObsolete=0";
          
            try
            {
                _selectListItems = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strQuery, CommandType.Text, new[]{
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId) })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _selectListItems;
        }
        /// <summary>
        /// Passes the assignment ID and session OrgId to pHealthSurveyAnalysisDashboardDataGet and
        /// returns whatever tables it yields, or an empty DataSet on error.
        /// </summary>
        public async Task<DataSet> GetSurveyAnalysisDashboardData(int AssignSurveyId)
        {
            DataSet ds = new DataSet();

            string strQuery = "[sSupport].[pHealthSurveyAnalysisDashboardDataGet]";
            try
            {
                ds =
                    (await clConnObj.getDataSetAsync(strQuery, CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, AssignSurveyId)
                    }));
               
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        public async Task<List<GetDashletlist>> DashletDataBind()
        {
            List<GetDashletlist> _getDashletlist = new List<GetDashletlist>();
            try
            {
                _getDashletlist =
                    (await clConnObj.ExecuteSQLAsync<GetDashletlist>("sSecurity.pUserDashletGet", CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rDashletTypeMasterId", SqlDbType.Int, "4")
                    })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _getDashletlist;
        }

    }
}
