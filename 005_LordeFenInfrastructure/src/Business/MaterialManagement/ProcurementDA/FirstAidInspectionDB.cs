/*
 * Saves and reads first-aid inspection records through SQL Server stored procedures, one procedure
 * per method. Each data method builds a SqlParameter array from a FirstAidMaster, runs it through
 * a clConn taken from the clConnObj property, and turns the returned rows or scalar into its
 * result. Saving happens in two stages. CreateFirstAidInspection writes the header and reads the
 * new Id from the first result row. Only when the returned code is positive does it call
 * CreateFirstAidInspectionDetail, which writes each line against that Id. Each data method catches
 * exceptions, logs them with Serilog, and returns the default or partial value it holds at that
 * point.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class FirstAidInspectionDB
    {
        /// <summary>
        /// Options wrapper holding the connection strings; clConnObj hands it to every clConn it
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #region Procedures
        /// <summary>
        /// Schema-qualified names of the stored procedures the methods below execute. They are
        /// public readonly, so callers can read them but they are fixed once the instance is
        /// constructed.
        /// </summary>
        public readonly string _FirstAidInspectionAdd = "sProcurement.pFirstAidInspectionAdd";
        public readonly string _FirstAidInspectionDetailAdd = "sProcurement.pFirstAidInspectionDetailAdd";
        public readonly string _GetFAI = "sProcurement.pFirstAidInspectionGet";
        public readonly string _GetFAIDetail = "sProcurement.pFirstAidInspectionGetDetail";
        public readonly string _GetFAIDetailGet = "sProcurement.pFirstAidInspectionDetailGet";
        public readonly string _GetFAIDetailRemove = "[sProcurement].[pFirstAidInspectionDetailRemove]";
        #endregion
        
        /// <summary>
        /// Builds a new clConn from the stored options on every access, so each use of clConnObj
        /// inside a method works on its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public FirstAidInspectionDB(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Saves one inspection header and, when that succeeds, its detail lines. Code, Id and
        /// DocumentNumber in the returned Result come from the first row of the first table the add
        /// procedure returns. If anything throws, the Result is returned as newly constructed.
        /// </summary>
        public async Task<Result> CreateFirstAidInspection(List<FirstAidMaster> FirstAidInspectionListData, FirstAidMaster FirstAidInspectionData)
        {
            Result ResultData = new Result();

            try
            {
                Dictionary<string, string> customMapper = new Dictionary<string, string>
                {
                { "Result", "Code" },
                { "Number", "DocumentNumber" }
                };
                clConnObj.customMapper<FirstAidMaster>(customMapper);

                // Numeric fields are sent as strings through ToString and typed by the given
                // SqlDbType. InspectionDate is formatted to date only, so any time of day is
                // dropped. The Message property carries the medicine details.
                SqlParameter[] sqlParameters =
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FirstAidInspectionData.FirstAidInspectionId.ToString()),
                    clConnObj.GetSqlParam("@rInspectionNumber", SqlDbType.NVarChar, FirstAidInspectionData.InspectionNo),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, FirstAidInspectionData.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, FirstAidInspectionData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, FirstAidInspectionData.Remark),
                    clConnObj.GetSqlParam("@rAdditionalRemark", SqlDbType.NVarChar, FirstAidInspectionData.AdditionalRemark),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, FirstAidInspectionData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, FirstAidInspectionData.UpdatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FirstAidInspectionData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rInspectionDate", SqlDbType.DateTime, FirstAidInspectionData.InspectionDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rMedicineDetails", SqlDbType.NVarChar, FirstAidInspectionData.Message),
                };

                var result = await clConnObj.getDataSetAsync(_FirstAidInspectionAdd, CommandType.StoredProcedure, sqlParameters);

                // Only row 0 of table 0 is read. If the procedure returns no rows, this indexing
                // throws, the exception is logged, and the Result keeps its defaults.
                ResultData.Code = Convert.ToInt64(result.Tables[0].Rows[0]["Result"]);
                ResultData.Id = Convert.ToInt64(result.Tables[0].Rows[0]["Id"]);
                ResultData.DocumentNumber = result.Tables[0].Rows[0]["Number"].ToString();

                // A positive Code marks the header as saved, and the new header Id becomes the
                // parent of every detail line. A zero or negative Code skips the detail writes.
                if (ResultData.Code > 0)
                {
                    await CreateFirstAidInspectionDetail(FirstAidInspectionListData, ResultData.Id);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ResultData;
        }
        /// <summary>
        /// Calls the detail add procedure once per list item, all under the same header Id. Result
        /// holds the scalar from the last call only, and an empty list returns 0. If one call
        /// throws, the loop stops there: rows already written stay written, and the value from the
        /// last successful call (or 0) is returned.
        /// </summary>
        public async Task<long> CreateFirstAidInspectionDetail(List<FirstAidMaster> FirstAidInspectionListData, long FirstAidInspectionId)
        {
            long Result = 0;
            try
            {
                foreach (var FirstAidInspectionDatum in FirstAidInspectionListData)
                {
                    // FirstAidInspectionDetailId is passed as @rId. IsWellMaintained goes in as
                    // the text bool.ToString gives, such as True or False, typed as Bit.
                    SqlParameter[] sqlParameters =
                    {
                      clConnObj.GetSqlParam("@rFirstAidInspectionId", SqlDbType.BigInt, FirstAidInspectionId.ToString()),
                      clConnObj.GetSqlParam("@rFirstAidId", SqlDbType.Int, FirstAidInspectionDatum.FirstAidId.ToString()),
                      clConnObj.GetSqlParam("@rIsWellMaintained", SqlDbType.Bit, FirstAidInspectionDatum.IsWellMaintained.ToString()),
                      clConnObj.GetSqlParam("@rDetailRemark", SqlDbType.NVarChar, FirstAidInspectionDatum.DetailRemark),
                      clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FirstAidInspectionDatum.FirstAidInspectionDetailId.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FirstAidInspectionDatum.OrgId.ToString())
                    };

                    var result = await clConnObj.ExecuteSQLScalarAsync(_FirstAidInspectionDetailAdd, CommandType.StoredProcedure, sqlParameters);

                    Result = Convert.ToInt64(result);

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Fetches inspection headers filtered by Id, document number and org. The mapper renames
        /// the FAIId, Number and FAIRemark columns to Id, InspectionNo and Remark on
        /// FirstAidMaster. Returns an empty list if the call throws.
        /// </summary>
        public async Task<List<FirstAidMaster>> GetFirstAidInspection(FirstAidMaster FAIObject)
        {
            List< FirstAidMaster > FirstAidMasterList = new List<FirstAidMaster>();
            try
            {

                Dictionary<string, string> customMapper = new Dictionary<string, string>
                    {
                        { "FAIId", "Id" },
                        { "Number", "InspectionNo" },
                        { "FAIRemark", "Remark" }
                    };
                clConnObj.customMapper<FirstAidMaster>(customMapper);

                SqlParameter[] sqlParameters =
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FAIObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, FAIObject.DocumentNumber),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FAIObject.OrgId)
                };
                var result = await clConnObj.ExecuteSQLAsync<FirstAidMaster>(_GetFAI, CommandType.StoredProcedure, sqlParameters);

                FirstAidMasterList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return FirstAidMasterList;
        }

        /// <summary>
        /// Searches inspections by inspection number, a from/to date range, employee code, location
        /// and org. Both dates are sent as yyyy-MM-dd strings typed as SqlDbType.Date. Returns an
        /// empty list on any exception.
        /// </summary>
        public async Task<List<FirstAidMaster>> FirstAidInspectionGetDetail(FirstAidMaster FAIObject1)
        {
            List<FirstAidMaster> FirstAidInspectionList = new List<FirstAidMaster>();
            try
            {
                Dictionary<string, string> customMapper = new Dictionary<string, string>
            {
                { "InspectionNumber", "InspectionNo" }
            };
                // Call the customMapper method to apply the custom mapper to the clConnObj object
                clConnObj.customMapper<FirstAidMaster>(customMapper);

                SqlParameter[] sqlParameters =
                {
                   clConnObj.GetSqlParam("@InspectionNumber", SqlDbType.NVarChar, FAIObject1.InspectionNo),
                   clConnObj.GetSqlParam("@InspectionFromDate", SqlDbType.Date, FAIObject1.InspectionFromDate.ToString("yyyy-MM-dd")),
                   clConnObj.GetSqlParam("@InspectionToDate", SqlDbType.Date, FAIObject1.InspectionToDate.ToString("yyyy-MM-dd")),
                   clConnObj.GetSqlParam("@EmployeeCode", SqlDbType.NVarChar, FAIObject1.EmployeeCode),
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, FAIObject1.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FAIObject1.OrgId.ToString())
                };
                var result = await clConnObj.ExecuteSQLAsync<FirstAidMaster>(_GetFAIDetail, CommandType.StoredProcedure, sqlParameters);

                FirstAidInspectionList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return FirstAidInspectionList;
        }
    

    /// <summary>
    /// Loads the detail lines of one inspection, identified by FirstAidInspectionId together with
    /// store location and org. The mapper renames the FAIDId, FirstAidTitle, FirstAidCode and
    /// Remark columns to FirstAidInspectionDetailId, Title, Code and DetailRemark.
    /// </summary>
    public async Task<List<FirstAidMaster>> GetFirstAidInspectionDetail(FirstAidMaster FAIObject1)
        {
            List<FirstAidMaster> FirstAidInspectionList = new List<FirstAidMaster>();
            try
            {
                Dictionary<string, string> customMapper = new Dictionary<string, string>
            {
                {"FAIDId", "FirstAidInspectionDetailId" },

                {"FirstAidTitle", "Title" },
                {"FirstAidCode", "Code" },
                {"Remark", "DetailRemark" },

            };
                // Call the customMapper method to apply the custom mapper to the clConnObj object
                clConnObj.customMapper<FirstAidMaster>(customMapper);

                SqlParameter[] sqlParameters =
                {
                   clConnObj.GetSqlParam("@rFAIId", SqlDbType.NVarChar, FAIObject1.FirstAidInspectionId.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, FAIObject1.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, FAIObject1.OrgId.ToString())
                };
                var result = await clConnObj.ExecuteSQLAsync<FirstAidMaster>(_GetFAIDetailGet, CommandType.StoredProcedure, sqlParameters);

                FirstAidInspectionList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return FirstAidInspectionList;
        }
        /// <summary>
        /// Removes a single detail line, given its detail Id and its parent inspection Id. Returns
        /// the procedure's scalar converted to long, or 0 if anything throws.
        /// </summary>
        public async Task<long> DeleteFirstAidInspectionDetailRecord(FirstAidMaster FAIObject1)
        {
            long ReturnCode = 0;
            
            try
            {
                Dictionary<string, string> customMapper = new Dictionary<string, string> {
                    { "FAIDId", "FirstAidInspectionDetailId" },

                    { "FirstAidTitle", "Title" },
                    { "FirstAidCode", "Code" },
                    { "FAIRemark", "Remark" }, };

                clConnObj.customMapper<FirstAidMaster>(customMapper);

                SqlParameter[] sqlParameters =
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, FAIObject1.FirstAidInspectionDetailId.ToString()),
                    clConnObj.GetSqlParam("@rFAIId", SqlDbType.BigInt, FAIObject1.FirstAidInspectionId.ToString())
                };
                var result = await clConnObj.ExecuteSQLScalarAsync(_GetFAIDetailRemove, CommandType.StoredProcedure, sqlParameters);

                ReturnCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
    }
}
