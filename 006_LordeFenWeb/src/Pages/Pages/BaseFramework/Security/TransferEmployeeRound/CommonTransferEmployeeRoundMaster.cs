/*
 * Loads round choices and employee rows for moving employees between rounds, and runs the transfer
 * itself through SQL on the connection string given at construction. Each query is scoped to the
 * organisation of the signed-in user, read from SecuritySession. GetRoundList or
 * GetActiveRoundList feed drop-downs, GetEmployeeDetails lists candidates for the chosen source
 * round and location, and TransferEmployeeRound moves the selected ids to the target round. Each
 * method logs any exception through Serilog and returns an empty list or zero instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.SessionHelper;
using System.Data;
using Serilog;
using static LordeFen.Web.Pages.Pages.BaseFramework.Security.TransferEmployeeRound.IndexModel;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TransferEmployeeRound
{
    public class CommonTransferEmployeeRoundMaster
    {
        public readonly IOptions<ConnectionStrings> strConnectionString;
        #region Constructors
        public CommonTransferEmployeeRoundMaster(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            this.strConnectionString = _strConnectionString;

        }
        #endregion

        #region Public Properties
        public clConn clConn
        {
            get
            {
                // A fresh helper is built on every read, so within one method the query call and
                // each GetSqlParam call use separate instances.
                return new clConn(strConnectionString);
            }
        }
        #endregion

        #region GetRoundList
        public async Task<List<SelectListItem>> GetRoundList(int subLocationId, int mainTypeId)
        {
            List<SelectListItem> lstList = new List<SelectListItem>();
            try
            {
               var query = mr.avfr.s;
                // The store location filter is sent only when mainTypeId is 1. For example, with
                // mainTypeId 2 and subLocationId 7 the parameter is 0, not 7. IsObsolete is always
                // sent as false.
                var lp = await clConn.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                 clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                 clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                 clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, mainTypeId == 1 ? subLocationId : 0),
                 clConn.GetSqlParam("@rMainTypeId", SqlDbType.Int, mainTypeId.ToString())
                );
                lstList = lp.ToList();
            }
            catch (Exception ex)
            {
                // On failure the list stays empty, so the caller sees no rounds rather than an
                // error.
                Log.Error(ex, ex.Message);
            }

            return lstList;
        }
        #endregion

        #region GetActiveRoundList
        /// <summary>
        /// Takes the same parameters and falls back the same way as GetRoundList; only the query
        /// text, taken from mr.avfq, differs.
        /// </summary>
        public async Task<List<SelectListItem>> GetActiveRoundList(int subLocationId, int mainTypeId)
        {
            List<SelectListItem> lstList = new List<SelectListItem>();
            try
            {
                var query = mr.avfq.s;
                var lp = await clConn.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text,
                 clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                 clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                 clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, mainTypeId == 1 ? subLocationId : 0),
                 clConn.GetSqlParam("@rMainTypeId", SqlDbType.Int, mainTypeId.ToString())

                );
                lstList = lp.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return lstList;
        }
        #endregion

        #region GetEmployeeDetails
        public async Task<List<TransferEmployee>> GetEmployeeDetails(EmployeeFilter searchEmployee)
        {
            List<IndexModel.TransferEmployee> lstEmployees = new List<TransferEmployee>();
            try
            {
                // A null search code is sent as an empty string, so the procedure always receives
                // a value for @rCode.
                searchEmployee.SearchCode = searchEmployee.SearchCode == null ? "" : searchEmployee.SearchCode;
                var query = "[sExamination].[pTransferEmployeeRoundGet]";
                // Filters on the source side of the filter only: FromSubLocationId and
                // FromRoundId.
                var lp = await clConn.ExecuteSQLAsync<IndexModel.TransferEmployee>(query, CommandType.StoredProcedure,
                 clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                 clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, searchEmployee.FromSubLocationId),
                 clConn.GetSqlParam("@rSetupId", SqlDbType.Int, searchEmployee.FromRoundId.ToString()),
                 clConn.GetSqlParam("@rCode", SqlDbType.NVarChar, searchEmployee.SearchCode)
                );
                lstEmployees = lp.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return lstEmployees;
        }

        #endregion

        #region TransferEmployeeRound
        /// <summary>
        /// employeeIds is passed as one NVarChar value and is not split here. The target comes from
        /// ToSubLocationId and ToRoundId, while FromRoundId names the round being left.
        /// </summary>
        public async Task<int> TransferEmployeeRound(EmployeeFilter searchEmployee, string employeeIds)
        {
            int retval = 0;
            try
            {
                string query = "[sExamination].[pTransferEmployeeRound]";
                var val = await clConn.ExecuteSQLScalarAsync(query, CommandType.StoredProcedure,
                    clConn.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, employeeIds),
                    clConn.GetSqlParam("@rOrgId", SqlDbType.NVarChar, SecuritySession.UserProfile.OrgId.ToString()),
                    clConn.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, searchEmployee.ToSubLocationId.ToString()),
                    clConn.GetSqlParam("@rSetupId", SqlDbType.NVarChar, searchEmployee.ToRoundId.ToString()),
                    clConn.GetSqlParam("@rExaminationType", SqlDbType.Int, searchEmployee.ExaminationType.ToString()),
                    clConn.GetSqlParam("@rFromSetupId", SqlDbType.NVarChar, searchEmployee.FromRoundId.ToString())
                   
                   );
                var output = val;
                // The procedure's scalar becomes the result. A null scalar converts to 0. A value
                // that cannot convert throws, is caught below, and also leaves 0.
                retval = Convert.ToInt32(output);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);


            }

            // Zero means either that the procedure returned zero or that the call failed; the two
            // cases are not told apart here.
            return retval;
        }
        #endregion
    }
}
