/*
 * Supplies data for the front-office dashboard: two methods run filtered dashboard stored
 * procedures and return their output as a DataSet, and a third lists the sub-locations the
 * signed-in user is assigned to. Organisation and user ids come from SecuritySession.UserProfile,
 * not from the request, so results follow whoever is signed in. All three log and return null on
 * any exception instead of rethrowing, so callers must check for null.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
namespace LordeFen.Infrastructure.Business.FrontOffice.FrontOfficeDashboardDA
{
    public class FrontOfficeDashboardDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _pFrontOfficeDashboard = "[sWellness].[pWellnessAdminDashboard_New]";
        #region constructor
        public FrontOfficeDashboardDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion
        #region helper
        /// <summary>
        /// A fresh clConn per read; every parameter and the final call each construct one.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #endregion

        public async Task<DataSet> GetDashboardData(FrontOfficeDashboardRequest requestParam)
        {
            DataSet FrontOfficeDashboardData = new DataSet();
            try
            {
                // Each optional text filter that is null is sent as an empty string, so the
                // procedure always receives all ten parameters; for example a request with only
                // FromDate and SubLocation set sends the other seven filters as empty strings.
                SqlParameter[] paraMeters = new SqlParameter[] {
                                   clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, requestParam.FromDate == null ? string.Empty : requestParam.FromDate),
                                   clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar,requestParam.ToDate == null ? string.Empty : requestParam.ToDate),
                                   clConnObj.GetSqlParam("@rSubLocation", SqlDbType.NVarChar, requestParam.SubLocation == null ? string.Empty : requestParam.SubLocation),
                                   clConnObj.GetSqlParam("@rPaticipantType", SqlDbType.NVarChar, requestParam.PaticipantType == null ? string.Empty : requestParam.PaticipantType),
                                   clConnObj.GetSqlParam("@rCaseCause", SqlDbType.NVarChar,requestParam.CaseCause == null ? string.Empty : requestParam.CaseCause),
                                   clConnObj.GetSqlParam("@rVisitTypeId", SqlDbType.NVarChar, requestParam.VisitTypeId == null ? string.Empty : requestParam.VisitTypeId),
                                   clConnObj.GetSqlParam("@rEmployeetype", SqlDbType.NVarChar, requestParam.Employeetype == null ? string.Empty : requestParam.Employeetype),
                                   clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar,requestParam.AgeFrom == null ? string.Empty : requestParam.AgeFrom),
                                   clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, requestParam.AgeTo == null ? string.Empty : requestParam.AgeTo),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SecuritySession.UserProfile.OrgId.ToString()),


                };

                // The returned DataSet replaces the empty one created above; on an exception that
                // empty one is discarded and null goes back instead.
                FrontOfficeDashboardData = await clConnObj.getDataSetAsync(_pFrontOfficeDashboard,System.Data.CommandType.StoredProcedure,paraMeters);
                return FrontOfficeDashboardData;

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                // The cause is recorded only in the log; the caller just receives null.
                return null;
            }
        }
        public async Task<DataSet> GetDashboardDataNew(FrontOfficeDashboardRequest requestParam)
        {
            DataSet FrontOfficeDashboardData = new DataSet();
            try
            {
                // Unlike GetDashboardData, the dates are typed as Date and passed without the
                // null-to-empty substitution, OrgId is sent as SmallInt, and the signed-in user id
                // is added as @rUserId; the remaining text filters still map null to an empty
                // string.
                SqlParameter[] paraMeters = new SqlParameter[] {
                                   clConnObj.GetSqlParam("@rSubLocation", SqlDbType.NVarChar,requestParam.SubLocation == null ? string.Empty : requestParam.SubLocation),
                                   clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date,requestParam.FromDate),
                                   clConnObj.GetSqlParam("@rToDate", SqlDbType.Date,requestParam.ToDate),
                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),
                                   clConnObj.GetSqlParam("@rPaticipantType", SqlDbType.NVarChar, requestParam.PaticipantType == null ? string.Empty : requestParam.PaticipantType),
                                   clConnObj.GetSqlParam("@rCaseCause", SqlDbType.NVarChar,requestParam.CaseCause == null ? string.Empty : requestParam.CaseCause),
                                   clConnObj.GetSqlParam("@rVisitTypeId", SqlDbType.NVarChar, requestParam.VisitTypeId == null ? string.Empty : requestParam.VisitTypeId),
                                   clConnObj.GetSqlParam("@rEmployeetype", SqlDbType.NVarChar, requestParam.Employeetype == null ? string.Empty : requestParam.Employeetype),
                                   clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar,requestParam.AgeFrom == null ? string.Empty : requestParam.AgeFrom),
                                   clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, requestParam.AgeTo == null ? string.Empty : requestParam.AgeTo),
                                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),


                };

                // Calls a different procedure from GetDashboardData, named inline here instead of
                // through a constant.
                FrontOfficeDashboardData = await clConnObj.getDataSetAsync("[sAppointment].[pFrontOfficeDashboardGetData]", CommandType.StoredProcedure, paraMeters);
                return FrontOfficeDashboardData;

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                return null;
            }
        }
        public async Task<List<DDlRoundDropDownList>> SubLocationList()
        {
            try
            {
                string query = string.Empty;

                // Joins store locations to the user's location assignments, keeps only rows for
                // the signed-in user within their organisation that are not obsolete, and orders
                // by Title; user and organisation values travel as @rUserId and @rOrgId
                // parameters, never concatenated into the text.
                query = "SELECT Id ,Title from sIp.tStoreLocationMaster SLM  INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id WHERE UL.UserId =@rUserId AND SLM.OrgId=@rOrgId  AND SLM.IsObsolete=0 ORDER BY SLM.Title";

                // Each Id/Title row becomes a DDlRoundDropDownList; ToList gives an empty list,
                // not null, when the user has no matching locations.
                return  (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(query, CommandType.Text,
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                // Null here, as opposed to an empty list, is what separates a failed query from a
                // user with no locations.
                return null;
            }
        }


    }
}
