/*
 * Records, searches and removes bio-medical waste collections through stored procedures.
 * CreateBioMedicalWaste sends one collection, with its bag weights, barcodes and amount, to an add
 * procedure. GetBioMedicalWaste queries by id, store location, date range and agency. DeleteRecord
 * removes a row through a shared sCommon procedure that receives the table name as data. Store
 * location and org id come in as separate arguments rather than from the entity. Failures are
 * logged with Serilog; Create reports them as -1 and the other two as 0 or an empty list.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public partial class BioMedicalWasteDB 
    {
        /// <summary>
        /// Connection options from dependency injection, handed to each new clConn.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// The add and get procedure names are constants shared by the two methods below. The
        /// remove procedure and table name are local to DeleteRecord.
        /// </summary>
        const string _BioMedicalWasteAdd = "sSupport.pBioMedicalWasteAdd";
        const string _BioMedicalWasteGet = "sSupport.pBioMedicalWasteGet";

        public BioMedicalWasteDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read creates a new clConn from the stored options.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Returns the positive id from the procedure, or -1 in every other case.
        /// </summary>
        public async Task<long> CreateBioMedicalWaste(int StoreLocationId,int OrgId, BioMedicalWaste BioMedicalWasteData)
        {
            long Result = 0;
            try
            {
                // CollectionDate is sent as yyyy-MM-dd text in a DateTime parameter, so its time
                // of day is dropped. The decimal weights and amount are sent as their ToString
                // text. The id comes from the entity, while the store location and org id come
                // from the arguments.
                var BioMedicalWaste = await clConnObj.ExecuteSQLScalarAsync(_BioMedicalWasteAdd, CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                       clConnObj.GetSqlParam("@rAgencyId", SqlDbType.Int, BioMedicalWasteData.AgencyId.ToString()),
                       clConnObj.GetSqlParam("@rChallanNumber", SqlDbType.NVarChar, BioMedicalWasteData.ChallanNumber),
                       clConnObj.GetSqlParam("@rCollectionDate", SqlDbType.DateTime, BioMedicalWasteData.CollectionDate.ToString("yyyy-MM-dd")),
                       clConnObj.GetSqlParam("@rYellowBagKg", SqlDbType.Decimal, BioMedicalWasteData.YellowBagKg.ToString()),
                       clConnObj.GetSqlParam("@rRedBagKg", SqlDbType.Decimal, BioMedicalWasteData.RedBagKg.ToString()), 
                       clConnObj.GetSqlParam("@rPPCKg", SqlDbType.Decimal, BioMedicalWasteData.PPCKg.ToString()),
                       clConnObj.GetSqlParam("@rAmount", SqlDbType.Decimal, BioMedicalWasteData.Amount.ToString()),
                       clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, BioMedicalWasteData.Remark),
                       clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, BioMedicalWasteData.CreatedUserId.ToString()),
                       clConnObj.GetSqlParam("@rId", SqlDbType.Int, BioMedicalWasteData.Id.ToString()),
                       clConnObj.GetSqlParam("@rBlueBagkg", SqlDbType.Decimal, BioMedicalWasteData.BlueBagkg.ToString()),
                       clConnObj.GetSqlParam("@rBlackBagkg", SqlDbType.Decimal, BioMedicalWasteData.BlackBagkg.ToString()),
                       clConnObj.GetSqlParam("@rYellowBarcodeNumber", SqlDbType.NVarChar, BioMedicalWasteData.YellowBarcodeNumber.ToString()),
                       clConnObj.GetSqlParam("@rRedBarcodeNumber", SqlDbType.NVarChar, BioMedicalWasteData.RedBarcodeNumber.ToString()),
                       clConnObj.GetSqlParam("@rBlueBarcodeNumber", SqlDbType.NVarChar, BioMedicalWasteData.BlueBarcodeNumber.ToString()),
                       clConnObj.GetSqlParam("@rWhiteBarcodeNumber", SqlDbType.NVarChar, BioMedicalWasteData.WhiteBarcodeNumber.ToString()),
                       clConnObj.GetSqlParam("@rLiquidwastkg", SqlDbType.Decimal, BioMedicalWasteData.Liquidwastkg.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                       );
                // A null scalar converts to 0 here and so ends up as -1 below.
                Result = Convert.ToInt64(BioMedicalWaste);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Any result of 0 or less, including the 0 left by a caught exception, becomes -1. A
            // scalar of 42 returns 42, and a scalar of 0 returns -1.
            if (Result > 0)
            {
                return Result;
            }
            return -1;
        }
        /// <summary>
        /// Returns the matching rows, or an empty list on failure. Only Id, FromDate, ToDate and
        /// AgencyId are read from the filter object.
        /// </summary>
        public async Task<List<BioMedicalWaste>> GetBioMedicalWaste(int StoreLocationId, int OrgId, BioMedicalWaste BioMedicalWasteDataobject)
        {
            List<BioMedicalWaste> BioMedicalWasteDataList = new List<BioMedicalWaste>();
         
            try
            {
                // Pairs each key with an entity property that is spelled differently: BlackBagkg,
                // BlueBagkg and Liquidwastkg.
                Dictionary<string, string> mapping = new Dictionary<string, string>
                {
                    {"BlackBagKg", "BlackBagkg" },
                            {"BlueBagKg", "BlueBagkg" },
                            {"LiquidWasteKg", "Liquidwastkg"}

                };
                clConnObj.customMapper<BioMedicalWaste>(mapping);

                // A FromDate or ToDate whose year is 1, which includes default(DateTime), is sent
                // as an empty string; any other date is sent as yyyy-MM-dd text. Both Builder
                // parameters are always sent as empty strings from this method.
                var DataList= await clConnObj.ExecuteSQLAsync<BioMedicalWaste>(_BioMedicalWasteGet,
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, BioMedicalWasteDataobject.Id.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, BioMedicalWasteDataobject.FromDate.Year.ToString() == "1" ? string.Empty : BioMedicalWasteDataobject.FromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, BioMedicalWasteDataobject.ToDate.Year.ToString() == "1" ? string.Empty : BioMedicalWasteDataobject.ToDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rAgencyId", SqlDbType.Int, BioMedicalWasteDataobject.AgencyId.ToString()),
                clConnObj.GetSqlParam("@rBuilder1", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rBuilder2", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
               // The rows are copied into a list here. If the query throws, the list stays empty.
               BioMedicalWasteDataList = DataList.ToList();
            }


            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return BioMedicalWasteDataList;
        }

        /// <summary>
        /// Removes one row of sSupport.tBioMedicalWaste by id and org. It returns the procedure's
        /// scalar as an int, or 0 when the call fails.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, int id)
        {

            int ReturnExpenseDate = 0;

            // The table name is passed to the shared procedure as a parameter value, not built
            // into the command text.
            string _tableName = "sSupport.tBioMedicalWaste";

            string _RecordRemove = "sCommon.pRecordRemove";

            try
            {


                var RecordRemove = await clConnObj.ExecuteSQLScalarAsync(_RecordRemove, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString()),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, _tableName),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));


                // A scalar outside the int range throws OverflowException, which the catch turns
                // into a 0 result. A null scalar also gives 0.
                ReturnExpenseDate = Convert.ToInt32(RecordRemove);
            }

            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }

            // The caller gets the procedure's scalar, or 0 after a failure.
            return ReturnExpenseDate;
        }
    }
}
