/*
 * Reads and updates permit dashboard data through stored procedures, building each call's
 * SqlParameter array with a fresh clConn made from the stored connection-string options.
 * GetChartDetails and OnGetPermitRequestCount call the same permit query. The first returns the
 * raw DataSet for status 0; the second sends the in-progress status and counts matching rows in
 * the fourth result table. GetSignatureDocuments loads an employee's selfie-type document row and
 * turns its image bytes into a data URI, sized by getFileSize. StatusChange maps a short status
 * word to a PermitStatusEnum id and returns the integer the update procedure yields.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core;
using static LordeFen.Core.Business.Safety.PermitBE.PermitDashboard;
using System.Linq;
using System;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Safety.PermitDA
{
    public class PermitDashboardDA
    {
        #region 'Variables'
        /// <summary>
        /// Held for the object's life and handed to a new clConn on every clConnObj access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Shared by GetChartDetails and OnGetPermitRequestCount, which differ only in the status,
        /// flag and date arguments they send.
        /// </summary>
        const string _ApprovePermitGet = "[sPermit].[pApprovePermitGetNew]";
        const string _EmployeeMasterDocumentGet = "[sHrm].[pEmployeeMasterDocumentGet]";
        const string _PermitAcceptRejectNew = "[sPermit].[pPermitAcceptRejectNew]";
        public enum PermitStatusEnum
        {
            Approved = 556,
            InProgress = 555,
            Live = 557,
            Closed = 558,
            Extended = 559,
            Revoke = 560,
            Reject = 561,
            Draft = 604,
            Overdue = 605
        };
        public PermitDashboardDA(IOptions<ConnectionStrings> _strConnectionString) { strConnectionString = _strConnectionString; }
        /// <summary>
        /// Builds a new clConn on every read, so one method call creates several: one for the query
        /// and one per GetSqlParam.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        #endregion
        public async Task<DataSet> GetChartDetails(PermitDashboardIn permitDashboard)
        {
            // Created before the try, so if the query throws, the error is logged and an empty
            // DataSet with no tables is returned instead of an exception.
            DataSet _dataset = new DataSet();
            try
            {
                // Permit number is empty and status and permit type are 0. The Today, Month and
                // Week flags go as their ToString text, while OrgId, the dates and the store
                // location pass through as given.
                _dataset = await clConnObj.getDataSetAsync(_ApprovePermitGet, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@PermitNumber", SqlDbType.NVarChar,""),
                    clConnObj.GetSqlParam("@StatusId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, permitDashboard.UserSourceId.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, permitDashboard.OrgId),
                    clConnObj.GetSqlParam("@rIsToday", SqlDbType.Bit, permitDashboard.Today.ToString()),
                    clConnObj.GetSqlParam("@rIsMonth", SqlDbType.Bit, permitDashboard.Month.ToString()),
                    clConnObj.GetSqlParam("@rIsWeek", SqlDbType.Bit, permitDashboard.Week.ToString()),
                    clConnObj.GetSqlParam("@rPermitType", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, permitDashboard.FromDate),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, permitDashboard.ToDate),
                    clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, permitDashboard.StoreLocationId)
                });
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }

            return _dataset;
        }
        public async Task<SignatureDocumentOut> GetSignatureDocuments(SignatureDocumentsIn signatureDocuments)
        {
            // Returned even on failure or when no rows come back; in that case its fields keep
            // their defaults.
            SignatureDocumentOut permitSummaryOut = new SignatureDocumentOut();
            try
            {
                // Document type is fixed to Selfie and status to Permanent. Only employee code,
                // organisation, location and store location come from the input, and the
                // contractor, department, company and employee-type filters are sent empty.
                DataSet ds = await clConnObj.getDataSetAsync(_EmployeeMasterDocumentGet, CommandType.StoredProcedure, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rDocumentTypeId", SqlDbType.VarChar, 300, ((int)Core.Common.Common.DocumentTypeEnum.Selfie).ToString()),
                clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300, signatureDocuments.EmployeeCode.ToString()),
                clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, 300, ""),
                clConnObj.GetSqlParam("@rSurName", SqlDbType.VarChar, 300, ""),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, signatureDocuments.OrgId.ToString()),
                clConnObj.GetSqlParam("@rContractorId", SqlDbType.Bit, 1, ""),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Bit, 1, ""),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Bit, 1, ""),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Bit, 1, ""),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar, 300, ((int)Core.Common.Common.EmployeeStatusEnum.Permanent).ToString()),
                clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.VarChar, 300, signatureDocuments.LocationId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, 300, signatureDocuments.StoreLocationId.ToString())
                });
                if (Core.Common.Common.CheckDsIsNull(ds))
                {
                    // Each row overwrites the same output object, so with several rows only the
                    // last row's values remain.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        // DBNull.ToString returns an empty string, so these checks turn database
                        // nulls into empty strings.
                        permitSummaryOut.EmployeeId = (string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeeId"].ToString()) ? "" : ds.Tables[0].Rows[i]["EmployeeId"].ToString());
                        permitSummaryOut.Code = (string.IsNullOrEmpty(ds.Tables[0].Rows[i]["Code"].ToString()) ? "" : ds.Tables[0].Rows[i]["Code"].ToString());
                        permitSummaryOut.Name = (string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeeId"].ToString()) ? "" : ds.Tables[0].Rows[i]["Name"].ToString());
                        permitSummaryOut.EmployeeSign = (string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeeSign"].ToString()) ? "" : ds.Tables[0].Rows[i]["EmployeeSign"].ToString());
                        // The signature cell is cast to byte[] and Base64-encoded behind a JPEG
                        // data-URI prefix. The cast throws if the cell holds anything but bytes,
                        // and that exception is logged by the catch below.
                        permitSummaryOut.EmployeeSignStr = (string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeeSign"].ToString()) ? "" : string.Concat("data:image/jpg;base64,", Convert.ToBase64String((byte[])ds.Tables[0].Rows[i]["EmployeeSign"])));
                        // Skipped when the signature cell is DBNull; otherwise getFileSize
                        // receives the text of the row's EmployeeSignStr column.
                        permitSummaryOut.SignSize = (string.IsNullOrEmpty(ds.Tables[0].Rows[i]["EmployeeSign"].ToString()) ? "" : getFileSize(ds.Tables[0].Rows[i]["EmployeeSignStr"].ToString()));
                    }
                }


            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller gets whatever fields were set
                // before the failure.
                Serilog.Log.Error(ex.ToString(), ex.Message);
            }
            return permitSummaryOut;
        }

        public async Task<int> StatusChange(StatusChangeIn statusChange)
        {
            // Stays 0 when Status is null, empty or not one of the listed words.
            int statusId = 0;
            // Always sent as @rStep with the value 1.
            int step = 1;
            if (!string.IsNullOrEmpty(statusChange.Status))
            {
                // Comparison is exact and case-sensitive: "xtnd" gives Extended (559), while
                // "Xtnd" gives 0.
                statusId =  statusChange.Status == "app" ? (int)PermitStatusEnum.Approved :
                            statusChange.Status == "reject" ? (int)PermitStatusEnum.Reject :
                            statusChange.Status == "live" ? (int)PermitStatusEnum.Live :
                            statusChange.Status == "xtnd" ? (int)PermitStatusEnum.Extended :
                            statusChange.Status == "close" ? (int)PermitStatusEnum.Closed :
                            statusChange.Status == "revoke" ? (int)PermitStatusEnum.Revoke :
                            statusChange.Status == "overdue" ? (int)PermitStatusEnum.Overdue:0;
            }

            // The procedure's scalar result replaces the mapped id and is what the method returns.
            // int.Parse throws if that text is null or not an integer, and with no try here the
            // exception reaches the caller.
            statusId = int.Parse((await clConnObj.ExecuteSQLScalarAsync(_PermitAcceptRejectNew, CommandType.StoredProcedure, new SqlParameter[]
             {
                 clConnObj.GetSqlParam("@PermitNumId", SqlDbType.NVarChar, statusChange.PermitNum.ToString()),
                 clConnObj.GetSqlParam("@UserSourceId", SqlDbType.BigInt, statusChange.UserSourceId.ToString()),
                 clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, statusChange.UserId.ToString()),
                 clConnObj.GetSqlParam("@StatusId", SqlDbType.Int, statusId.ToString()),
                 clConnObj.GetSqlParam("@Comment", SqlDbType.NVarChar,  statusChange.Comment),
                 clConnObj.GetSqlParam("@rStep", SqlDbType.Int, step.ToString())
             })));
            return statusId;
        }
        public string getFileSize(string base64String)
        {
            // Integer division runs before the cast and drops any remainder: a 4022-character
            // string minus the 22-character prefix gives 4000 / 3 = 1333. A string shorter than
            // the prefix yields a negative value.
            decimal sizeInBytes = (decimal)((base64String.Length - "data:image/jpg;base64,".Length) / 3);
            // Continuing the example, Math.Ceiling leaves the already whole 1333 unchanged, and 4
            // × 1333 × 0.562489633438381 ≈ 2999.19.
            decimal numKB = (decimal)4 * Math.Ceiling(sizeInBytes) * 0.562489633438381m;
            // 2999.19 / 1000 formats as "3.00 KB", with the decimal separator taken from the
            // current culture.
            return ((decimal)(numKB / 1000)).ToString("0.00") + " KB";
        }
        public async Task<string> OnGetPermitRequestCount(PermitDashboardIn permitDashboardIn)
        {
            // Anything but true gives "0".
            var rIsToday = permitDashboardIn.Today == true ? "1" : "0";
            var rIsWeek = permitDashboardIn.Week == true ? "1" : "0";
            var rIsMonth = permitDashboardIn.Month == true ? "1" : "0";
            // Unlike GetChartDetails, this call sends the InProgress status (555) and empty date
            // bounds. It has no try/catch, so database errors reach the caller.
            DataSet _dataset = await clConnObj.getDataSetAsync(_ApprovePermitGet, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@PermitNumber", SqlDbType.NVarChar,""),
                    clConnObj.GetSqlParam("@StatusId", SqlDbType.Int, ((int)PermitStatusEnum.InProgress).ToString()),
                    clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, permitDashboardIn.UserSourceId.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, permitDashboardIn.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsToday", SqlDbType.Bit, rIsToday),
                    clConnObj.GetSqlParam("@rIsMonth", SqlDbType.Bit, rIsMonth),
                    clConnObj.GetSqlParam("@rIsWeek", SqlDbType.Bit, rIsWeek),
                    clConnObj.GetSqlParam("@rPermitType", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date,""),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, ""),
                    clConnObj.GetSqlParam("@StoreLocationId", SqlDbType.Int, permitDashboardIn.StoreLocationId)
                });
            // Stays "0" when the DataSet is null, has no tables, or its fourth table has no rows.
            var count = "0";
            if (_dataset != null && _dataset.Tables.Count > 0)
            {
                if (_dataset.Tables[3] != null)
                {
                    if (_dataset.Tables[3].Rows.Count > 0)
                    {
                        // Uses DataTable.Select to count rows of the fourth result table whose
                        // PermitStatus equals 'In progress', and returns that count as text.
                        count = _dataset.Tables[3].Select("PermitStatus = 'In progress'").Length.ToString();
                    }
                }
            }
            return count;
        }
    }
}
