/*
 * Reads an employee's wellness history records from the database. Each public method runs one
 * stored procedure in the sWellness schema, passing the search object's EmployeeId as a BigInt
 * parameter, and maps the returned rows to that method's result type as a list. The injected
 * connection options are the only state the methods share. Every method logs an error through
 * Serilog and rethrows it unchanged.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class MHIEmployeeCommonDetailDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public MHIEmployeeCommonDetailDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn from the stored options on every read. Each method below therefore
        /// creates two instances: one to run the procedure and one to build its parameter.
        /// </summary>
        private clConn ClConnObj => new clConn(_strConnectionString);

        const string _pListPastProgramForEmployee = "[sWellness].[pListPastProgramForEmployee]";
        /// <summary>
        /// EmployeeId is passed to GetSqlParam as text and typed there as BigInt. The awaited
        /// sequence is copied into a List with ToList, so the caller can enumerate it more than
        /// once.
        /// </summary>
        public async Task<List<EmployeePastProgram>> ListPastProgramForEmployee(MHIEmployeeCommonSearch mHIEmployeeCommonSearch)
        {
            try
            {
                return (await ClConnObj.ExecuteSQLAsync<EmployeePastProgram>(_pListPastProgramForEmployee,
                    CommandType.StoredProcedure,
                    ClConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, mHIEmployeeCommonSearch.EmployeeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // A bare throw rethrows the same exception object with its stack trace kept, so
                // callers see the original database error after it has been logged.
                throw;
            }
        }

        const string _pListAssignedEmployeeTask = "[sWellness].[pListAssignedEmployeeTask]";
        public async Task<List<EmployeeAssignedTask>> ListAssignedEmployeeTask(MHIEmployeeCommonSearch mHIEmployeeCommonSearch)
        {
            try
            {
                return (await ClConnObj.ExecuteSQLAsync<EmployeeAssignedTask>(_pListAssignedEmployeeTask,
                    CommandType.StoredProcedure,
                    ClConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, mHIEmployeeCommonSearch.EmployeeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

        const string _pListEmployeeEncounterNotes = "[sWellness].[pListEmployeeEncounterNotes]";
        public async Task<List<EmployeeEncounterNotes>> ListEmployeeEncounterNotes(MHIEmployeeCommonSearch mHIEmployeeCommonSearch)
        {
            try
            {
                return (await ClConnObj.ExecuteSQLAsync<EmployeeEncounterNotes>(_pListEmployeeEncounterNotes,
                    CommandType.StoredProcedure,
                    ClConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, mHIEmployeeCommonSearch.EmployeeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

        const string _pListEmployeeConsultionHistory = "[sWellness].[pListEmployeeConsultionHistory]";
        public async Task<List<EmployeeConsultionHistory>> ListEmployeeConsultionHistory(MHIEmployeeCommonSearch mHIEmployeeCommonSearch)
        {
            try
            {
                return (await ClConnObj.ExecuteSQLAsync<EmployeeConsultionHistory>(_pListEmployeeConsultionHistory,
                    CommandType.StoredProcedure,
                    ClConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, mHIEmployeeCommonSearch.EmployeeId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
    }
}
