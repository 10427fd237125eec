/*
 * Reads and writes report format group data through three async stored procedure calls. Each
 * method builds its parameters as strings and runs the procedure through clConnObj, which gives a
 * new clConn on every read. It then converts the scalar or the rows into the method's return type.
 * Every method logs and then rethrows any exception, so failures reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using Serilog;


namespace LordeFen.Infrastructure.Business.Administration.AdministrationDA
{
    public class ReportFormatGroup
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public ReportFormatGroup(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Public, and each read returns a fresh clConn over the same injected settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }


        public async Task<short> GetReportFormat(ReportFormatGroupMaster ReportFormatGroupMasterData)
        {
            short snreportFormatId = 0;
            string strSQL = "sCommon.pReportFormatGet";
            try
            {
                // Convert.ToInt16 narrows the scalar, and a null result gives 0. A value such as
                // 40000, above 32767, throws OverflowException, which is logged and rethrown.
                snreportFormatId = Convert.ToInt16(await clConnObj.ExecuteSQLScalarAsync(strSQL, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ReportFormatGroupMasterData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rReportFormatGroupId", SqlDbType.Int, ReportFormatGroupMasterData.ReportFormatGroupId.ToString())));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return snreportFormatId;
        }

        public async Task<long> CreateReportFormatGroupOrg(ReportFormatGroupMaster ReportFormatGroupMasterData)
        {
            long lngReportFormatGroupOrgId = 0;
            string StrSQL = "sCommon.pReportFormatGroupOrgAdd";
            try
            {
                // The XML document goes in as VarChar together with the group id, and the returned
                // scalar is read as a 64-bit id.
                lngReportFormatGroupOrgId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(StrSQL, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rXmldoc", SqlDbType.VarChar, ReportFormatGroupMasterData.StrXmlDoc),
                    clConnObj.GetSqlParam("@rReportFormatGroupId", SqlDbType.Int, ReportFormatGroupMasterData.ReportFormatGroupId.ToString())));

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lngReportFormatGroupOrgId;
        }

        public async Task<List<ReportFormatGroupMaster>> GetReportFormatGroupMasterList(ReportFormatGroupMaster SetupObject)
        {
            List<ReportFormatGroupMaster> objReportFormatGroupMasterList = new List<ReportFormatGroupMaster>();
            string StrSQL = "sCommon.pReportFormatGroupMasterGet";
            try
            {
                // ExecuteSQLAsync maps the rows to ReportFormatGroupMaster and ToList materialises
                // them. Only OrgId and ReportFormatGroupId are sent from the setup object.
                objReportFormatGroupMasterList = (await clConnObj.ExecuteSQLAsync<ReportFormatGroupMaster>(StrSQL, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupObject.OrgId.ToString()),
                    
                    clConnObj.GetSqlParam("@rReportFormatGroupId", SqlDbType.Int, SetupObject.ReportFormatGroupId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return objReportFormatGroupMasterList;
        }
    }
}
