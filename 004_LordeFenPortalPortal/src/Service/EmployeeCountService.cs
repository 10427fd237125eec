/*
 * Runs three stored procedures that return employee-count figures for a set of organisation
 * filters (org, sector, vertical, company group, company, grade, function, store location) and
 * wraps each result in a response object carrying a status code and message. Every public method
 * takes a new clConn from clConnObj, passes the filter fields as SQL parameters, and copies the
 * returned rows into entity lists. All three follow one status pattern: 1 "Success" after a clean
 * call, -1 with a generic message when any exception is caught and logged, and 3 "No Record Found"
 * when the checked list is empty. Apart from the injected connection-string options, no state is
 * kept between calls.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    public class EmployeeCountService
    {
        /// <summary>
        /// Injected options are stored as-is and read again every time clConnObj is accessed.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        public EmployeeCountService(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString) { this.strConnectionString = _strConnectionString; }
        /// <summary>
        /// Each access builds a new clConn from the options, so every GetSqlParam call and the
        /// execute call in one method each use a separate instance.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Reads four result sets in one call and turns them into the sector, vertical, location
        /// and function lists of one EmployeeCountList; only the sector list decides whether the
        /// response reports "No Record Found".
        /// </summary>
        public async Task<EmployeeCountList> GetEmployeeCountList(EmployeeCountIn EmployeeCountInObj)
        {
            EmployeeCountList EmployeeCountListObj = new EmployeeCountList();
            List<EmployeeCountOut> EmployeeCountSectorOut = new List<EmployeeCountOut>();
            List<EmployeeCountOut> EmployeeCountVerticalOut = new List<EmployeeCountOut>();
            List<EmployeeCountOut> EmployeeCountLocationOut = new List<EmployeeCountOut>();
            List<EmployeeCountOut> EmployeeCountFunctionOut = new List<EmployeeCountOut>();

            string createProcedure = "[sExamination].[pMobEmployeeCountListGet]";
            try
            {
                // The names Object1 to Object4 are the members read back from m_res below, so a
                // name changed here must change there too; the four entries line up with the four
                // lists in that order.
                List<MapItem> map = new List<MapItem>()
                    {
                        new MapItem( typeof(EmployeeCountOut), "ToList", "Object1" ),
                        new MapItem( typeof(EmployeeCountOut), "ToList", "Object2" ),
                        new MapItem( typeof(EmployeeCountOut), "ToList", "Object3" ),
                        new MapItem( typeof(EmployeeCountOut), "ToList", "Object4" ),

                    };

                // The result is dynamic, so Object1 to Object4 are resolved only at runtime; a
                // missing member throws and ends in the catch block with status -1. OrgId is
                // turned into a string and sent with type Int, while the other filters are sent as
                // given with type VarChar.
                dynamic m_res = await clConnObj.ExecuteQueryMultipleAsync(createProcedure, CommandType.StoredProcedure, map,

                      new SqlParameter[] {
                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeeCountInObj.OrgId.ToString())
                      , clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, EmployeeCountInObj.SectorId)
                      , clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, EmployeeCountInObj.VerticalId)
                      , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, EmployeeCountInObj.CompanyGroupId)
                      , clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, EmployeeCountInObj.CompanyId)
                      , clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, EmployeeCountInObj.GradeId)
                      , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, EmployeeCountInObj.FunctionId)
                      , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, EmployeeCountInObj.StoreLocationId)
                      
                      });

                // Object1 feeds the sector list, Object2 vertical, Object3 location and Object4
                // function; swapping these would mislabel the charts' data without any error.
                var dataoutputObject1 = m_res.Object1;
                var dataoutputObject2 = m_res.Object2;
                var dataoutputObject3 = m_res.Object3;
                var dataoutputObject4 = m_res.Object4;

                // Each row is copied field by field through dynamic binding; the explicit
                // (decimal?) cast on Percentage is checked at runtime, so a value that cannot
                // convert throws into the catch.
                foreach (dynamic row in dataoutputObject1)
                {

                    EmployeeCountSectorOut.Add(new EmployeeCountOut
                    {
                        ColorCode = row.ColorCode,
                        ForeColor = row.ForeColor,
                        Id = row.Id,
                        Name = row.Name,
                        Percentage = (decimal?)row.Percentage,

                    });
                }
                foreach (dynamic row in dataoutputObject2)
                {

                    EmployeeCountVerticalOut.Add(new EmployeeCountOut
                    {
                        ColorCode = row.ColorCode,
                        ForeColor = row.ForeColor,
                        Id = row.Id,
                        Name = row.Name,
                        Percentage = (decimal?)row.Percentage,

                    });
                }
                foreach (dynamic row in dataoutputObject3)
                {

                    EmployeeCountLocationOut.Add(new EmployeeCountOut
                    {
                        ColorCode = row.ColorCode,
                        ForeColor = row.ForeColor,
                        Id = row.Id,
                        Name = row.Name,
                        Percentage = (decimal?)row.Percentage,

                    });
                }
                foreach (dynamic row in dataoutputObject4)
                {

                    EmployeeCountFunctionOut.Add(new EmployeeCountOut
                    {
                        ColorCode = row.ColorCode,
                        ForeColor = row.ForeColor,
                        Id = row.Id,
                        Name = row.Name,
                        Percentage = (decimal?)row.Percentage,

                    });
                }
                // Status and lists are set only after all four loops finish; an exception in any
                // loop skips this and the response goes back with no lists and status -1.
                EmployeeCountListObj.StatusCode = 1;
                EmployeeCountListObj.StatusMessage = "Success";
                EmployeeCountListObj.EmployeeCountSectorOut = EmployeeCountSectorOut;
                EmployeeCountListObj.EmployeeCountVerticalOut = EmployeeCountVerticalOut;
                EmployeeCountListObj.EmployeeCountLocationOut = EmployeeCountLocationOut;
                EmployeeCountListObj.EmployeeCountFunctionOut = EmployeeCountFunctionOut;
                

            }
            catch (Exception ex)
            {
                // Errors are written through Serilog's static Log and not rethrown, so callers
                // must check StatusCode instead of catching exceptions.
                Log.Error(ex, ex.Message);
                EmployeeCountListObj.StatusCode = -1;
                EmployeeCountListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return EmployeeCountListObj;
            }
            // Only the sector list is tested: with 0 sector rows and, say, 5 function rows, the
            // status becomes 3 even though all four lists, including the 5 function rows, stay
            // attached from the assignments above.
            if (EmployeeCountSectorOut.Count <= 0)
            {
                EmployeeCountListObj.StatusCode = 3;
                EmployeeCountListObj.StatusMessage = "No Record Found";
                return EmployeeCountListObj;
            }
            return EmployeeCountListObj;

        }
        /// <summary>
        /// Sends the same filters plus StateId (as a string) and FilterTypeId (as Int) to a
        /// single-result procedure and returns its rows as ExaminationSummaryTypeWise items.
        /// </summary>
        public async Task<ExaminationSummaryTypeWiseOut> GetEmployeeCountListTypeWise(EmployeeCountIn EmployeeCountInObj)
        {
            ExaminationSummaryTypeWiseOut SicknessSummaryTypeWiseObj = new ExaminationSummaryTypeWiseOut();
            List<ExaminationSummaryTypeWise> Output = new List<ExaminationSummaryTypeWise>();
            string createProcedure = "[sExamination].[pMobEmployeeCountListGetTypeWise]";
            try
            {
               
                // ToList materialises the rows inside the try, so a failure while reading them is
                // also caught below.
                Output = (await clConnObj.ExecuteSQLAsync<ExaminationSummaryTypeWise>(createProcedure, CommandType.StoredProcedure,

                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeeCountInObj.OrgId.ToString())
                , clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, EmployeeCountInObj.SectorId)
                , clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, EmployeeCountInObj.VerticalId)
                , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, EmployeeCountInObj.CompanyGroupId)
                , clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, EmployeeCountInObj.CompanyId)
                , clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, EmployeeCountInObj.GradeId)
                , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, EmployeeCountInObj.FunctionId)
                , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, EmployeeCountInObj.StoreLocationId)
                , clConnObj.GetSqlParam("@rStateId", SqlDbType.VarChar, EmployeeCountInObj.StateId.ToString())
                , clConnObj.GetSqlParam("@rFilterTypeId", SqlDbType.Int, EmployeeCountInObj.FilterTypeId.ToString())
                
                })).ToList();

                // Status is set to 1 here and replaced by 3 below when no rows came back.
                SicknessSummaryTypeWiseObj.StatusCode = 1;
                SicknessSummaryTypeWiseObj.StatusMessage = "Success";
                SicknessSummaryTypeWiseObj.ExaminationData = Output;
              

            }
            catch (Exception ex)
            {
                // Same handling as the count list: log, set -1, return without rethrowing.
                Log.Error(ex, ex.Message);
                SicknessSummaryTypeWiseObj.StatusCode = -1;
                SicknessSummaryTypeWiseObj.StatusMessage = "Request failure, please contact to system administrator.";
                return SicknessSummaryTypeWiseObj;
            }
            // This point is reached only when the try succeeded, so Output holds the procedure's
            // rows; an empty result gives status 3 with an empty ExaminationData list still
            // attached.
            if (Output.Count <= 0)
            {
                SicknessSummaryTypeWiseObj.StatusCode = 3;
                SicknessSummaryTypeWiseObj.StatusMessage = "No Record Found";
                return SicknessSummaryTypeWiseObj;
            }
            return SicknessSummaryTypeWiseObj;

        }
        /// <summary>
        /// Fetches employee detail rows for the same filters plus StateId, with no FilterTypeId;
        /// unlike the type-wise call, StateId is passed without ToString.
        /// </summary>
        public async Task<ExaminationCountEmployeeDetailOut> GetEmployeeCountEmployeeList(EmployeeCountIn EmployeeCountInObj)
        {
            ExaminationCountEmployeeDetailOut ExaminationCountEmployeeDetailObj = new ExaminationCountEmployeeDetailOut();
            List<ExaminationCountEmployeeDetailList> Output = new List<ExaminationCountEmployeeDetailList>();
            string createProcedure = "[sExamination].[pMobEmployeeCountEmployeeListGet]";
            try
            {

                // The single result set is mapped straight into ExaminationCountEmployeeDetailList
                // items and copied into a list before the status is set.
                Output = (await clConnObj.ExecuteSQLAsync<ExaminationCountEmployeeDetailList>(createProcedure, CommandType.StoredProcedure,

                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeeCountInObj.OrgId.ToString())
                , clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, EmployeeCountInObj.SectorId)
                , clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, EmployeeCountInObj.VerticalId)
                , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, EmployeeCountInObj.CompanyGroupId)
                , clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, EmployeeCountInObj.CompanyId)
                , clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, EmployeeCountInObj.GradeId)
                , clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, EmployeeCountInObj.FunctionId)
                , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, EmployeeCountInObj.StoreLocationId)
                , clConnObj.GetSqlParam("@rStateId", SqlDbType.VarChar, EmployeeCountInObj.StateId)
                })).ToList();

                // Success is recorded first and changed to 3 below if the list is empty.
                ExaminationCountEmployeeDetailObj.StatusCode = 1;
                ExaminationCountEmployeeDetailObj.StatusMessage = "Success";
                ExaminationCountEmployeeDetailObj.EmployeeDetailList = Output;


            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into status -1, so the caller never sees the
                // exception itself.
                Log.Error(ex, ex.Message);
                ExaminationCountEmployeeDetailObj.StatusCode = -1;
                ExaminationCountEmployeeDetailObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ExaminationCountEmployeeDetailObj;
            }
            // An empty list downgrades the status to 3 while keeping the empty EmployeeDetailList
            // on the response.
            if (Output.Count <= 0)
            {
                ExaminationCountEmployeeDetailObj.StatusCode = 3;
                ExaminationCountEmployeeDetailObj.StatusMessage = "No Record Found";
                return ExaminationCountEmployeeDetailObj;
            }
            return ExaminationCountEmployeeDetailObj;

        }

    }
}
