/*
 * Supplies data for the wellness coach dashboard: coach and call request lists, non-adherence
 * lists, a full view of one consultation, and DataSets for the search list, widgets and export.
 * Parameter arrays are built by Org, Coaches, Search and Common, each adding the session
 * organisation. They are then passed either to the generic List helper or straight to
 * getDataSetAsync. GetConsultationFullViewData runs one procedure and maps its seven result sets
 * by position into FullViewData through Rows. No exceptions are caught, so database errors reach
 * the caller.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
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
    public class WellnessCoachDashboardDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public WellnessCoachDashboardDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        private clConn clConnObj => new(_strConnectionString);

        /// <summary>
        /// Both coach lists map to WellnessCoachDashboard and use the same Coaches parameters; only
        /// the procedure differs.
        /// </summary>
        public Task<List<WellnessCoachDashboard>> GetCoachDashboardDataList(string doctorIds, DateTime fromDate, DateTime toDate)
        {
            return List<WellnessCoachDashboard>("[sWellness].[pGetCoachDashboardData]", Coaches(doctorIds, fromDate, toDate));
        }

        public Task<List<WellnessCoachDashboard>> GetCallRequestDataList(string doctorIds, DateTime fromDate, DateTime toDate)
        {
            return List<WellnessCoachDashboard>("[sWellness].[pGetCoachCallRequestData]", Coaches(doctorIds, fromDate, toDate));
        }

        /// <summary>
        /// The non-adherence lists take no caller input and are filtered only by the session
        /// organisation.
        /// </summary>
        public Task<List<NonAdherenceData>> GetNonAdherenceDataList()
        {
            return List<NonAdherenceData>("[sWellness].[pGetNonAdherenceData]", Org());
        }

        public Task<List<NonAdherenceTask>> GetNonAdherenceTaskDataList()
        {
            return List<NonAdherenceTask>("[sWellness].[pGetNonAdherenceTaskData]", Org());
        }

        public async Task<FullViewData> GetConsultationFullViewData(long consultationId)
        {
            // No organisation parameter is sent; the consultation id alone selects the data.
            DataSet ds = await clConnObj.getDataSetAsync("[sWellness].[pGetConsultationFullViewData]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rConsultationId", SqlDbType.BigInt, consultationId.ToString()));
            // Result sets are read by position, so the procedure must return them in this order:
            // employee, vitals, tests, tasks, questions and answers, notes, surveys. A missing set
            // gives an empty list, and employeeDetails is null when table 0 is absent or empty.
            return new FullViewData
            {
                employeeDetails = Rows<EmployeeDetails>(ds, 0).FirstOrDefault(),
                vitalDetails = Rows<VitalDetails>(ds, 1),
                testDetails = Rows<TestDetails>(ds, 2),
                taskDetails = Rows<TaskDetails>(ds, 3),
                qnaDetails = Rows<QNADetails>(ds, 4),
                consultationNoteDetails = Rows<ConsultationNoteDetails>(ds, 5),
                surveyDetails = Rows<SurveyDetails>(ds, 6)
            };
        }

        public Task<DataSet> GetWellnessCoachDashboardSearchList(string doctorIds, DateTime fromDate, DateTime toDate, int roundGroupId, string locationIds, long userId)
        {
            // The search list and the export share the Search parameter set, so both see the same
            // filters.
            return clConnObj.getDataSetAsync("[sWellness].[pWellnessCoachDashboardSearchList]", CommandType.StoredProcedure, Search(locationIds, doctorIds, fromDate, toDate, roundGroupId, userId));
        }

        public Task<DataSet> GetConsultationListBasedOnVisitPurposeDetails(WellnessAdminDashboardCommonSearch input)
        {
            return clConnObj.getDataSetAsync("[sWellness].[pGetConsultationListBasedOnVisitPurpose]", CommandType.StoredProcedure, Common(input));
        }

        public Task<DataSet> GetConsultationListBasedOnEmployeeTypeDetails(WellnessAdminDashboardCommonSearch input)
        {
            return clConnObj.getDataSetAsync("[sWellness].[pGetConsultationListBasedOnEmployeeType]", CommandType.StoredProcedure, Common(input));
        }

        public Task<DataSet> GetWellnessCoachDashboardConsultationDataForExport(string locationIds, string doctorIds, DateTime fromDate, DateTime toDate, int roundGroupId, long userId)
        {
            return clConnObj.getDataSetAsync("[sWellness].[pWellnessCoachDashboardConsultationExport]", CommandType.StoredProcedure, Search(locationIds, doctorIds, fromDate, toDate, roundGroupId, userId));
        }

        /// <summary>
        /// Parameter set holding only the session organisation.
        /// </summary>
        private SqlParameter[] Org() => new[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) };

        /// <summary>
        /// Doctor ids as one NVarChar string, plus the date range and the organisation.
        /// </summary>
        private SqlParameter[] Coaches(string doctorIds, DateTime fromDate, DateTime toDate) => new[]
        {
            clConnObj.GetSqlParam("@rDoctorIds", SqlDbType.NVarChar, doctorIds),
            clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fromDate),
            clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, toDate),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
        };

        /// <summary>
        /// The fullest set: locations, doctors, dates, round group, the caller's user id and the
        /// session organisation.
        /// </summary>
        private SqlParameter[] Search(string locationIds, string doctorIds, DateTime fromDate, DateTime toDate, int roundGroupId, long userId) => new[]
        {
            clConnObj.GetSqlParam("@rLocationIds", SqlDbType.NVarChar, locationIds),
            clConnObj.GetSqlParam("@rDoctorIds", SqlDbType.NVarChar, doctorIds),
            clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fromDate),
            clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, toDate),
            clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, roundGroupId.ToString()),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
        };

        /// <summary>
        /// Built from the request's CSV fields; these are the same five parameters the admin
        /// dashboard sends to its widgets.
        /// </summary>
        private SqlParameter[] Common(WellnessAdminDashboardCommonSearch input) => new[]
        {
            clConnObj.GetSqlParam("@rLocationIds", SqlDbType.NVarChar, input.LocationIdCSV),
            clConnObj.GetSqlParam("@rCoachIds", SqlDbType.NVarChar, input.CoachIdCSV),
            clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, input.FromDate),
            clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, input.ToDate),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
        };

        /// <summary>
        /// Runs a procedure and materialises the mapped rows into a list.
        /// </summary>
        private async Task<List<T>> List<T>(string procedure, SqlParameter[] parameters)
        {
            return (await clConnObj.ExecuteSQLAsync<T>(procedure, CommandType.StoredProcedure, parameters)).ToList();
        }

        /// <summary>
        /// Converts one result set into a list of T. A null DataSet or an index past the last table
        /// yields an empty list; for example, index 6 against 5 tables returns empty.
        /// </summary>
        private List<T> Rows<T>(DataSet ds, int index) where T : new()
        {
            if (ds == null || ds.Tables.Count <= index)
                return new List<T>();
            var single = new DataSet();
            // The table is copied because a DataTable can belong to only one DataSet, and adding
            // the original here would throw; the source DataSet is left untouched.
            single.Tables.Add(ds.Tables[index].Copy());
            return clConnObj.DataSetToList<T>(single);
        }
    }
}
