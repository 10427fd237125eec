/*
 * Adds, lists and removes the medicines linked to an ambulance through three stored procedures,
 * each call building a new clConn from the injected connection options. Every method logs failures
 * with Serilog and reports them only as a 0 result or an empty list.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Business.Support.OtherBE;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public class AmbulanceMedicineDB 
    {

        /// <summary>
        /// Connection options from dependency injection, passed unchanged to every clConn.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public AmbulanceMedicineDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// This property is public here. Each read still builds a new clConn, so a caller gets a
        /// fresh instance each time.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Returns the procedure's scalar as a long, or 0 when the call throws or the scalar is
        /// null.
        /// </summary>
        public async Task<long> CreateAmbulanceMedicine(AmbulanceMaster AmbulanceData)
        {

            long Result = 0;
            string _AmbulanceMedicineAdd = "sSupport.pAmbulanceMedicineAdd";
            try
            {

                // A null Remark is sent as an empty string through the ?? operator. The other
                // values are sent as the text of their numeric or bit fields.
                var MasterDataAdd = await clConnObj.ExecuteSQLScalarAsync(_AmbulanceMedicineAdd, CommandType.StoredProcedure,
         clConnObj.GetSqlParam("@rId", SqlDbType.Int, AmbulanceData.Id.ToString()),
      clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AmbulanceData.AmbulanceId.ToString()),
      clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, AmbulanceData.StockItemId.ToString()),
      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, AmbulanceData.IsObsolete.ToString()),
      clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, AmbulanceData.Remark ?? ""),
      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AmbulanceData.OrgId.ToString())
     );


                // Convert.ToInt64 turns a null scalar into 0, which looks the same as a failure to
                // the caller.
                Result = Convert.ToInt64(MasterDataAdd);

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);

            }
            return Result;



        }
        /// <summary>
        /// Only AmbulanceId from the argument is used. Its other fields have no effect on the
        /// query.
        /// </summary>
        public async Task<List<AmbulanceMaster>> GetAmbulanceMedicineList(AmbulanceMaster AmbulanceMedicineListObject)
        {
            List<AmbulanceMaster> AmbulanceMedicineList = new List<AmbulanceMaster>();
            string _GetAmbulanceMedicineList = "sSupport.pAmbulanceMedicineGet";

            try
            {
                var MasterDataList = await clConnObj.ExecuteSQLAsync<AmbulanceMaster>(_GetAmbulanceMedicineList,
        CommandType.StoredProcedure, clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AmbulanceMedicineListObject.AmbulanceId.ToString()));
                // The rows are copied into a list here. If the query throws, the list stays empty.
                AmbulanceMedicineList = MasterDataList.ToList();


            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);

            }
            return AmbulanceMedicineList;

        }

        /// <summary>
        /// Removes by Id alone; the rest of AmbulanceData is ignored.
        /// </summary>
        public async Task<long> DeleteAmbulanceMedicine(AmbulanceMaster AmbulanceData)
        {

            long ReturnCode = 0;

            // Bracketed schema and procedure names are standard SQL Server quoting and name the
            // same kind of object as the unbracketed strings elsewhere.
            string _AmbulanceMedicineDelete = "[sSupport].[pAmbulanceMedicineRemove]";
            try
            {
                var MasterDataDelete = await clConnObj.ExecuteSQLScalarAsync(_AmbulanceMedicineDelete, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, AmbulanceData.Id.ToString()));


                // Both a null scalar and a caught exception leave the return value at 0.
                ReturnCode = Convert.ToInt64(MasterDataDelete);

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);

            }
            return ReturnCode;


        }





    }

}
