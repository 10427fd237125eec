/*
 * Feeds the wellness admin dashboard with location and coach lists and with report data. Most of
 * that data is returned as raw DataSets for the caller to split into tables. Every query is tied
 * to the organisation of the signed-in user in SecuritySession. The widget methods share one
 * parameter set built by Search from a WellnessAdminDashboardCommonSearch, and the search list and
 * export share another built by Period. All DataSet calls pass through Procedure, and no
 * exceptions are caught, so database errors reach the caller.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class WellnessAdminDashboardDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public WellnessAdminDashboardDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// A new clConn is built on every access, so each parameter and the command itself come
        /// from separate instances.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        public async Task<List<DDlRoundDropDownList>> LocationList(OPDDashboard search)
        {
            // The only inline SQL in the class. It returns non-obsolete store locations assigned
            // to the current user in the current organisation, sorted by title, with both values
            // bound as parameters.
            return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>("SELECT Id ,Title from sIp.tStoreLocationMaster SLM  INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id WHERE UL.UserId =@rUserId AND SLM.OrgId=@rOrgId  AND SLM.IsObsolete=0 ORDER BY SLM.Title", CommandType.Text,
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
        }

        /// <summary>
        /// Shares the Period parameter set with the export, so the on-screen list and the export
        /// receive identical filters.
        /// </summary>
        public Task<DataSet> GetWellnessAdminDashboardSearchList(string locationIds, DateTime fromDate, DateTime toDate, int roundGroupId, long userId)
        {
            return Procedure("[sWellness].[pWellnessAdminDashboardSearchList]", Period(locationIds, fromDate, toDate, roundGroupId, userId));
        }

        public Task<DataSet> GetWellnessAdminDashboardSearchListCoach(string locationIds, string doctorIds, DateTime fromDate, DateTime toDate)
        {
            // Location and doctor ids each go as a single NVarChar string with the date range and
            // session organisation; there is no round group or user id, unlike Period.
            return Procedure("[sWellness].[pWellnessAdminDashboardSearchListCoach]",
                clConnObj.GetSqlParam("@rLocationIds", SqlDbType.NVarChar, locationIds),
                clConnObj.GetSqlParam("@rDoctorIds", SqlDbType.NVarChar, doctorIds),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fromDate),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, toDate),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
        }

        public async Task<List<AssignTaskCoach.WellnessCoachList>> GetCoachDropdownListByLocation(string locationIds)
        {
            // Coaches for the given locations of the current organisation, mapped straight into a
            // list.
            return (await clConnObj.ExecuteSQLAsync<AssignTaskCoach.WellnessCoachList>("[sWellness].[pGetCoachDropdownListByLocation]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rLocationIds", SqlDbType.NVarChar, locationIds),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
        }

        public Task<DataSet> GetConsultationPopupDetails(ConsultationPopupRequest request)
        {
            // Sends the consultation id as BigInt text with the session organisation; all result
            // sets come back unchanged in the DataSet.
            return Procedure("[sWellness].[pGetConsultationPopupDetails]",
                clConnObj.GetSqlParam("@rConsultationId", SqlDbType.BigInt, request.ConsultationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
        }

        /// <summary>
        /// These widget methods differ only in procedure name and all send the same five Search
        /// parameters, so adding a widget needs only a new procedure and one line like these.
        /// </summary>
        public Task<DataSet> GetTotalMHICategoryCountDetails(WellnessAdminDashboardCommonSearch request) => Search("[sWellness].[pGetTotalMHICategoryCount]", request);

        public Task<DataSet> GetTotalConsultationListLocationwiseDetails(WellnessAdminDashboardCommonSearch request) => Search("[sWellness].[pGetTotalConsultationListLocationwise]", request);

        public Task<DataSet> GetBasedonProgramConsultationDoneDetails(WellnessAdminDashboardCommonSearch request) => Search("[sWellness].[pGetBasedonProgramConsultationDone]", request);

        public Task<DataSet> GetWellnessSessionSubTypeWiseCountDetails(WellnessAdminDashboardCommonSearch request) => Search("[sWellness].[pGetWellnessSessionSubTypeWiseCount]", request);

        public Task<DataSet> GetTransitionOfProgramsBasedOnConsultationDetails(WellnessAdminDashboardCommonSearch request) => Search("[sWellness].[pGetTransitionOfProgramsBasedOnConsultation]", request);

        public Task<DataSet> GetConsultationTransitionBasedOnParameterDetails(WellnessAdminDashboardCommonSearch request) => Search("[sWellness].[pGetConsultationTransitionBasedOnParameter]", request);

        public Task<DataSet> GetWellnessPriorityWiseCountDetails(WellnessAdminDashboardCommonSearch request) => Search("[sWellness].[pGetWellnessPriorityWiseCount]", request);

        public Task<DataSet> GetEmployeeFeedbackByCoachDetails(WellnessAdminDashboardCommonSearch request) => Search("[sWellness].[pGetEmployeeFeedbackByCoach]", request);

        public Task<DataSet> GetTransitionOfPriorityBasedOnConsultationDetails(WellnessAdminDashboardCommonSearch request) => Search("[sWellness].[pGetTransitionOfPriorityBasedOnConsultation]", request);

        public Task<DataSet> GetMonthWiseConsultationCountDetails(WellnessAdminDashboardCommonSearch request) => Search("[sWellness].[pGetMonthWiseConsultationCount]", request);

        public Task<DataSet> GetWellnessAdminDashboardConsultationDataForExport(string locationIds, DateTime fromDate, DateTime toDate, int roundGroupId, long userId)
        {
            // The user id comes from the caller here, while the organisation still comes from the
            // session.
            return Procedure("[sWellness].[pWellnessAdminDashboardConsultationExport]", Period(locationIds, fromDate, toDate, roundGroupId, userId));
        }

        /// <summary>
        /// Parameter set for the search list and the export. Dates go as DateTime values and ids as
        /// text, and the organisation is always the session one.
        /// </summary>
        private SqlParameter[] Period(string locationIds, DateTime fromDate, DateTime toDate, int roundGroupId, long userId)
        {
            return new[]
            {
                clConnObj.GetSqlParam("@rLocationIds", SqlDbType.NVarChar, locationIds),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fromDate),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, toDate),
                clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, roundGroupId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            };
        }

        /// <summary>
        /// Builds the five widget parameters from the request's CSV location and coach ids and its
        /// date range, then runs the named procedure.
        /// </summary>
        private Task<DataSet> Search(string procedure, WellnessAdminDashboardCommonSearch request)
        {
            return Procedure(procedure,
                clConnObj.GetSqlParam("@rLocationIds", SqlDbType.NVarChar, request.LocationIdCSV),
                clConnObj.GetSqlParam("@rCoachIds", SqlDbType.NVarChar, request.CoachIdCSV),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, request.FromDate),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, request.ToDate),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
        }

        /// <summary>
        /// Single place where a named stored procedure is run into a DataSet; every DataSet method
        /// of this class ends here.
        /// </summary>
        private Task<DataSet> Procedure(string procedure, params SqlParameter[] parameters)
        {
            return clConnObj.getDataSetAsync(procedure, CommandType.StoredProcedure, parameters);
        }
    }
}
