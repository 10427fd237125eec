/*
 * Loads the hospitalisation intimation dashboard, its doctor view and the review logs by ticket
 * state from stored procedures. Every call here sends the same seven filters built by
 * DashboardParameters, taken from either a dashboard request or a review request. Failures in the
 * list method and in the DataSet helper are logged with Serilog and become an empty list or an
 * empty DataSet. Callers then see no rows instead of an exception. The general review log is
 * handed to HospitalizationReviewDB with the same settings.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Business.Support.ClaimIntimationDA
{
    /// <summary>
    /// The hospitalisation intimation dashboard: its intimation list, the doctors' lists and the review logs by ticket state.
    /// </summary>
    public class HospitalizationIntimationDashboardDB
    {
        /// <summary>
        /// Connection settings for each clConn built here, also passed on to
        /// HospitalizationReviewDB.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Used only to build HospitalizationReviewDB.
        /// </summary>
        private readonly IConfiguration _Configuration;

        public HospitalizationIntimationDashboardDB(IOptions<ConnectionStrings> strConnectionString, IConfiguration Configuration)
        {
            _strConnectionString = strConnectionString;
            _Configuration = Configuration;
        }

        /// <summary>
        /// A new clConn on every read, including each parameter built in DashboardParameters.
        /// </summary>
        private clConn clConnObj => new(_strConnectionString);

        public async Task<List<HospitalizationIntimationDashboard>> HospitalizationIntimationDashboardListGet(HospitalizationIntimationDashboard request)
        {
            List<HospitalizationIntimationDashboard> list = new List<HospitalizationIntimationDashboard>();
            try
            {
                // The seven dashboard filters, with the rows copied into a list.
                list = (await clConnObj.ExecuteSQLAsync<HospitalizationIntimationDashboard>("[sHospitalization].[pIntimationDashboardListGet]", CommandType.StoredProcedure,
                    DashboardParameters(request.OrgId, request.DoctorId, request.StatusId, request.SectorId, request.CompanyId, request.LocationId, request.DepartmentId))).ToList();
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown. The list stays empty, so to the caller a
                // failure looks like no matching intimations.
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        public Task<DataSet> GetDoctorHospitalizationListForDashboard(HospitalizationIntimationDashboard request)
        {
            // Uses the same filters as the list, but returns every result table through the
            // DataSet helper.
            return DataSet("[sHospitalization].[pDoctorHospitalizationDashboardListGet]",
                DashboardParameters(request.OrgId, request.DoctorId, request.StatusId, request.SectorId, request.CompanyId, request.LocationId, request.DepartmentId));
        }

        public Task<DataSet> hospitalizationReviewLogGet(HospitalizationReview request)
        {
            // Not routed through the DataSet helper, so any errors are not caught in this class.
            return new HospitalizationReviewDB(_strConnectionString, _Configuration).hospitalizationReviewLogGet(request);
        }

        public Task<DataSet> hospitalizationClosedticketDetailsReviewLogGet(HospitalizationReview request)
        {
            return DataSet("[sHospitalization].[pClosedTicketDetailsReviewLogGet]", ReviewParameters(request));
        }

        public Task<DataSet> hospitalizationOpenandNewticketDetailsReviewLogGet(HospitalizationReview request)
        {
            return DataSet("[sHospitalization].[pOpenAndNewTicketDetailsReviewLogGet]", ReviewParameters(request));
        }

        public Task<DataSet> hospitalizationNewticketDetailsReviewLogGet(HospitalizationReview request)
        {
            return DataSet("[sHospitalization].[pNewTicketDetailsReviewLogGet]", ReviewParameters(request));
        }

        public Task<DataSet> hospitalizationDoctorticketDetailsReviewLogGet(HospitalizationReview request)
        {
            return DataSet("[sHospitalization].[pDoctorTicketDetailsReviewLogGet]", ReviewParameters(request));
        }

        public Task<DataSet> hospitalizationUnattendedticketLogGet(HospitalizationReview request)
        {
            return DataSet("[sHospitalization].[pUnattendedTicketLogGet]", ReviewParameters(request));
        }

        /// <summary>
        /// A review request carries the same seven filter fields, mapped one to one.
        /// </summary>
        private SqlParameter[] ReviewParameters(HospitalizationReview request)
        {
            return DashboardParameters(request.OrgId, request.DoctorId, request.StatusId, request.SectorId, request.CompanyId, request.LocationId, request.DepartmentId);
        }

        /// <summary>
        /// Numeric filters are sent as strings, and null text filters as empty strings. For
        /// example, orgId 3 goes as "3" and a null sectorId as "".
        /// </summary>
        private SqlParameter[] DashboardParameters(short orgId, long doctorId, int statusId, string sectorId, string companyId, string locationId, string departmentId)
        {
            return new[]
            {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId.ToString()),
                clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, doctorId.ToString()),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, statusId.ToString()),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, sectorId ?? ""),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.NVarChar, companyId ?? ""),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, locationId ?? ""),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.NVarChar, departmentId ?? "")
            };
        }

        /// <summary>
        /// Shared runner for the DataSet procedures. It starts from an empty DataSet so that a
        /// failed call still returns one, with no tables.
        /// </summary>
        private async Task<DataSet> DataSet(string procedure, SqlParameter[] parameters)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync(procedure, CommandType.StoredProcedure, parameters);
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, and the empty DataSet is returned.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
    }
}
