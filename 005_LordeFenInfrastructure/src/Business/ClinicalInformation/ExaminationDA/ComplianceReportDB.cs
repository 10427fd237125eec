/*
 * Reads one page of the compliance report list for a store location from a single stored
 * procedure. The signed-in user and organisation come from the session, and the raw DataSet is
 * handed back for the caller to read.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class ComplianceReportDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _pComplianceReportOperation = "[sExamination].[pComplianceReportOperation]";

        public ComplianceReportDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        private clConn clConnObj => new(strConnectionString);

        public async Task<DataSet> GetComplianceReportOperationList(ComplianceReport search)
        {
            DataSet ds = new DataSet();
            try
            {
                // The mode is fixed at 1 here. Sorting, paging and the free-text search pass
                // straight from the search object, with the sort direction sent as "1" or "0".
                // SecuritySession.UserProfile must be set, since both ids are read from it.
                ds = await clConnObj.getDataSetAsync(_pComplianceReportOperation, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, search.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rMode", SqlDbType.Int, "1"),
                    clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, search.SortColumnName),
                    clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, search.IsAscendingOrder ? "1" : "0"),
                    clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, search.PageNumber.ToString()),
                    clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, search.PageSize.ToString()),
                    clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, search.GlobalSearch));
            }
            catch (Exception ex)
            {
                // A failed call is only logged, so the caller gets the empty DataSet made above
                // and cannot tell a failure from a page with no rows.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
    }
}
