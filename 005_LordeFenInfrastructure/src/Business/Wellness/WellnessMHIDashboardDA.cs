/*
 * Serves the employee side of the wellness MHI dashboard: dashboard rows, health parameters, daily
 * tasks, consultation history and documents, and saving task progress. These methods take the
 * organisation and employee from their input objects rather than from a session. Several read
 * methods wrap their rows in an output object. Its StatusCode is 1 with "Success" when data came
 * back and 3 with "No Record Found" otherwise. Exceptions are not caught here, so database errors
 * reach the caller.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.WellnessBE.MHIBE;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class WellnessMHIDashboardDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration _configuration;
        private readonly IOptions<AppSettings> _appSettings;

        public WellnessMHIDashboardDA(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration, IOptions<AppSettings> appSettings)
        {
            _strConnectionString = strConnectionString;
            _configuration = configuration;
            _appSettings = appSettings;
        }

        private clConn clConnObj => new(_strConnectionString);

        public async Task<EmployeeDashboardDetailsOut> getEmployeeMHIDashboard(StoreLocationListIn input)
        {
            // Employee, organisation and flag all come from the input and are sent as text.
            var rows = (await clConnObj.ExecuteSQLAsync<EmployeeDashboardDetails>("[sWellness].[pGetEmployeeMHIDashboard]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, input.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, input.OrgId.ToString()),
                clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, input.Flag.ToString()))).ToList();
            // Any row at all gives 1 and Success; an empty result gives 3 and No Record Found,
            // with the empty list still attached.
            return new EmployeeDashboardDetailsOut
            {
                StatusCode = rows.Count > 0 ? 1 : 3,
                StatusMessage = rows.Count > 0 ? "Success" : "No Record Found",
                EmployeeDashboardDetailOut = rows
            };
        }

        public async Task<EmployeeHealthParameterDetailsOut> getEmployeeHealthDataList(StoreLocationListIn input)
        {
            DataSet ds = await clConnObj.getDataSetAsync("[sWellness].[pGetEmployeeHealthParameterDetails]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, input.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, input.OrgId.ToString()),
                clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, input.Flag.ToString()));
            // Table 0 holds the dashboard details; if it is absent, Rows returns an empty list.
            var details = Rows<EmployeeDashboardDetails>(ds, 0);
            // Table 1 holds the health parameters, again empty when that table is absent.
            var parameters = Rows<HealthParameterModel>(ds, 1);
            // The status counts rows of both tables together, so 0 details and 2 parameters still
            // give 1 and Success; only both empty gives 3.
            return new EmployeeHealthParameterDetailsOut
            {
                StatusCode = details.Count + parameters.Count > 0 ? 1 : 3,
                StatusMessage = details.Count + parameters.Count > 0 ? "Success" : "No Record Found",
                EmployeeDashboardDetailOut = details,
                HealthParameterListCategory = parameters
            };
        }

        public async Task<List<EmployeeDailyTaskDetail>> GetEmployeeDailyTaskDetailList(StoreLocationListIn input)
        {
            return (await clConnObj.ExecuteSQLAsync<EmployeeDailyTaskDetail>("[sWellness].[pGetEmployeeDailyTaskDetail]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, input.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, input.OrgId.ToString()))).ToList();
        }

        public async Task<bool> SaveEmployeeTaskTrack(SaveEmployeeTaskTrackRequest request)
        {
            // The task list is sent as one JSON string in a single NVarChar parameter. A null list
            // is serialised as an empty JSON array, so the procedure always receives an array.
            int rows = await clConnObj.ExecuteDMLSQLAsync("[sWellness].[pSaveEmployeeTaskTrack]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, request.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rTaskDate", SqlDbType.DateTime, request.TaskDate),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, request.UserId.ToString()),
                clConnObj.GetSqlParam("@rTaskListJson", SqlDbType.NVarChar, JsonConvert.SerializeObject(request.TaskList ?? new List<EmployeeTaskTrackItem>())));
            // Any nonzero affected-row count, including a negative one, is reported as saved; only
            // zero returns false.
            return rows != 0;
        }

        public async Task<EmployeeConsultationDetail> GetEmployeeConsultationDetail(long consultationId)
        {
            DataSet ds = await clConnObj.getDataSetAsync("[sWellness].[pGetEmployeeConsultationDetail]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rConsultationId", SqlDbType.BigInt, consultationId.ToString()));
            // Found only when the first table exists and has at least one row; any other tables
            // are ignored.
            bool found = ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0;
            // Result is the first table rendered as a JSON array, or null when nothing was found.
            return new EmployeeConsultationDetail
            {
                StatusCode = found ? 1 : 3,
                StatusMessage = found ? "Success" : "No Record Found",
                Result = found ? clConnObj.DataTableToJSONArray(ds.Tables[0], false) : null
            };
        }

        public async Task<ConsultationList> GetEmployeeConsultationList(long employeeId)
        {
            var rows = (await clConnObj.ExecuteSQLAsync<EmployeeConsultationListOut>("[sWellness].[pGetEmployeeConsultationList]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString()))).ToList();
            return new ConsultationList
            {
                StatusCode = rows.Count > 0 ? 1 : 3,
                StatusMessage = rows.Count > 0 ? "Success" : "No Record Found",
                EmployeeConsultationListOut = rows
            };
        }

        public async Task<List<WellnessConsultationDocuments>> GetConsultationDocuments(EmployeeConsultationDetailIn input)
        {
            // Documents are selected by consultation, employee and organisation together, all
            // taken from the input.
            return (await clConnObj.ExecuteSQLAsync<WellnessConsultationDocuments>("[sWellness].[pGetConsultationDocuments]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rConsultationId", SqlDbType.BigInt, input.ConsultationId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, input.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, input.OrgId.ToString()))).ToList();
        }

        /// <summary>
        /// Same approach as the coach dashboard helper: it bounds-checks the index and copies the
        /// table into its own DataSet before mapping, since a DataTable cannot be added to a second
        /// DataSet.
        /// </summary>
        private List<T> Rows<T>(DataSet ds, int index) where T : new()
        {
            if (ds == null || ds.Tables.Count <= index)
                return new List<T>();
            var single = new DataSet();
            single.Tables.Add(ds.Tables[index].Copy());
            return clConnObj.DataSetToList<T>(single);
        }
    }
}
