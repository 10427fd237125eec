/*
 * Saves and reads monthly medicine check sheets for ambulances through stored procedures in the
 * sSupport schema. CreateAmbulanceMedicineCheck writes one header row for an ambulance, year,
 * month and org. When that procedure returns a positive id, it passes the id to
 * CreateAmbulanceMedicineCheckDetail, which makes one procedure call per medicine row, each
 * carrying 31 day flags. GetAmbulanceMedicineCheckList reads rows back for an ambulance, year and
 * month, and DeleteAmbulanceMedicineCheckDetail forwards a removal request to its own procedure.
 * The only state the methods share is the injected connection options, and every public method
 * logs exceptions with Serilog and returns 0 or an empty list instead of throwing.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    /// <summary>
    /// Keeps no per-call state. Each method builds its own parameters and result variables, so
    /// calls do not depend on one another except through the database rows they write.
    /// </summary>
    public class AmbulanceMedicineCheckDB 
    {
        /// <summary>
        /// Connection-string options from dependency injection. They are handed unchanged to every
        /// clConn this class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public AmbulanceMedicineCheckDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property builds a new clConn. One method call therefore creates
        /// several instances: one for the execute call and one for each GetSqlParam call. This
        /// class keeps none of them.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Writes the header and then its rows. It returns the header id from the procedure, or 0
        /// when the header call fails. MedicineCheckData supplies Id, AmbulanceId, CheckYear,
        /// CheckMonth and OrgId, and CheckList supplies the rows.
        /// </summary>
        public async Task<long> CreateAmbulanceMedicineCheck(AmbulanceMaster MedicineCheckData, List<AmbulanceMaster> CheckList)
        {
            // Starts at 0, so if the header call throws, the method returns 0.
            long Result = 0;
            long CheckResult = MedicineCheckData.Id;
            string _MedicineCheck = "sSupport.pAmbulanceMedicineCheckAdd";

            try
            {
                // All five values are sent as the text form of Int parameters. The procedure's
                // single scalar value becomes the result.
                var CheckdataAdd = await clConnObj.ExecuteSQLScalarAsync(_MedicineCheck, CommandType.StoredProcedure,
      clConnObj.GetSqlParam("@rId", SqlDbType.Int, MedicineCheckData.Id.ToString()),
      clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, MedicineCheckData.AmbulanceId.ToString()),
      clConnObj.GetSqlParam("@rCheckYear", SqlDbType.Int, MedicineCheckData.CheckYear.ToString()),
      clConnObj.GetSqlParam("@rCheckMonth", SqlDbType.Int, MedicineCheckData.CheckMonth.ToString()),
      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, MedicineCheckData.OrgId.ToString())

     );


                // Convert.ToInt64 turns a null scalar into 0, so an empty answer skips the detail
                // step. For example, a scalar of 57 gives Result 57, and every row is then written
                // with 57 as its header id.
                Result = Convert.ToInt64(CheckdataAdd);


                // Rows are written only when a positive header id exists and the list has items. A
                // null CheckList throws here; the exception is logged, and the header id already
                // stored in Result is still returned.
                if (Result > 0 && CheckList.Count > 0)
                {
                    // The detail method catches its own exceptions, so a failed row never reaches
                    // the catch below. The header id is returned even if some rows were not
                    // written.
                    await CreateAmbulanceMedicineCheckDetail(CheckList, long.Parse(Result.ToString()), CheckResult);
                }

            }
            catch (Exception ex)
            {

                // The exception is logged instead of rethrown. The caller sees only 0, or the
                // header id if Result was already assigned.
                Serilog.Log.Error(ex, ex.Message);

            }

            // A caller can tell success from failure only by whether this value is greater than 0.
            return Result;
        }





        public async Task<long> CreateAmbulanceMedicineCheckDetail(List<AmbulanceMaster> CheckList, long MedicineCheckId, long CheckResult)
        {
            // Stays 0 until a call succeeds, which gives the empty-list result.
            long DetailResult = 0;
            string _MedicineCheckDetailAdd = "sSupport.pAmbulanceMedicineCheckDetailAdd";

            try
            {
                // Each call is awaited before the next starts, so rows reach the database in list
                // order. An exception on any row ends the loop, and this method does not roll back
                // rows already sent.
                foreach (AmbulanceMaster item in CheckList)
                {

                    // The item's own AmbulanceMedicineCheckId goes into @rCheckId, while the
                    // caller's header id goes into @rAmbulanceMedicineCheckId. Each of the 31 day
                    // values is sent as a Bit parameter built from that flag's ToString text.
                    var dataAdd = await clConnObj.ExecuteSQLScalarAsync(_MedicineCheckDetailAdd, CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rCheckId", SqlDbType.Int, item.AmbulanceMedicineCheckId.ToString()),
              clConnObj.GetSqlParam("@rAmbulanceMedicineId", SqlDbType.Int, item.MedicineId.ToString()),
              clConnObj.GetSqlParam("@rAmbulanceMedicineCheckId", SqlDbType.Int, MedicineCheckId.ToString()),
              clConnObj.GetSqlParam("@rDay1", SqlDbType.Bit, item.Day1.ToString()),
              clConnObj.GetSqlParam("@rDay2", SqlDbType.Bit, item.Day2.ToString()),
              clConnObj.GetSqlParam("@rDay3", SqlDbType.Bit, item.Day3.ToString()),
              clConnObj.GetSqlParam("@rDay4", SqlDbType.Bit, item.Day4.ToString()),
              clConnObj.GetSqlParam("@rDay5", SqlDbType.Bit, item.Day5.ToString()),
              clConnObj.GetSqlParam("@rDay6", SqlDbType.Bit, item.Day6.ToString()),
              clConnObj.GetSqlParam("@rDay7", SqlDbType.Bit, item.Day7.ToString()),
              clConnObj.GetSqlParam("@rDay8", SqlDbType.Bit, item.Day8.ToString()),
              clConnObj.GetSqlParam("@rDay9", SqlDbType.Bit, item.Day9.ToString()),
              clConnObj.GetSqlParam("@rDay10", SqlDbType.Bit, item.Day10.ToString()),
              clConnObj.GetSqlParam("@rDay11", SqlDbType.Bit, item.Day11.ToString()),
              clConnObj.GetSqlParam("@rDay12", SqlDbType.Bit, item.Day12.ToString()),
              clConnObj.GetSqlParam("@rDay13", SqlDbType.Bit, item.Day13.ToString()),
              clConnObj.GetSqlParam("@rDay14", SqlDbType.Bit, item.Day14.ToString()),
              clConnObj.GetSqlParam("@rDay15", SqlDbType.Bit, item.Day15.ToString()),
              clConnObj.GetSqlParam("@rDay16", SqlDbType.Bit, item.Day16.ToString()),
              clConnObj.GetSqlParam("@rDay17", SqlDbType.Bit, item.Day17.ToString()),
              clConnObj.GetSqlParam("@rDay18", SqlDbType.Bit, item.Day18.ToString()),
              clConnObj.GetSqlParam("@rDay19", SqlDbType.Bit, item.Day19.ToString()),
              clConnObj.GetSqlParam("@rDay20", SqlDbType.Bit, item.Day20.ToString()),
              clConnObj.GetSqlParam("@rDay21", SqlDbType.Bit, item.Day21.ToString()),
              clConnObj.GetSqlParam("@rDay22", SqlDbType.Bit, item.Day22.ToString()),
              clConnObj.GetSqlParam("@rDay23", SqlDbType.Bit, item.Day23.ToString()),
              clConnObj.GetSqlParam("@rDay24", SqlDbType.Bit, item.Day24.ToString()),
              clConnObj.GetSqlParam("@rDay25", SqlDbType.Bit, item.Day25.ToString()),
              clConnObj.GetSqlParam("@rDay26", SqlDbType.Bit, item.Day26.ToString()),
              clConnObj.GetSqlParam("@rDay27", SqlDbType.Bit, item.Day27.ToString()),
              clConnObj.GetSqlParam("@rDay28", SqlDbType.Bit, item.Day28.ToString()),
              clConnObj.GetSqlParam("@rDay29", SqlDbType.Bit, item.Day29.ToString()),
              clConnObj.GetSqlParam("@rDay30", SqlDbType.Bit, item.Day30.ToString()),
              clConnObj.GetSqlParam("@rDay31", SqlDbType.Bit, item.Day31.ToString())
             );


                    // This is overwritten on every pass, so only the latest scalar survives. With
                    // three rows returning 10, 11 and 12, the method returns 12.
                    DetailResult = Convert.ToInt64(dataAdd);
                }
            }
            catch (Exception ex)
            {

                // After a failure the loop has already stopped, and DetailResult still holds the
                // value from the last row that succeeded.
                Serilog.Log.Error(ex, ex.Message);

            }
            return DetailResult;
        }


        /// <summary>
        /// Reads check rows synchronously for one ambulance, year and month. Builder1, Builder2 and
        /// Orgid are passed through to the procedure unchanged. Any failure is logged and an empty
        /// list is returned.
        /// </summary>
        public List<AmbulanceMaster> GetAmbulanceMedicineCheckList(AmbulanceMaster CheckList, String Builder1, String Builder2, long Orgid)
        {


            List<AmbulanceMaster> DetailList = new List<AmbulanceMaster>();
            // Starts as an empty list, so an exception before the assignment below returns an
            // empty list rather than null.
            List<AmbulanceMaster> FinalList = new List<AmbulanceMaster>();
            // This procedure name is a read counterpart to the add procedures used by the create
            // methods.
            string _GetAmbulanceCheckDetailList = "sSupport.pAmbulanceMedicineCheckGet";
            try
            {

                // Pairs the key AmbulanceMedicineId with the existing entity property MedicineId.
                // The pairing is registered for AmbulanceMaster before the query runs.
                Dictionary<string, string> mapping = new Dictionary<string, string>
                {
                     {"AmbulanceMedicineId", "MedicineId" }
                };
                clConnObj.customMapper<AmbulanceMaster>(mapping);



                // .Result waits on the calling thread for the query task. A failure arrives
                // wrapped in AggregateException and is caught below. @rorgid is sent as VarChar
                // text of the long, whereas the create methods send the org id as Int.
                FinalList = clConnObj.ExecuteSQLAsync<AmbulanceMaster>(_GetAmbulanceCheckDetailList, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, CheckList.AmbulanceId.ToString()),
                 clConnObj.GetSqlParam("@rCheckYear", SqlDbType.Int, CheckList.CheckYear.ToString()),
                        clConnObj.GetSqlParam("@rCheckMonth", SqlDbType.Int, CheckList.CheckMonth.ToString()),
                        clConnObj.GetSqlParam("@rBuilder1", SqlDbType.VarChar, Builder1),
                        clConnObj.GetSqlParam("@rBuilder2", SqlDbType.VarChar, Builder2),
                         clConnObj.GetSqlParam("@rorgid", SqlDbType.VarChar, Orgid.ToString())


                        ).Result.ToList();

                if (DetailList.Count > 0)
                {
                    for (int i = 0; i < DetailList.Count; i++)
                    {
                        var SingleDetailList = new AmbulanceMaster();
                        SingleDetailList.AmbulanceMedicineCheckId = DetailList[i].AmbulanceMedicineCheckId;
                        SingleDetailList.CheckId = DetailList[i].CheckId;
                        SingleDetailList.MedicineId = DetailList[i].MedicineId;
                        SingleDetailList.StockItemId = DetailList[i].StockItemId;
                        SingleDetailList.StockItemName = DetailList[i].StockItemName;
                        SingleDetailList.AmbulanceCode = DetailList[i].AmbulanceCode;
                        SingleDetailList.AssetName = DetailList[i].AssetName;
                        SingleDetailList.CheckYear = DetailList[i].CheckYear;
                        SingleDetailList.CheckMonth = DetailList[i].CheckMonth;
                        SingleDetailList.IsObsolete = DetailList[i].IsObsolete;
                        SingleDetailList.Day1 = DetailList[i].Day1 == null ? false : DetailList[i].Day1;
                        SingleDetailList.Day2 = DetailList[i].Day2 == null ? false : DetailList[i].Day2;
                        SingleDetailList.Day3 = DetailList[i].Day3 == null ? false : DetailList[i].Day3;
                        SingleDetailList.Day4 = DetailList[i].Day4 == null ? false : DetailList[i].Day4;
                        SingleDetailList.Day5 = DetailList[i].Day5 == null ? false : DetailList[i].Day5;
                        SingleDetailList.Day6 = DetailList[i].Day6 == null ? false : DetailList[i].Day6;
                        SingleDetailList.Day7 = DetailList[i].Day7 == null ? false : DetailList[i].Day7;
                        SingleDetailList.Day8 = DetailList[i].Day8 == null ? false : DetailList[i].Day8;
                        SingleDetailList.Day9 = DetailList[i].Day9 == null ? false : DetailList[i].Day9;
                        SingleDetailList.Day10 = DetailList[i].Day10 == null ? false : DetailList[i].Day10;
                        SingleDetailList.Day11 = DetailList[i].Day11 == null ? false : DetailList[i].Day11;
                        SingleDetailList.Day12 = DetailList[i].Day12 == null ? false : DetailList[i].Day12;
                        SingleDetailList.Day13 = DetailList[i].Day13 == null ? false : DetailList[i].Day13;
                        SingleDetailList.Day14 = DetailList[i].Day14 == null ? false : DetailList[i].Day14;
                        SingleDetailList.Day15 = DetailList[i].Day15 == null ? false : DetailList[i].Day15;
                        SingleDetailList.Day16 = DetailList[i].Day16 == null ? false : DetailList[i].Day16;
                        SingleDetailList.Day17 = DetailList[i].Day17 == null ? false : DetailList[i].Day17;
                        SingleDetailList.Day18 = DetailList[i].Day18 == null ? false : DetailList[i].Day18;
                        SingleDetailList.Day19 = DetailList[i].Day19 == null ? false : DetailList[i].Day19;
                        SingleDetailList.Day20 = DetailList[i].Day20 == null ? false : DetailList[i].Day20;
                        SingleDetailList.Day21 = DetailList[i].Day21 == null ? false : DetailList[i].Day21;
                        SingleDetailList.Day22 = DetailList[i].Day22 == null ? false : DetailList[i].Day22;
                        SingleDetailList.Day23 = DetailList[i].Day23 == null ? false : DetailList[i].Day23;
                        SingleDetailList.Day24 = DetailList[i].Day24 == null ? false : DetailList[i].Day24;
                        SingleDetailList.Day25 = DetailList[i].Day25 == null ? false : DetailList[i].Day25;
                        SingleDetailList.Day26 = DetailList[i].Day26 == null ? false : DetailList[i].Day26;
                        SingleDetailList.Day27 = DetailList[i].Day27 == null ? false : DetailList[i].Day27;
                        SingleDetailList.Day28 = DetailList[i].Day28 == null ? false : DetailList[i].Day28;
                        SingleDetailList.Day29 = DetailList[i].Day29 == null ? false : DetailList[i].Day29;
                        SingleDetailList.Day30 = DetailList[i].Day30 == null ? false : DetailList[i].Day30;
                        SingleDetailList.Day31 = DetailList[i].Day31 == null ? false : DetailList[i].Day31;

                        SingleDetailList.Remark1 = DetailList[i].Remark1 == null ? null : DetailList[i].Remark1;
                        SingleDetailList.Remark2 = DetailList[i].Remark2 == null ? null : DetailList[i].Remark2;
                        SingleDetailList.Remark3 = DetailList[i].Remark3 == null ? null : DetailList[i].Remark3;
                        SingleDetailList.Remark4 = DetailList[i].Remark4 == null ? null : DetailList[i].Remark4;
                        SingleDetailList.Remark5 = DetailList[i].Remark5 == null ? null : DetailList[i].Remark5;
                        SingleDetailList.Remark6 = DetailList[i].Remark6 == null ? null : DetailList[i].Remark6;
                        SingleDetailList.Remark7 = DetailList[i].Remark7 == null ? null : DetailList[i].Remark7;
                        SingleDetailList.Remark8 = DetailList[i].Remark8 == null ? null : DetailList[i].Remark8;
                        SingleDetailList.Remark9 = DetailList[i].Remark9 == null ? null : DetailList[i].Remark9;
                        SingleDetailList.Remark10 = DetailList[i].Remark10 == null ? null : DetailList[i].Remark10;
                        SingleDetailList.Remark11 = DetailList[i].Remark11 == null ? null : DetailList[i].Remark11;
                        SingleDetailList.Remark12 = DetailList[i].Remark12 == null ? null : DetailList[i].Remark12;
                        SingleDetailList.Remark13 = DetailList[i].Remark13 == null ? null : DetailList[i].Remark13;
                        SingleDetailList.Remark14 = DetailList[i].Remark14 == null ? null : DetailList[i].Remark14;
                        SingleDetailList.Remark15 = DetailList[i].Remark15 == null ? null : DetailList[i].Remark15;
                        SingleDetailList.Remark16 = DetailList[i].Remark16 == null ? null : DetailList[i].Remark16;
                        SingleDetailList.Remark17 = DetailList[i].Remark17 == null ? null : DetailList[i].Remark17;
                        SingleDetailList.Remark18 = DetailList[i].Remark18 == null ? null : DetailList[i].Remark18;
                        SingleDetailList.Remark19 = DetailList[i].Remark19 == null ? null : DetailList[i].Remark19;
                        SingleDetailList.Remark20 = DetailList[i].Remark20 == null ? null : DetailList[i].Remark20;
                        SingleDetailList.Remark21 = DetailList[i].Remark21 == null ? null : DetailList[i].Remark21;
                        SingleDetailList.Remark22 = DetailList[i].Remark22 == null ? null : DetailList[i].Remark22;
                        SingleDetailList.Remark23 = DetailList[i].Remark23 == null ? null : DetailList[i].Remark23;
                        SingleDetailList.Remark24 = DetailList[i].Remark24 == null ? null : DetailList[i].Remark24;
                        SingleDetailList.Remark25 = DetailList[i].Remark25 == null ? null : DetailList[i].Remark25;
                        SingleDetailList.Remark26 = DetailList[i].Remark26 == null ? null : DetailList[i].Remark26;
                        SingleDetailList.Remark27 = DetailList[i].Remark27 == null ? null : DetailList[i].Remark27;
                        SingleDetailList.Remark28 = DetailList[i].Remark28 == null ? null : DetailList[i].Remark28;
                        SingleDetailList.Remark29 = DetailList[i].Remark29 == null ? null : DetailList[i].Remark29;
                        SingleDetailList.Remark30 = DetailList[i].Remark30 == null ? null : DetailList[i].Remark30;
                        SingleDetailList.Remark31 = DetailList[i].Remark31 == null ? null : DetailList[i].Remark31;
                        FinalList.Add(SingleDetailList);
                    }
                }


               
              

            }
            catch (Exception ex)
            {
                // Only the outer exception is logged here. The list returned is whatever FinalList
                // held when the failure happened.
                Serilog.Log.Error(ex, ex.Message);

            }

            // Holds the procedure's rows after a successful query.
            return FinalList;

        }






        /// <summary>
        /// Forwards one removal request to its procedure. It passes the check id, the medicine id,
        /// DeleteAmbulanceMedicineCheckId, the IsColoumn flag and the Coloumn text, and returns the
        /// procedure's scalar as a long, or 0 when the call throws.
        /// </summary>
        public async Task<long> DeleteAmbulanceMedicineCheckDetail(AmbulanceMaster AmbulanceData)
        {

            // Stays 0 if the call throws.
            long ReturnCode = 0;

            string _MedicineCheckDelete = "sSupport.pAmbulanceMedicineCheckRemove";
            try
            {
                // All three ids are sent as BigInt here, while the create methods send their ids
                // as Int.
                var DataDelete = await clConnObj.ExecuteSQLScalarAsync(_MedicineCheckDelete, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rAmbulanceMedicineCheckId", SqlDbType.BigInt, AmbulanceData.AmbulanceMedicineCheckId.ToString()),
                clConnObj.GetSqlParam("@rAmbulanceMedicineId", SqlDbType.BigInt, AmbulanceData.MedicineId.ToString()),
                clConnObj.GetSqlParam("@rDeleteAmbulanceMedicineCheckId", SqlDbType.BigInt, AmbulanceData.DeleteAmbulanceMedicineCheckId.ToString()),
                clConnObj.GetSqlParam("@rIsColoumn", SqlDbType.Bit, AmbulanceData.IsColoumn.ToString()),
                clConnObj.GetSqlParam("@rColoumn", SqlDbType.VarChar, AmbulanceData.Coloumn)
           );

           
                // A null scalar and a caught exception both leave 0, so this value alone does not
                // show which of the two happened.
                ReturnCode = Convert.ToInt64(DataDelete);
            
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);

            }
            // The caller receives the procedure's scalar, or 0.
            return ReturnCode;

        }



    }
}
