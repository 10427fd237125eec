/*
 * Reads and saves monthly task assignments for wellness coaches through stored procedures in the
 * sWellness schema. The dropdown and list readers each run one procedure, log any exception and
 * return an empty list instead. BulkInsertUpdateWellnessCoachTaskAssignment packs every model into
 * a table-valued parameter, sends them in one call, lets exceptions reach the caller and returns
 * the procedure's @Result output.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using static LordeFen.Core.Business.WellnessBE.ProgramBE.AssignTaskCoach;
using Serilog;
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using System.Data;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class AssignTaskCoachWiseDA
    {
        private IOptions<ConnectionStrings> _strConnectionString;
        public AssignTaskCoachWiseDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Returns a new clConn on every read, built from the injected connection options.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }

        }
        private const string _pBulkInsertUpdateWellnessCoachTaskAssignment = "[sWellness].[pBulkInsertUpdateWellnessCoachTaskAssignment]";
        private const string _pGetWellnessCoachTaskAssignmentList = "[sWellness].[pGetWellnessCoachTaskAssignmentList]";
        private const string _pGetWellnessCoachDropdownList = "[sWellness].[pGetWellnessCoachDropdownList]";
        /// <summary>
        /// Returns the coach rows for one store location; an empty list means either no rows or a
        /// logged failure.
        /// </summary>
        public async Task<List<WellnessCoachList>> GetCoachDropdownList(int StoreLocationId)
        {
            List<WellnessCoachList> wellnesscoachDDList = new List<WellnessCoachList>();
            try
            {
                wellnesscoachDDList = (await clConnObj.ExecuteSQLAsync<WellnessCoachList>(_pGetWellnessCoachDropdownList, System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return wellnesscoachDDList;
        }
        private const string _pGetYearDropdown = "[sWellness].[pGetYearDropdown]";
        /// <summary>
        /// Takes no parameters; the year list comes wholly from the procedure, and the month list
        /// below works the same way.
        /// </summary>
        public async Task<List<SelectListItem>> GetYearDropdown()
        {
            List<SelectListItem> yearDropdownList = new List<SelectListItem>();
            try
            {
                yearDropdownList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(_pGetYearDropdown, System.Data.CommandType.StoredProcedure)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return yearDropdownList;
        }
        private const string _pGetMonthDropdown = "[sWellness].[pGetMonthDropdown]";
        public async Task<List<SelectListItem>> GetMonthDropdown()
        {
            List<SelectListItem> monthDropdownList = new List<SelectListItem>();
            try
            {
                monthDropdownList = (await clConnObj.ExecuteSQLAsync<SelectListItem>(_pGetMonthDropdown, System.Data.CommandType.StoredProcedure)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return monthDropdownList;
        }
        public async Task<List<WellnessCoachTaskAssignmentList>> GetWellnessCoachTaskAssignmentList(WellnessCoachTaskAssignmentRequest request)
        {
            List<WellnessCoachTaskAssignmentList> wellnessCoachTaskAssignmentList = new List<WellnessCoachTaskAssignmentList>();
            try
            {
                // Coach id, year and month are passed as strings, typed BigInt, SmallInt and
                // TinyInt for the procedure.
                wellnessCoachTaskAssignmentList = (await clConnObj.ExecuteSQLAsync<WellnessCoachTaskAssignmentList>(_pGetWellnessCoachTaskAssignmentList, System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@DoctorEmployeeId", SqlDbType.BigInt, request.DoctorEmployeeId.ToString()),
                clConnObj.GetSqlParam("@AssignedTaskYear", SqlDbType.SmallInt, request.AssignedTaskYear.ToString()),
                clConnObj.GetSqlParam("@AssignedTaskMonth", SqlDbType.TinyInt, request.AssignedTaskMonth.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return wellnessCoachTaskAssignmentList;
        }
        public async Task<int> BulkInsertUpdateWellnessCoachTaskAssignment(List<WellnessCoachTaskAssignmentModel> requestParam)
        {
            // The output parameter is kept in this list so its value can be read back by name
            // after the call completes.
            var parameters = new List<SqlParameter> { new SqlParameter { ParameterName = "@Result", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output } };
            // Column order and types here must line up with the values passed to Rows.Add below,
            // which are matched by position.
            DataTable taskAssignmentList = new DataTable();
            taskAssignmentList.Columns.Add("Id", typeof(int));
            taskAssignmentList.Columns.Add("DoctorEmployeeId", typeof(long));
            taskAssignmentList.Columns.Add("AssignedTaskYear", typeof(short));
            taskAssignmentList.Columns.Add("AssignedTaskMonth", typeof(byte));
            taskAssignmentList.Columns.Add("AssignedTask", typeof(short));
            taskAssignmentList.Columns.Add("IsObsolete", typeof(bool));
            taskAssignmentList.Columns.Add("CreatedUserId", typeof(long));
            foreach (var Obj in requestParam)
            {
                // A model without an Id is written as DBNull.Value in the Id column of the table
                // sent to the procedure.
                taskAssignmentList.Rows.Add(Obj.Id == null ? (object)DBNull.Value : Obj.Id, Obj.DoctorEmployeeId, Obj.AssignedTaskYear, Obj.AssignedTaskMonth,
                    Obj.AssignedTask, Obj.IsObsolete, Obj.CreatedUserId);
            }
            // Structured with TypeName sends the DataTable as a table-valued parameter of the
            // named sWellness table type.
            SqlParameter tableparam = new SqlParameter("@TaskAssignmentList", SqlDbType.Structured)
            {
                TypeName = "[sWellness].[tWellnessCoachTaskAssignmentTableType]",
                Value = taskAssignmentList
            };
            parameters.Add(tableparam);
            try
            {
                await clConnObj.ExecuteNonQueryStoredProcedureAsync(_pBulkInsertUpdateWellnessCoachTaskAssignment, parameters);
            }
            catch (Exception)
            {
                // Rethrown unchanged, so unlike the readers in this class a failed save is not
                // logged here and surfaces to the caller.
                throw;
            }
            // Reads @Result back from the same parameter list; Convert.ToInt32 turns its boxed
            // value into the return value.
            return Convert.ToInt32(parameters.First(p => p.ParameterName == "@Result").Value);
        }
    }


}
