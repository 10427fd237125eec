using System.Data;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using Serilog;

namespace LordeFen.Infrastructure.Application.SearchDA
{
    /// <summary>
    /// Finds employees (and other participants) by code, name, mobile number, date of birth and
    /// location for the search boxes of the examination, OPD and pandemic screens.
    /// </summary>
    public class EmployeeSearchDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public EmployeeSearchDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// An empty list when nothing matches or the query fails.
        /// </summary>
        public async Task<List<EmployeeSearch>> GetEmployeeDetails(EmployeeSearch search)
        {
            try
            {
                var response = await clConnObj.ExecuteSQLAsync<EmployeeSearch>("[sCommon].[pEmployeeSearchGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, search.EmployeeCode),
                    clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, search.FirstName),
                    clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, search.LastName),
                    clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, search.MiddleName),
                    clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, search.MobileNumber),
                    clConnObj.GetSqlParam("@rDOB", SqlDbType.VarChar, Common.ConvertDateToString(search.DOB == DateTime.MinValue ? new DateTime(1900, 1, 1) : search.DOB)),
                    clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.Int, search.EmployeeLocationId),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, search.ParticipantSourceTypeId),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, search.OrgId),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, search.DepartmentId),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, search.EmployeeId),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, search.EmployeeStoreLocationId),
                    clConnObj.GetSqlParam("@rIsIndividualWithOpd", SqlDbType.Bit, search.IsIndividualWithOpd.ToString()));
                return response.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new List<EmployeeSearch>();
            }
        }

        /// <summary>
        /// The same search for the pandemic case register.
        /// </summary>
        public Task<List<EmployeeSearch>> GetEmployeeDetailsPandemic(EmployeeSearch search)
        {
            return GetEmployeeDetails(search);
        }

        /// <summary>
        /// The examination made from a provider appointment (its type, setup and employee), to file the appointment's report with it; empty when none.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.Support.HealthCheckupBE.ProviderAppointment>> GetAppointmentIdForexaminationUpload(long providerAppointmentId)
        {
            var response = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.Support.HealthCheckupBE.ProviderAppointment>("[sSupport].[pProviderAppointmentExaminationGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, (object)providerAppointmentId));
            return response?.ToList() ?? new List<LordeFen.Core.Business.Support.HealthCheckupBE.ProviderAppointment>();
        }
    }
}
