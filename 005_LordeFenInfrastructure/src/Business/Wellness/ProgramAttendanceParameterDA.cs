/*
 * Reads and writes the parameters attached to wellness programs: pick lists of programs, of test
 * and general masters and of their details, the program's parameter rows, adding and deleting a
 * parameter, and an attendance export DataSet. The pick-list reads go through ListItems, which
 * logs any exception and returns an empty list, so to callers a failure looks the same as empty
 * data. Writes report their outcome by codes: -101 for a failed add, and an "Id"/"Tempvalue"
 * dictionary for a delete. The pick lists take the org id from the session profile, while the
 * parameter list and the add take it from their arguments.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.Enums;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class ProgramAttendanceParameterDA
    {
        private IOptions<ConnectionStrings> _strConnectionString { get; set; }

        /// <summary>
        /// Every read of this property builds a fresh clConn from the stored options, so the
        /// GetSqlParam calls and the execute call in one statement each use a separate instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        const string _pListProgramMaster = "[sWellness].[pListProgramMasterDropDown]";
        const string _pListProgramParameter = "[sWellness].[pListProgramParameter]";
        const string _pAddProgramParameter = "[sWellness].[pAddProgramParameter]";
        const string _pDeleteProgramParameter = "[sWellness].[pDeleteProgramParameter]";
        const string _pListParameterTestMaster = "[sWellness].[pListParameterTestMaster]";
        const string _pListParameterGeneralMaster = "[sWellness].[pListParameterGeneralMaster]";
        const string _pListParameterTestDetail = "[sWellness].[pListParameterTestDetail]";
        const string _pListParameterGeneralDetail = "[sWellness].[pListParameterGeneralDetail]";
        const string _pGetProgramAttendanceExport = "[sWellness].[pGetProgramAttendanceExport]";

        public ProgramAttendanceParameterDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        public async Task<List<SelectListItem>> GetProgramMasterList()
        {
            return await ListItems(_pListProgramMaster,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
        }

        /// <summary>
        /// The kinds of program parameter, one item per member of ProgramParameterType.
        /// </summary>
        public List<SelectListItem> LoadAttendanceDropdown()
        {
            // Items appear in the order written here. Value holds the numeric enum value as text,
            // and Text holds the member name.
            return new[] { ProgramParameterType.Vital, ProgramParameterType.General, ProgramParameterType.Test }
                .Select(x => new SelectListItem { Value = ((int)x).ToString(), Text = x.ToString() }).ToList();
        }

        public async Task<List<ProgramParameterViewModel>> GetProgramParameterAllList(ProgramParameterViewModel programParameter)
        {
            // Starts as an empty list, so a logged failure returns no rows instead of null.
            List<ProgramParameterViewModel> parameters = new List<ProgramParameterViewModel>();
            try
            {
                parameters = (await clConnObj.ExecuteSQLAsync<ProgramParameterViewModel>(_pListProgramParameter,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rProgramId", SqlDbType.BigInt, programParameter.ProgramId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, programParameter.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return parameters;
        }

        public int CreateProgramAttendanceParameter(ProgramParameter programParameter)
        {
            int result = 0;
            try
            {
                // Blocks on the task's Result, so errors arrive wrapped in an AggregateException,
                // which the catch below still handles. The scalar goes through Convert.ToInt32: a
                // null result gives 0, while a non-numeric one throws and ends as -101.
                result = Convert.ToInt32(clConnObj.ExecuteSQLScalarAsync(_pAddProgramParameter,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, programParameter.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rProgramId", SqlDbType.BigInt, programParameter.ProgramId.ToString()),
                    clConnObj.GetSqlParam("@rParameterTypeId", SqlDbType.SmallInt, programParameter.ParameterTypeId.ToString()),
                    clConnObj.GetSqlParam("@rParameterSourceId", SqlDbType.BigInt, programParameter.ParameterSourceId.ToString()),
                    clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, programParameter.OrderIndex.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, programParameter.CreatedUserId.ToString())).Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // -101 marks any failure and stays distinct from the 0 that a null scalar gives.
                result = -101;
            }
            return result;
        }

        /// <summary>
        /// Id "1" marks a deleted row and "2" a failure; Tempvalue carries the message to show.
        /// </summary>
        public async Task<IDictionary<string, string>> DeleteProgramParameterData(int id)
        {
            try
            {
                int result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pDeleteProgramParameter,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString())));
                // A result of 0, a negative value, or a null scalar converted to 0 all fall
                // through to the failure dictionary below, as does any logged exception.
                if (result > 0)
                {
                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Record Deleted" } };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error on Deletion" } };
        }

        public async Task<List<SelectListItem>> GetTestMasterList()
        {
            return await ListItems(_pListParameterTestMaster,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
        }

        public async Task<List<SelectListItem>> GetGeneralMasterList()
        {
            return await ListItems(_pListParameterGeneralMaster,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
        }

        public List<SelectListItem> GetTestDetail(int masterId)
        {
            // Runs synchronously by blocking on the task's Result. Because ListItems swallows
            // errors, a database failure gives an empty list rather than an exception.
            return ListItems(_pListParameterTestDetail,
                clConnObj.GetSqlParam("@rMasterId", SqlDbType.Int, masterId.ToString())).Result;
        }

        public async Task<List<SelectListItem>> GetTestParameterList(int masterId)
        {
            // Reads the general-detail procedure for the given master id.
            return await ListItems(_pListParameterGeneralDetail,
                clConnObj.GetSqlParam("@rMasterId", SqlDbType.Int, masterId.ToString()));
        }

        public async Task<DataSet> GetProgramAttendanceListForExport(ProgramAttendanceIn programAttendance)
        {
            DataSet dataSet = new DataSet();
            try
            {
                // The program date is sent as a "yyyy-MM-dd" string, so any time part is dropped,
                // and a missing date passes null to GetSqlParam. The bit flag is sent as the text
                // of the bool.
                dataSet = await clConnObj.getDataSetAsync(_pGetProgramAttendanceExport, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, programAttendance.ProgramId),
                    clConnObj.GetSqlParam("@rProgramDate", SqlDbType.DateTime, programAttendance.ProgramDate?.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rViewParameterDetails", SqlDbType.Bit, programAttendance.ViewParameterDetails.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On failure, the empty DataSet created above is returned with no tables.
            return dataSet;
        }

        /// <summary>
        /// Shared by the pick-list reads: it runs the named procedure with the given parameters and
        /// maps each row to a SelectListItem. Any exception is logged, and an empty list is
        /// returned instead.
        /// </summary>
        private async Task<List<SelectListItem>> ListItems(string procedure, params SqlParameter[] parameters)
        {
            List<SelectListItem> items = new List<SelectListItem>();
            try
            {
                items = (await clConnObj.ExecuteSQLAsync<SelectListItem>(procedure, CommandType.StoredProcedure, parameters)).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return items;
        }
    }
}
