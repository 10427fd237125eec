/*
 * Reads the paginated ergonomics analysis rows for one filter by running a single stored procedure
 * through clConn. Each filter field is converted to a string and sent as an Int parameter. Any
 * failure is logged and turns into an empty list, so callers see no difference between an error
 * and no matching rows.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ErgonomicsBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.ErgonomicsDA
{
    public class ErgonomicsAnalysisDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public ErgonomicsAnalysisDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a fresh clConn on every read, so each GetSqlParam call and the execute call below
        /// use their own instance and share no connection state.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public async Task<List<ErgonomicsAnalysisPagination>> GetErgonomicsAnalysisPagination(ErgonomicsAnalysisFilter entryFilter)
        {
            List<ErgonomicsAnalysisPagination> ergonomics = new List<ErgonomicsAnalysisPagination>();
            string spName = "[sSupport].[pGetErgonomicsAnalysisPagination]";
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<ErgonomicsAnalysisPagination>(spName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, entryFilter.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, entryFilter.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rFilterType", SqlDbType.Int, entryFilter.FilterType.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, entryFilter.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, entryFilter.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, entryFilter.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, entryFilter.VerticalId.ToString())
                });
                // The cast needs the returned sequence to be a List. If it is another type, the
                // InvalidCastException is caught below and the empty list is returned.
                ergonomics = (List<ErgonomicsAnalysisPagination>)result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ergonomics;
        }

    }

}
