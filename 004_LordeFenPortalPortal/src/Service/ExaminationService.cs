/*
 * Runs the examination reporting queries for mobile screens, each as a single stored-procedure
 * call. These cover the pending periodic-examination employees, per-store counts of injury
 * referrals by visit purpose, the employees behind one count, and one examination's detail. Every
 * method builds a fresh clConn from the injected options and wraps the rows in a list object with
 * a status. Status 1 means success, 3 means no record, and -1 means a caught, logged exception.
 * InjuryReferCount is the only one that assembles a nested structure by hand from two result
 * tables.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Data;
using Microsoft.Extensions.Options;
using Serilog;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Net.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Each public method returns a status-carrying list object and never rethrows.
    /// </summary>
    public class ExaminationService
    {
        /// <summary>
        /// The connection-string options shared by every query in this class.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;


        public ExaminationService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn is created per access, so nothing persists between calls.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }





        /// <summary>
        /// Lists pending employees for an organisation, store location and setup. All three ids are
        /// sent as their string forms.
        /// </summary>
        public async Task<PMEPendingEmployeeList> PMEPendingEmployeeList(PMEPendingEmployeeIn pMEPendingEmployeeInOnj)
        {
            PMEPendingEmployeeList PMEPendingEmployeeListObj = new PMEPendingEmployeeList();
            List<PMEPendingEmployeeOut> listPMEPendingEmployeeOutObj = new List<PMEPendingEmployeeOut>();
            string sql = "[sExamination].[pMobPMEpendingEmployeeList]";

            try
            {
                listPMEPendingEmployeeOutObj = (await clConnObj.ExecuteSQLAsync<PMEPendingEmployeeOut>(sql, CommandType.StoredProcedure,
                    new SqlParameter[] {
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, pMEPendingEmployeeInOnj.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, pMEPendingEmployeeInOnj.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, pMEPendingEmployeeInOnj.SetupId.ToString()),

                    })).ToList();

                PMEPendingEmployeeListObj.StatusCode = 1;
                PMEPendingEmployeeListObj.StatusMessage = "Success";
                PMEPendingEmployeeListObj.PMEPendingEmployeeOut = listPMEPendingEmployeeOutObj;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                PMEPendingEmployeeListObj.StatusCode = -1;
                PMEPendingEmployeeListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return PMEPendingEmployeeListObj;
            }
            // Checked after the try, so an empty list downgrades the success to 3.
            if (listPMEPendingEmployeeOutObj.Count == 0)
            {
                PMEPendingEmployeeListObj.StatusCode = 3;
                PMEPendingEmployeeListObj.StatusMessage = "No Record Found";
                return PMEPendingEmployeeListObj;
            }

            return PMEPendingEmployeeListObj;
        }




        /// <summary>
        /// Produces one entry per store location, each holding its visit purposes with counts.
        /// Stores come from the second result table, and counts come from the first.
        /// </summary>
        public async Task<InjuryReferCountList> InjuryReferCount(InjuryReferCountIn inObj)
        {
            InjuryReferCountList InjuryReferCountListObj = new InjuryReferCountList();
            InjuryReferCountOut _InjuryReferCountListObj = new InjuryReferCountOut();
            List<InjuryReferCountOut> listInjuryReferCountOutObj = new List<InjuryReferCountOut>();
            List<VisitPurposeListOut> listVisitPurpose = new List<VisitPurposeListOut>();
            VisitPurposeListOut _VisitPurposeListOut = new VisitPurposeListOut();
            string sql = "[sExamination].[pMobInjuryReferCount]";
            DataSet ds = new DataSet();
            try
            {

                // Both dates are sent as yyyy-MM-dd strings. The store location id goes in as
                // NVarChar text.
                ds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure,
                 new SqlParameter[] {
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,inObj.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar,inObj.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, inObj.FromDate.ToString("yyyy-MM-dd")),
                       clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, inObj.ToDate.ToString("yyyy-MM-dd"))
                });


                // Requires the second table to have rows. If only one table comes back, Tables[1]
                // throws and the result is -1. An empty second table leaves status 1 with an empty
                // list.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[1].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                    {
                        _InjuryReferCountListObj = new InjuryReferCountOut();
                        _InjuryReferCountListObj.StoreLocationId = int.Parse(ds.Tables[1].Rows[i]["StoreLocationId"].ToString());
                        _InjuryReferCountListObj.StoreLocation = ds.Tables[1].Rows[i]["StoreLocation"].ToString();

                        // Filters the first table with an expression such as "StoreLocationId =
                        // 5", taking only the purpose rows for the current store.
                        var _GetEmployeeRow = ds.Tables[0].Select("StoreLocationId = " + _InjuryReferCountListObj.StoreLocationId);
                        listVisitPurpose = new List<VisitPurposeListOut>();
                        foreach (DataRow row in _GetEmployeeRow)
                        {
                            _VisitPurposeListOut = new VisitPurposeListOut();
                            // Reads the purpose id, purpose name and count from columns 2, 3 and 4
                            // by position. A null cell becomes an empty string, so int.Parse fails
                            // and the catch returns -1.
                            _VisitPurposeListOut.VisitPurposeId = int.Parse(row.ItemArray[2].ToString());
                            _VisitPurposeListOut.VisitPurpose = row.ItemArray[3].ToString();
                            _VisitPurposeListOut.TotalCount = int.Parse(row.ItemArray[4].ToString());
                            listVisitPurpose.Add(_VisitPurposeListOut);
                        }
                        _InjuryReferCountListObj.VisitPurposeList = listVisitPurpose;
                        listInjuryReferCountOutObj.Add(_InjuryReferCountListObj);
                    }
                }

                InjuryReferCountListObj.StatusCode = 1;
                InjuryReferCountListObj.StatusMessage = "Success";
                InjuryReferCountListObj.InjuryReferCountOut = listInjuryReferCountOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                InjuryReferCountListObj.StatusCode = -1;
                InjuryReferCountListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return InjuryReferCountListObj;
            }
            // A null data set skips the loop above, so the success is overwritten here with 3. A
            // data set with tables but no matching rows keeps status 1.
            if (ds == null || ds.Tables.Count <= 0)
            {
                InjuryReferCountListObj.StatusCode = 3;
                InjuryReferCountListObj.StatusMessage = "No Record Found";
                return InjuryReferCountListObj;
            }
            return InjuryReferCountListObj;
        }

        /// <summary>
        /// Lists the employees counted under one visit purpose for a store and date range. The
        /// purpose id and store come from the counts screen.
        /// </summary>
        public async Task<InjuryReferEmployeeList> InjuryReferEmployeeList(InjuryReferEmployeeIn inObj)
        {
            InjuryReferEmployeeList InjuryReferEmployeeListObj = new InjuryReferEmployeeList();
            List<InjuryReferEmployeeOut> listInjuryReferEmployeeOutObj = new List<InjuryReferEmployeeOut>();
            string sql = "[sExamination].[pMobInjuryReferEmployeeList]";
            try
            {
                listInjuryReferEmployeeOutObj = (await clConnObj.ExecuteSQLAsync<InjuryReferEmployeeOut>(sql, CommandType.StoredProcedure,
                    new SqlParameter[] {
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, inObj.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, inObj.StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int, inObj.VisitPurposeId.ToString()),
                       clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, inObj.FromDate.ToString("yyyy-MM-dd")),
                       clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, inObj.ToDate.ToString("yyyy-MM-dd"))
                    })).ToList();

                InjuryReferEmployeeListObj.StatusCode = 1;
                InjuryReferEmployeeListObj.StatusMessage = "Success";
                InjuryReferEmployeeListObj.InjuryReferEmployeeOut = listInjuryReferEmployeeOutObj;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                InjuryReferEmployeeListObj.StatusCode = -1;
                InjuryReferEmployeeListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return InjuryReferEmployeeListObj;
            }
            // An empty result turns the success into 3 while leaving the empty list attached.
            if (listInjuryReferEmployeeOutObj.Count == 0)
            {
                InjuryReferEmployeeListObj.StatusCode = 3;
                InjuryReferEmployeeListObj.StatusMessage = "No Record Found";
                return InjuryReferEmployeeListObj;
            }

            return InjuryReferEmployeeListObj;
        }

        /// <summary>
        /// Fetches the detail rows of a single examination by its id, which is sent as a string in
        /// a BigInt parameter.
        /// </summary>
        public async Task<InjuryReferEmployeeDetailList> InjuryReferEmployeeDetailList(InjuryReferEmployeeDetailIn inObj)
        {
            InjuryReferEmployeeDetailList InjuryReferEmployeeDetailListObj = new InjuryReferEmployeeDetailList();
            List<InjuryReferEmployeeDetailOut> listInjuryReferEmployeeDetailOutObj = new List<InjuryReferEmployeeDetailOut>();

            string sql = "[sExamination].[pMobInjuryReferEmployeeDetail]";
            try
            {
                listInjuryReferEmployeeDetailOutObj = (await clConnObj.ExecuteSQLAsync<InjuryReferEmployeeDetailOut>(sql, CommandType.StoredProcedure,
                    new SqlParameter[] {
                       clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, inObj.ExaminationId.ToString())
                    })).ToList();

                InjuryReferEmployeeDetailListObj.StatusCode = 1;
                InjuryReferEmployeeDetailListObj.StatusMessage = "Success";
                InjuryReferEmployeeDetailListObj.InjuryReferEmployeeDetailOut = listInjuryReferEmployeeDetailOutObj;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                InjuryReferEmployeeDetailListObj.StatusCode = -1;
                InjuryReferEmployeeDetailListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return InjuryReferEmployeeDetailListObj;
            }
            // No rows for the examination id returns code 3 "No Record Found".
            if (listInjuryReferEmployeeDetailOutObj.Count == 0)
            {
                InjuryReferEmployeeDetailListObj.StatusCode = 3;
                InjuryReferEmployeeDetailListObj.StatusMessage = "No Record Found";
                return InjuryReferEmployeeDetailListObj;
            }

            return InjuryReferEmployeeDetailListObj;
        }

    }
}
