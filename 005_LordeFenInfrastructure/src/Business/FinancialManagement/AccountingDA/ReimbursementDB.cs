/*
 * Stores and reads reimbursement claims through sAccounting stored procedures called via clConn. A
 * claim is saved in two steps. First, CreateReimbursement writes the header. Then, if that returns
 * a positive id, CreateReimbursementDetail writes each detail line against that id. Two query
 * methods fetch header or detail rows by store location, id, date range and employee code. Other
 * methods return the reimbursement type list and remove a record by id. Procedure names are kept
 * as constants, and every method logs failures with Serilog before rethrowing them.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.FinancialManagement.AccountingDA
{
    public class ReimbursementDB
    {
        #region Constructor

        readonly IOptions<ConnectionStrings> strConnectionString;
        public ReimbursementDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        #endregion

        /// <summary>
        /// A new clConn is built on every access, so each GetSqlParam and Execute call in a method
        /// uses its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// These procedure names are shared by the methods below; the type-list method uses its own
        /// local, bracketed name instead.
        /// </summary>
        private const string _ReimbursementAdd = "sAccounting.pReimbursementAdd";
        private const string _ReimbursementDetailAdd = "sAccounting.pReimbursementDetailAdd";
        private const string _ReimbursementGet = "sAccounting.pReimbursementGet";
        private const string _ReimbursementDetailGet = "sAccounting.pReimbursementDetailGet";
        private const string _RecordRemove = "sAccounting.pReimbursementDelete";

        /// <summary>
        /// Returns the header id only when both steps give a positive value, and -1 otherwise. For
        /// example, if the header call returns "57" and the last detail call returns 3, the method
        /// returns 57. If the detail list is empty, the detail step returns 0, so the result is -1
        /// even though the header call completed.
        /// </summary>
        public async Task<Int64> CreateReimbursement(int StoreLocationId, List<Reimbursement> ReimburstmentListData, Reimbursement ReimbursementData)
        {

            Int64 Result = 0;
            Int64 innerresult = 0;
            try
            {
                // The header fields, including StoreLocationId, come from ReimbursementData; the
                // StoreLocationId argument is only forwarded to the detail step. Dates are sent as
                // yyyy-MM-dd text, so no time of day reaches the procedure.
                string ReimbursementDataresult = await clConnObj.ExecuteSQLScalarAsync(_ReimbursementAdd, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ReimbursementData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, ReimbursementData.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ReimbursementData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ReimbursementData.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ReimbursementData.ToDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rTotalAmount", SqlDbType.Decimal, ReimbursementData.TotalAmount.ToString()),
                    clConnObj.GetSqlParam("@rApprovalAmount", SqlDbType.Decimal, ReimbursementData.ApprovalAmount.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ReimbursementData.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rAddress", SqlDbType.VarChar, ReimbursementData.DoctorAddress),
                    clConnObj.GetSqlParam("@rDoctorName", SqlDbType.VarChar, ReimbursementData.DoctorName),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, ReimbursementData.Remark),
                    clConnObj.GetSqlParam("@rApprovalRemark", SqlDbType.VarChar, ReimbursementData.ApprovalRemark),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ReimbursementData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ReimbursementData.ParticipantSourceId.ToString()));
                // A null scalar becomes 0 here, and non-numeric text throws FormatException, which
                // the catch logs and rethrows.
                Result = Convert.ToInt64(ReimbursementDataresult);
                // If the header id is zero or negative, the detail step is skipped and innerresult
                // is set to 1. The final check still requires Result > 0, so -1 is returned in
                // that case.
                if (Result > 0)
                    innerresult = Convert.ToInt64(await CreateReimbursementDetail(StoreLocationId, ReimburstmentListData, Result));
                else
                    innerresult = 1;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            if (Result > 0 && innerresult > 0)
                return Result;
            return -1;
        }

        /// <summary>
        /// Calls the detail procedure once per list item, in list order, awaiting each call before
        /// the next. The result is only the last call's scalar, and an empty list returns 0. If a
        /// call throws, the earlier calls have already completed, and the exception is logged and
        /// rethrown.
        /// </summary>
        public async Task<Int64> CreateReimbursementDetail(int StoreLocationId, List<Reimbursement> ReimburstmentListData, Int64 ReimbursementId)
        {
            Int64 result = 0;
            try
            {
                foreach (var reimbursement in ReimburstmentListData)
                {
                    // Every item is linked to the same ReimbursementId from the header. Each
                    // item's own ReimbursementDetailId, OrgId and Amount are sent, and its type id
                    // is sent as VarChar text.
                    result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_ReimbursementDetailAdd, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rReimbursementId", SqlDbType.Int, ReimbursementId.ToString()),
                        clConnObj.GetSqlParam("@rReimbursementDetailId", SqlDbType.Int, reimbursement.ReimbursementDetailId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, reimbursement.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rAmount", SqlDbType.Decimal, reimbursement.Amount.ToString()),
                        clConnObj.GetSqlParam("@rReimbursementTypeId", SqlDbType.VarChar, reimbursement.ReimbursementTypeId.ToString())));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;

            }
            return result;
        }

        /// <summary>
        /// Returns rows from the detail Get procedure, filtered by store location, id, date range
        /// and employee code. Unlike GetReimbursement, it does not send EmployeeStoreLocationId.
        /// </summary>
        public async Task<List<Reimbursement>> GetReimbursementDetails(int StoreLocationId, Reimbursement ReimbursementDataobject)
        {
            List<Reimbursement> ReimbursementReslist = new List<Reimbursement>();
            try
            {
                // Pairs ApprovedAmount with ApprovalAmount and ApproverRemark with ApprovalRemark;
                // these pairs are handed to customMapper for Reimbursement before the query.
                var defaultProperties = new Dictionary<string, string>
                {
                    { "ApprovedAmount", "ApprovalAmount" },
                    { "ApproverRemark", "ApprovalRemark" }
                };
                clConnObj.customMapper<Reimbursement>(defaultProperties);
                // The method argument StoreLocationId, not the filter object's own property, is
                // sent as @rStoreLocationId. Dates are again sent as yyyy-MM-dd text.
                ReimbursementReslist = (await clConnObj.ExecuteSQLAsync<Reimbursement>(_ReimbursementDetailGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, ReimbursementDataobject.Id.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ReimbursementDataobject.FromDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ReimbursementDataobject.ToDate.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, ReimbursementDataobject.EmployeeCode))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ReimbursementReslist;
        }

        /// <summary>
        /// Returns header rows, using the same filters as GetReimbursementDetails plus
        /// EmployeeStoreLocationId taken from the filter object.
        /// </summary>
        public async Task<List<Reimbursement>> GetReimbursement(int StoreLocationId, Reimbursement ReimbursementDataobject)
        {
            List<Reimbursement> ReimbursementReslist = new List<Reimbursement>();
            try
            {
                var defaultProperties = new Dictionary<string, string>
                {
                    { "ApprovedAmount", "ApprovalAmount" },
                    { "ApproverRemark", "ApprovalRemark" }
                };
                clConnObj.customMapper<Reimbursement>(defaultProperties);
                // The mapper pairs registered just above are the same as those used by the detail
                // query.
                ReimbursementReslist = (await clConnObj.ExecuteSQLAsync<Reimbursement>(_ReimbursementGet, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, ReimbursementDataobject.Id.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ReimbursementDataobject.FromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ReimbursementDataobject.ToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, ReimbursementDataobject.EmployeeCode),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, ReimbursementDataobject.EmployeeStoreLocationId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ReimbursementReslist;
        }


        #region GetReimbursementTypeMasterList
        /// <summary>
        ///  get reimbursement type list
        /// </summary>
        /// <returns></returns>
        public async Task<List<ReimbursementTypeMaster>> GetReimbursementTypeList(int ReimbursementId, int OrgId)
        {
            List<ReimbursementTypeMaster> Listdata = new List<ReimbursementTypeMaster>();
            ReimbursementTypeMaster data = new ReimbursementTypeMaster();
            // The brackets are SQL Server identifier quoting, so this names the same procedure as
            // the unbracketed sAccounting.pReimbursementTypeMasterGet.
            String CommandText = "[sAccounting].[pReimbursementTypeMasterGet]";
            try
            {
                var defaultProperties = new Dictionary<string, string>
                {
                    { "ApprovedAmount", "ApprovalAmount" },
                    { "ApproverRemark", "ApprovalRemark" }
                };
                clConnObj.customMapper<Reimbursement>(defaultProperties);
                // The organisation id and reimbursement id are the only filters; the rows are read
                // as ReimbursementTypeMaster.
                Listdata = (await clConnObj.ExecuteSQLAsync<ReimbursementTypeMaster>(CommandText, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rReimbursementId", SqlDbType.Int, ReimbursementId.ToString()))).ToList();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                throw;
            }
            // Returns null, not an empty list, when the procedure yields no rows, so callers must
            // check for null before iterating.
            if (Listdata.Count > 0) { return Listdata; } else { return null; }
        }
        #endregion

        #region Deactivate Record Based on Primary Key
        /// <summary>Deactivate Record Method</summary>        
        public async Task<int> DeleteRecord(int id)
        {
            int res = 0;
            try
            {
                // int.Parse throws ArgumentNullException on a null scalar and FormatException on
                // non-numeric text, whereas the Convert calls elsewhere turn null into 0. Either
                // exception is logged and rethrown.
                res = int.Parse(await clConnObj.ExecuteSQLScalarAsync(_RecordRemove, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return res;
        }
        #endregion
    }
}
