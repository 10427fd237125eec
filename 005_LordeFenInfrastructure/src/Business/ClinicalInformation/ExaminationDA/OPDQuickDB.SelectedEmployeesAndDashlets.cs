/*
 * Provides two read queries for the OPD quick screen, both run through stored procedures on the
 * shared clConnObj connection helper and scoped by the signed-in user's session profile. The
 * employee list builds one page of rows and a total count from two result sets, logs any failure
 * and rethrows it to the caller. The dashlet list reads the session user's dashlets, and on
 * failure it logs the error and returns an empty list instead.
 */
using Microsoft.Data.SqlClient;
using static LordeFen.Core.Business.ClinicalInformationBE.OPD;
using LordeFen.Core.Business.FrontOfficeBE;
using static LordeFen.Core.Business.Support.MyDashboardBE.MyDashboard;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {
        /// <summary>
        /// Returns one page of employee rows with the matching total count, for paging in the
        /// sidebar.
        /// </summary>
        public async Task<PaginationResult<OPDEmployeeSearchDetail>> GetSelectedOPDEmployeeList(OPDEmployeeSearchDetail searchDetail)
        {
            try
            {

                PaginationResult<OPDEmployeeSearchDetail> result = new PaginationResult<OPDEmployeeSearchDetail>();
                // Each MapItem binds the next result set, in order, to a type and a name, so this
                // order must match the order in which the procedure returns its result sets.
                var connectionMap = new List<MapItem>
                {
                    new MapItem(typeof(OPDEmployeeSearchDetail),"ToList", "Object1"),
                    new MapItem(typeof(int),"ToList", "Object2")
                };
                // The procedure returns two result sets: Object1 holds the page rows, Object2
                // holds the total count. Organisation and store location come from the session
                // profile, not from the search detail, so callers cannot widen the scope. Every
                // search field is sent as a string; a null Code or EmployeeName is sent as empty.
                var resultFromProcedure = await clConnObj.ExecuteQueryMultipleAsync("[sExamination].[pGetOPDEmployeeListSidebar]",  System.Data.CommandType.StoredProcedure,
                   connectionMap, clConnObj.GetSqlParam("@rPageIndex", System.Data.SqlDbType.Int, searchDetail.PageIndex.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rEmpCode", System.Data.SqlDbType.VarChar, searchDetail.Code?.ToString() ?? string.Empty),
                   clConnObj.GetSqlParam("@rEmpName", System.Data.SqlDbType.VarChar, searchDetail.EmployeeName?.ToString() ?? string.Empty),
                   clConnObj.GetSqlParam("@rFromOPDDate", System.Data.SqlDbType.Date, searchDetail.FromOPDDate.ToString()),
                   clConnObj.GetSqlParam("@rToOPDDate", System.Data.SqlDbType.Date, searchDetail.ToOPDDate.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId",System.Data.SqlDbType.BigInt,SecuritySession.UserProfile.StoreLocationId.ToString()));

                result.Data = new List<OPDEmployeeSearchDetail>();
                // Only Code, EmployeeName, OPDNumber and ExaminationId are copied into fresh
                // objects, so any other property on the returned rows stays at its default.
                foreach (var item in resultFromProcedure.Object1)
                {
                    result.Data.Add(new OPDEmployeeSearchDetail()
                    {
                        Code = item.Code,
                        EmployeeName = item.EmployeeName,
                        OPDNumber = item.OPDNumber,
                        ExaminationId = item.ExaminationId
                    });
                }
                // Total stays 0 when the count set is empty; if it holds several rows, the last
                // one wins, so rows 40 then 55 give 55.
                result.Total = 0;
                foreach (var item in resultFromProcedure.Object2)
                {
                    result.Total = item;
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace after logging.
                throw;

            }
        }
        /// <summary>
        /// Fetches the session user's dashlets, filtered by dashlet type master id 2.
        /// </summary>
        public async Task<List<GetDashletlist>> GetDashletlist()
        {
            List<GetDashletlist> result = new List<GetDashletlist>();
            try
            {
                var resultFromProcedure = (await clConnObj.ExecuteSQLAsync<GetDashletlist>(
                "sSecurity.pUserDashletGet", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                   clConnObj.GetSqlParam("@rDashletTypeMasterId", System.Data.SqlDbType.Int, 2.ToString()))).ToList();
                // The result is replaced only after the query succeeds; on an exception the empty
                // list created above is returned, so callers never receive null.
                result = resultFromProcedure;

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return result;
        }
    }
}
