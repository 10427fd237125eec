/*
 * Maintains store-location rows through four procedures: add, modify, get and a location-specific
 * remove. Create and update send title, code, flags, location and org ids, plus start and end
 * times formatted as minute-precision text. Both return the procedure's scalar as a long. The list
 * query loads a DataSet and builds each StoreLocation by hand from the first table, mapping null
 * times to the minimum DateTime. As in the other data classes, every method logs and swallows
 * exceptions, returning 0 or whatever list has been built so far.
 */
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA
{
    public class StoreLocationMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public StoreLocationMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each use constructs a separate clConn from the stored options; a setting applied through
        /// one access is not visible on the instance a later access returns.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }

        const string _CreateStoreLocation = "sIp.pStoreLocationMasterAdd";
        const string _UpdateStoreLocation = "sIp.pStoreLocationMasterModify";
        const string _GetStoreLocation = "sIp.pStoreLocationMasterGet";
        /// <summary>
        /// Unlike the shared remover used elsewhere, this procedure receives only the row id.
        /// </summary>
        const string _RecordRemove = "sIp.pStoreLocationMasterRemove";
        /// <summary>
        /// The scalar string becomes the result through Convert.ToInt64, where null gives 0 and
        /// non-numeric text throws and is caught. A 0 result is therefore ambiguous. Title and Code
        /// are passed without ToString, so nulls reach GetSqlParam as they are.
        /// </summary>
        public async Task<long> CreateStoreLocation(StoreLocation StoreLocationObject)
        {
            long StatusCode = 0;
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_CreateStoreLocation, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, StoreLocationObject.Title),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, StoreLocationObject.Code),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, StoreLocationObject.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, StoreLocationObject.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StoreLocationObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, StoreLocationObject.OrgId.ToString()),

                    clConnObj.GetSqlParam("@rStartTime", SqlDbType.Time, StoreLocationObject.FromTime.ToString("yyyy-MM-dd HH:mm")),
                    clConnObj.GetSqlParam("@rEndTime", SqlDbType.Time, StoreLocationObject.ToTime.ToString("yyyy-MM-dd HH:mm")),
                    clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit,StoreLocationObject.IsActiveHealth.ToString()),
                    clConnObj.GetSqlParam("@rIsOPDSetup", SqlDbType.Bit, StoreLocationObject.IsOPDSetup.ToString())
                    );
                StatusCode = Convert.ToInt64(returnValue);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return StatusCode;
        }
        public async Task<long> UpdateStoreLocation(StoreLocation StoreLocationObject)
        {
            long StatusCode = 0;
            try
            {
                string returnValue = await clConnObj.ExecuteSQLScalarAsync(_UpdateStoreLocation, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, StoreLocationObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, StoreLocationObject.Title),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, StoreLocationObject.Code),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, StoreLocationObject.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, StoreLocationObject.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StoreLocationObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, StoreLocationObject.OrgId.ToString()),

                    clConnObj.GetSqlParam("@rStartTime", SqlDbType.DateTime, StoreLocationObject.FromTime.ToString("yyyy-MM-dd HH:mm")),
                    clConnObj.GetSqlParam("@rEndTime", SqlDbType.DateTime, StoreLocationObject.ToTime.ToString("yyyy-MM-dd HH:mm")),
                    clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, StoreLocationObject.IsActiveHealth.ToString()),
                    clConnObj.GetSqlParam("@rIsOPDSetup", SqlDbType.Bit, StoreLocationObject.IsOPDSetup.ToString())
                    );
                StatusCode = Convert.ToInt64(returnValue);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Builds results by hand from the DataSet rather than through a generic mapper. The
        /// caller's object supplies the id, title, code, location and org filters, and
        /// IsWildCardSearch is sent as "True" or "False".
        /// </summary>
        public async Task<List<StoreLocation>> GetStoreLocationList(StoreLocation StoreLocationObject, bool IsWildCardSearch)
        {
            List<StoreLocation> ReturnListObject = new List<StoreLocation>();
            try
            {
                // The Id-to-StoreLocationId dictionary is passed to customMapper on a clConn built
                // just for that call, separate from the instance that runs the query below. The
                // loop below reads the "Id" column itself.
                Dictionary<string, string> dictionary = new Dictionary<string, string>() { { "Id", "StoreLocationId" } };
                clConnObj.customMapper<StoreLocation>(dictionary);

                var ReturnValue = await clConnObj.getDataSetAsync(_GetStoreLocation, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, StoreLocationObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, StoreLocationObject.Title),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, StoreLocationObject.Code),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, StoreLocationObject.LocationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, StoreLocationObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString())
                );
                // Only the first result table is read; a DataSet with no tables throws here and
                // yields an empty list. Rows are converted in order, so an exception partway
                // leaves the earlier rows in the returned list.
                foreach (DataRow row in ReturnValue.Tables[0].Rows)
                {
                    DateTime FromTime;
                    DateTime ToTime;
                    // A database NULL's ToString is the empty string. This check sends missing
                    // times to the minimum DateTime instead of into Convert.ToDateTime.
                    if (row["StartTime"].ToString() == "")
                    {
                        FromTime = Convert.ToDateTime("0001-01-01 00:00:00.000"); ;
                    }
                    else
                    {
                        FromTime = Convert.ToDateTime(row["StartTime"]);
                    }
                    if (row["EndTime"].ToString() == "")
                    {
                        ToTime = Convert.ToDateTime("0001-01-01 00:00:00.000");
                    }
                    else
                    {
                        ToTime = Convert.ToDateTime(row["EndTime"]);
                    }
                    // Location names come from the StoreLocationName column. IsObsolete is parsed
                    // from its string form, so a NULL there ("") throws a FormatException. A NULL
                    // in IsActiveHealth or IsOPDSetup throws InvalidCastException, which stops the
                    // loop at that row.
                    ReturnListObject.Add(new StoreLocation()
                    {
                        StoreLocationId = Convert.ToInt32(row["Id"]),
                        Title = row["Title"].ToString(),
                        Code = row["Code"].ToString(),
                        IsObsolete = Convert.ToBoolean(row["IsObsolete"].ToString()),
                        LocationId = Convert.ToInt32(row["LocationId"]),
                        LocationName = row["StoreLocationName"].ToString(),
                        OrgId = Convert.ToInt32(row["OrgId"]),
                        OrgName = row["OrgName"].ToString(),
                        FromTime = FromTime,
                        ToTime = ToTime,
                        IsActiveHealth = Convert.ToBoolean(row["IsActiveHealth"]),
                        IsOPDSetup = Convert.ToBoolean(row["IsOPDSetup"])
                    });
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ReturnListObject;
        }
        /// <summary>
        /// Only id reaches the procedure. Int32.Parse throws on a null or non-numeric reply, which
        /// is caught and leaves 0. The int result is widened to long on return.
        /// </summary>
        public async Task<long> DeleteRecord(int orgId,int id)
        {
            int ReturnCode = 0;
            try
            {
               string returnValue = await clConnObj.ExecuteSQLScalarAsync(_RecordRemove, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())
                ); 
                ReturnCode = Int32.Parse(returnValue);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ReturnCode;
        }
    }
}
