/*
 * Lists injury records and updates a single injury through stored procedures in the sExamination
 * schema, using a fresh clConn for each access of clConnObj. The listing adds an encoded form of
 * each row's Id after the query. The update returns the procedure's scalar as a long. Both methods
 * log any exception with Serilog and rethrow it.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using Serilog;

namespace LordeFen.Infrastructure.Business.Safety.IncidentDA
{
    public class InjuryListingDB
    {
        readonly IOptions<ConnectionStrings> strConnectionString;

        public InjuryListingDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Filters by Id, EmployeeCode, StoreLocationId and the argument's UserId, then fills
        /// EncodedId on each returned row.
        /// </summary>
        public List<IncidentListing> GetInjuryListingList(IncidentListing InjuryListingListObject)
        {
            List<IncidentListing> lstInjuryListingStatusList = new List<IncidentListing>();
            string spName = "[sExamination].[pInjuryListingGet]";
            try
            {
                lstInjuryListingStatusList = clConnObj.ExecuteSQL<IncidentListing>(spName,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, InjuryListingListObject.Id.ToString()),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, InjuryListingListObject.EmployeeCode),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InjuryListingListObject.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InjuryListingListObject.UserId.ToString())  
                );

                // EncodedId is not read from the database but computed here from the Id text by
                // Common.Encode, so every row in the returned list carries it; an empty result
                // simply skips the loop.
                foreach (IncidentListing item in lstInjuryListingStatusList)
                {
                    item.EncodedId = Common.Encode(item.Id.ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lstInjuryListingStatusList;
        }

        /// <summary>
        /// Updates an injury's plant, incident time, reference and confirming person, returning the
        /// scalar result as a long, or 0 when the scalar is null.
        /// </summary>
        public long UpdateInjury(IncidentListing AccidentData)
        {
            long lgaccidentId = 0;
            string spInjuryName = "sExamination.pInjuryUpdate";
            try
            {
                // A present IncidentDateTime is sent as yyyy-MM-dd HH:mm:ss text with seconds
                // kept; when it is null, the string form of DBNull.Value is passed in place of a
                // date.
                lgaccidentId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(spInjuryName,
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, AccidentData.Id.ToString()),
                        clConnObj.GetSqlParam("@rPlantId", SqlDbType.BigInt, AccidentData.PlantId.ToString()),
                        clConnObj.GetSqlParam("@rIncidentDateTime", SqlDbType.DateTime, AccidentData.IncidentDateTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? DBNull.Value.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, AccidentData.UpdatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rReferenceOtherId", SqlDbType.BigInt, AccidentData.ReferenceOtherId.ToString()),
                        clConnObj.GetSqlParam("@rInjuryConfirmedById", SqlDbType.BigInt, AccidentData.InjuryConfirmedById.ToString())
                        ));
            }
            catch (Exception ex)
            {
                // Logging then rethrowing leaves error handling to the caller.
                Log.Error(ex, ex.Message);
                throw;
            }
            return lgaccidentId;
        }
    }
}
