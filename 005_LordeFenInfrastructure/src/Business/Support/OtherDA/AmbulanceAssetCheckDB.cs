/*
 * Saves and reads monthly ambulance check sheets through SQL Server stored procedures in the
 * sSupport schema. There are two parallel flows: one keyed by asset ids and one keyed by vehicle
 * ids. A save first writes a header for ambulance, year, month and org id and reads back a numeric
 * id. Only when that id is positive and the sheet has items does it send one detail row per item,
 * each with 31 day flags. Reads pass the ambulance, year, month and two builder strings, then copy
 * each row into a fresh object with null day flags turned to false. Each database call goes
 * through a newly built clConn, and each database method logs its failures through Serilog.
 */
using System.Collections.Generic;
using System.Data;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    /// <summary>
    /// Holds only the injected connection options and no other state between calls. The methods are
    /// independent of each other, except that each create method calls its matching detail method.
    /// </summary>
    public class AmbulanceAssetCheckDB
    {

        /// <summary>
        /// The class never reads a value out of these options itself; it hands them unchanged to
        /// clConn on every access to clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public AmbulanceAssetCheckDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            // Stores the options reference as given, with no null check made here.
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn on each access and caches none. A header save reads this property
        /// six times, once for the call and once for each of its five parameters, so it works with
        /// six distinct instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Saves a header and then its detail rows, returning the header id or 0 when anything
        /// fails. Example: if the procedure returns "42" and CheckList has 3 items, the detail
        /// method is called once with 42 and sends 3 rows, and 42 is returned. If it returns "0" or
        /// CheckList is empty, no detail is sent.
        /// </summary>
        public async Task<long> CreateAmbulanceAssetCheck(AmbulanceMaster AssetCheckData, List<AmbulanceMaster> CheckList)
        {
            // Result starts at 0 so that every failure path falls back to 0; CheckResult takes the
            // incoming Id and is handed on to the detail method.
            long Result = 0; long CheckResult = AssetCheckData.Id;
            // The scalar this procedure returns becomes the method's result and the id passed to
            // every detail row.
            string _AssetCheckAdd = "sSupport.pAmbulanceAssetCheckAdd";
            // Any exception in the header call, the conversion or the detail rows ends in the
            // catch below, which logs it and resets Result to 0.
            try
            {
                // Each of the five values is passed as its string form together with
                // SqlDbType.Int, and the scalar comes back as a string.
                string str = await clConnObj.ExecuteSQLScalarAsync(_AssetCheckAdd, CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rId", SqlDbType.Int, AssetCheckData.Id.ToString()),
                  clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AssetCheckData.AmbulanceId.ToString()), 
                  clConnObj.GetSqlParam("@rCheckYear", SqlDbType.Int, AssetCheckData.CheckYear.ToString()),
                  clConnObj.GetSqlParam("@rCheckMonth", SqlDbType.Int, AssetCheckData.CheckMonth.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AssetCheckData.OrgId.ToString())
                  );
                
                // Convert.ToInt64 returns 0 for a null string and throws FormatException for text
                // that is not a whole number; that throw lands in the catch and the method returns
                // 0.
                Result = Convert.ToInt64(str);
                // Detail rows are written only after a positive header id; a zero or negative
                // result, or an empty list, skips them. A null CheckList throws here and also ends
                // as 0.
                if (Result > 0 && CheckList.Count > 0)
                {
                    // long.Parse(Result.ToString()) yields the same value, so the detail rows
                    // receive exactly the id just returned. The detail method rethrows its errors,
                    // and the catch turns them into a 0 result even though the header call has
                    // already run.
                    await CreateAmbulanceAssetCheckDetail(CheckList, long.Parse(Result.ToString()), CheckResult);
                }
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); Result = 0; }
            // Returns the header id on success, including when there were no detail items, and 0
            // after any caught exception.
            return Result;
        }

        /// <summary>
        /// Sends each item of CheckList to the detail procedure in turn, one awaited call per item,
        /// combining the header id from the caller with the item's own ids and its 31 day flags.
        /// </summary>
        public async Task<long> CreateAmbulanceAssetCheckDetail(List<AmbulanceMaster> CheckList, long AssetCheckId, long CheckResult)
        {
            
            // Only the value from the last row survives the loop. With an empty list the method
            // returns 0.
            long DetailResult = 0;
           
            // Unbracketed schema-qualified name; the parameter flow uses the bracketed form, which
            // SQL Server resolves the same way.
            string _AssetCheckDetailAdd = "sSupport.pAmbulanceAssetCheckDetailAdd";
            try
            {
                // Rows are sent in list order. If row k throws, rows before k are already stored
                // and the rest are skipped. The error is logged and rethrown.
                foreach (AmbulanceMaster obj in CheckList)
                {
                    // Thirty-four parameters per row: three Int ids, then @rDay1 to @rDay31 as
                    // Bit. Each flag is passed through ToString, so a true flag travels as the
                    // text "True".
                    string str = await clConnObj.ExecuteSQLScalarAsync(_AssetCheckDetailAdd, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rCheckId", SqlDbType.Int, obj.AmbulanceAssetCheckId.ToString()),
                        clConnObj.GetSqlParam("@rAmbulanceAssetCheckId", SqlDbType.Int, obj.AssetId.ToString()),
                        clConnObj.GetSqlParam("@rAmbulanceAssetId", SqlDbType.Int, AssetCheckId.ToString()),
                        clConnObj.GetSqlParam("@rDay1", SqlDbType.Bit, obj.Day1.ToString()),
                        clConnObj.GetSqlParam("@rDay2", SqlDbType.Bit, obj.Day2.ToString()),
                        clConnObj.GetSqlParam("@rDay3", SqlDbType.Bit, obj.Day3.ToString()),
                        clConnObj.GetSqlParam("@rDay4", SqlDbType.Bit, obj.Day4.ToString()),
                        clConnObj.GetSqlParam("@rDay5", SqlDbType.Bit, obj.Day5.ToString()),
                        clConnObj.GetSqlParam("@rDay6", SqlDbType.Bit, obj.Day6.ToString()),
                        clConnObj.GetSqlParam("@rDay7", SqlDbType.Bit, obj.Day7.ToString()),
                        clConnObj.GetSqlParam("@rDay8", SqlDbType.Bit, obj.Day8.ToString()),
                        clConnObj.GetSqlParam("@rDay9", SqlDbType.Bit, obj.Day9.ToString()),
                        clConnObj.GetSqlParam("@rDay10", SqlDbType.Bit, obj.Day10.ToString()),
                        clConnObj.GetSqlParam("@rDay11", SqlDbType.Bit, obj.Day11.ToString()),
                        clConnObj.GetSqlParam("@rDay12", SqlDbType.Bit, obj.Day12.ToString()),
                        clConnObj.GetSqlParam("@rDay13", SqlDbType.Bit, obj.Day13.ToString()),
                        clConnObj.GetSqlParam("@rDay14", SqlDbType.Bit, obj.Day14.ToString()),
                        clConnObj.GetSqlParam("@rDay15", SqlDbType.Bit, obj.Day15.ToString()),
                        clConnObj.GetSqlParam("@rDay16", SqlDbType.Bit, obj.Day16.ToString()),
                        clConnObj.GetSqlParam("@rDay17", SqlDbType.Bit, obj.Day17.ToString()),
                        clConnObj.GetSqlParam("@rDay18", SqlDbType.Bit, obj.Day18.ToString()),
                        clConnObj.GetSqlParam("@rDay19", SqlDbType.Bit, obj.Day19.ToString()),
                        clConnObj.GetSqlParam("@rDay20", SqlDbType.Bit, obj.Day20.ToString()),
                        clConnObj.GetSqlParam("@rDay21", SqlDbType.Bit, obj.Day21.ToString()),
                        clConnObj.GetSqlParam("@rDay22", SqlDbType.Bit, obj.Day22.ToString()),
                        clConnObj.GetSqlParam("@rDay23", SqlDbType.Bit, obj.Day23.ToString()),
                        clConnObj.GetSqlParam("@rDay24", SqlDbType.Bit, obj.Day24.ToString()),
                        clConnObj.GetSqlParam("@rDay25", SqlDbType.Bit, obj.Day25.ToString()),
                        clConnObj.GetSqlParam("@rDay26", SqlDbType.Bit, obj.Day26.ToString()),
                        clConnObj.GetSqlParam("@rDay27", SqlDbType.Bit, obj.Day27.ToString()),
                        clConnObj.GetSqlParam("@rDay28", SqlDbType.Bit, obj.Day28.ToString()),
                        clConnObj.GetSqlParam("@rDay29", SqlDbType.Bit, obj.Day29.ToString()),
                        clConnObj.GetSqlParam("@rDay30", SqlDbType.Bit, obj.Day30.ToString()),
                        clConnObj.GetSqlParam("@rDay31", SqlDbType.Bit, obj.Day31.ToString())
                        );
                    
                    // A scalar that is not a number throws here, after this item's procedure call
                    // has already run, and so stops the loop at this item.
                    DetailResult = Convert.ToInt64(str);
                }
            }
            catch (Exception ex)
            {Log.Error(ex, ex.Message);
                // throw; keeps the original stack trace. The exception reaches
                // CreateAmbulanceAssetCheck, which logs it again and returns 0.
                throw;
                
            }
            // A return of 0 means no rows were written. A failure is logged and rethrown.
            return DetailResult;
        }

        /// <summary>
        /// Same save sequence as CreateAmbulanceAssetCheck, but against the parameter-check
        /// procedures. The header takes the same five Int values, and a positive id with a
        /// non-empty list triggers CreateAmbulanceAssetParameterCheckDetail.
        /// </summary>
        public async Task<long> CreateAmbulanceAssetParameterCheck(AmbulanceMaster AssetCheckData, List<AmbulanceMaster> CheckList)
        {
            // As in the asset flow, 0 is the fallback result and CheckResult carries the incoming
            // Id on to the detail method.
            long Result = 0; long CheckResult = AssetCheckData.Id;
            // Bracketed schema and procedure name; with CommandType.StoredProcedure the whole
            // string is used as the procedure name.
            string _AssetCheckAdd = "[sSupport].[pAmbulanceAssetParameterCheckAdd]";
            // A failure in the header call, the conversion or any detail row is caught below and
            // ends with a 0 result.
            try
            {
                string str = await clConnObj.ExecuteSQLScalarAsync(_AssetCheckAdd, CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rId", SqlDbType.Int, AssetCheckData.Id.ToString()),
                  clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, AssetCheckData.AmbulanceId.ToString()),
                  clConnObj.GetSqlParam("@rCheckYear", SqlDbType.Int, AssetCheckData.CheckYear.ToString()),
                  clConnObj.GetSqlParam("@rCheckMonth", SqlDbType.Int, AssetCheckData.CheckMonth.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AssetCheckData.OrgId.ToString())
                  );

                // A null scalar becomes 0 and so skips the detail rows; text that is not a number
                // throws and ends in the catch with 0.
                Result = Convert.ToInt64(str);
                // Example: a header id of 15 with an empty CheckList returns 15 and sends no
                // detail. A header id of 0 with five items returns 0 and sends none of the five.
                if (Result > 0 && CheckList.Count > 0)
                {
                    // The detail method rethrows on failure. That exception lands in the catch
                    // below, so the caller gets 0.
                    await CreateAmbulanceAssetParameterCheckDetail(CheckList, long.Parse(Result.ToString()), CheckResult);
                }
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); Result = 0; }
            // Returns the header id, or 0 after a failure in either the header call or any detail
            // row.
            return Result;
        }

        /// <summary>
        /// Writes one vehicle-parameter detail row per item. Like the equipment version, an error
        /// is logged and then rethrown.
        /// </summary>
        public async Task<long> CreateAmbulanceAssetParameterCheckDetail(List<AmbulanceMaster> CheckList, long AssetCheckId, long CheckResult)
        {
            
            // Holds the scalar of the most recent row. With an empty list no call is made and 0 is
            // returned.
            long DetailResult = 0;
            List<Result> ResultList = new List<Result>();

            string _AssetCheckDetailAdd = "[sSupport].[pAmbulanceAssetParameterCheckDetailAdd]";
            // Rows are sent in list order. A failure on one row leaves the calls for earlier rows
            // already run and skips every later row.
            try
            {
                // Each call is awaited before the next starts, so the rows never go to the
                // database concurrently.
                foreach (AmbulanceMaster obj in CheckList)
                {

                    // The scalar is converted inline. The first Int slot takes
                    // AmbulanceVehicleCheckId where the asset flow uses AmbulanceAssetCheckId, and
                    // the 31 Bit flags follow in day order.
                    DetailResult = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_AssetCheckDetailAdd, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rCheckId", SqlDbType.Int, obj.AmbulanceVehicleCheckId.ToString()),
                        clConnObj.GetSqlParam("@rAmbulanceAssetCheckId", SqlDbType.Int, obj.AssetId.ToString()),
                        clConnObj.GetSqlParam("@rAmbulanceAssetId", SqlDbType.Int, AssetCheckId.ToString()),
                        clConnObj.GetSqlParam("@rDay1", SqlDbType.Bit, obj.Day1.ToString()),
                        clConnObj.GetSqlParam("@rDay2", SqlDbType.Bit, obj.Day2.ToString()),
                        clConnObj.GetSqlParam("@rDay3", SqlDbType.Bit, obj.Day3.ToString()),
                        clConnObj.GetSqlParam("@rDay4", SqlDbType.Bit, obj.Day4.ToString()),
                        clConnObj.GetSqlParam("@rDay5", SqlDbType.Bit, obj.Day5.ToString()),
                        clConnObj.GetSqlParam("@rDay6", SqlDbType.Bit, obj.Day6.ToString()),
                        clConnObj.GetSqlParam("@rDay7", SqlDbType.Bit, obj.Day7.ToString()),
                        clConnObj.GetSqlParam("@rDay8", SqlDbType.Bit, obj.Day8.ToString()),
                        clConnObj.GetSqlParam("@rDay9", SqlDbType.Bit, obj.Day9.ToString()),
                        clConnObj.GetSqlParam("@rDay10", SqlDbType.Bit, obj.Day10.ToString()),
                        clConnObj.GetSqlParam("@rDay11", SqlDbType.Bit, obj.Day11.ToString()),
                        clConnObj.GetSqlParam("@rDay12", SqlDbType.Bit, obj.Day12.ToString()),
                        clConnObj.GetSqlParam("@rDay13", SqlDbType.Bit, obj.Day13.ToString()),
                        clConnObj.GetSqlParam("@rDay14", SqlDbType.Bit, obj.Day14.ToString()),
                        clConnObj.GetSqlParam("@rDay15", SqlDbType.Bit, obj.Day15.ToString()),
                        clConnObj.GetSqlParam("@rDay16", SqlDbType.Bit, obj.Day16.ToString()),
                        clConnObj.GetSqlParam("@rDay17", SqlDbType.Bit, obj.Day17.ToString()),
                        clConnObj.GetSqlParam("@rDay18", SqlDbType.Bit, obj.Day18.ToString()),
                        clConnObj.GetSqlParam("@rDay19", SqlDbType.Bit, obj.Day19.ToString()),
                        clConnObj.GetSqlParam("@rDay20", SqlDbType.Bit, obj.Day20.ToString()),
                        clConnObj.GetSqlParam("@rDay21", SqlDbType.Bit, obj.Day21.ToString()),
                        clConnObj.GetSqlParam("@rDay22", SqlDbType.Bit, obj.Day22.ToString()),
                        clConnObj.GetSqlParam("@rDay23", SqlDbType.Bit, obj.Day23.ToString()),
                        clConnObj.GetSqlParam("@rDay24", SqlDbType.Bit, obj.Day24.ToString()),
                        clConnObj.GetSqlParam("@rDay25", SqlDbType.Bit, obj.Day25.ToString()),
                        clConnObj.GetSqlParam("@rDay26", SqlDbType.Bit, obj.Day26.ToString()),
                        clConnObj.GetSqlParam("@rDay27", SqlDbType.Bit, obj.Day27.ToString()),
                        clConnObj.GetSqlParam("@rDay28", SqlDbType.Bit, obj.Day28.ToString()),
                        clConnObj.GetSqlParam("@rDay29", SqlDbType.Bit, obj.Day29.ToString()),
                        clConnObj.GetSqlParam("@rDay30", SqlDbType.Bit, obj.Day30.ToString()),
                        clConnObj.GetSqlParam("@rDay31", SqlDbType.Bit, obj.Day31.ToString())
                        ));
                }
            }
            catch (Exception ex)
            {Log.Error(ex, ex.Message);
                // Because the exception propagates, no DetailResult from rows already sent reaches
                // a caller.
                throw;
            }
            // A direct caller gets the last row's scalar. Through the header method this value is
            // awaited but not used.
            return DetailResult;
        }

        /// <summary>
        /// Reads the check rows for one ambulance, year and month and returns a normalised copy of
        /// each row. The two builder strings pass through unchanged. Only AmbulanceId, CheckYear
        /// and CheckMonth are read from the CheckList argument.
        /// </summary>
        public async Task<List<AmbulanceMaster>> GetAmbulanceAssetCheckList(AmbulanceMaster CheckList, string Builder1, string Builder2)
        {
            // Raw rows as ExecuteSQLAsync maps them onto AmbulanceMaster.
            List<AmbulanceMaster> AmbulanceAssetCheckList = new List<AmbulanceMaster>();
            // The list actually returned: fresh objects filled from the raw rows.
            List<AmbulanceMaster> ResultAmbulanceAssetCheckList = new List<AmbulanceMaster>();

            // Procedure that supplies the check rows for the equipment flow.
            string _AmbulanceAssetCheckList = "sSupport.pAmbulanceAssetCheckGetNew";
            // Errors are logged and swallowed; the caller still receives a list.
            try
            {
                // Pairs the name AmbulanceAssetId with AssetId, the property copied below, and
                // hands the pair to customMapper.
                Dictionary<string, string> columnMappings = new Dictionary<string, string>()
                {
                    {"AmbulanceAssetId", "AssetId"}
                };
                clConnObj.customMapper<AmbulanceMaster>(columnMappings);

                // Five parameters: three Int values taken from CheckList and the two builder
                // strings as VarChar. ToList materialises the result so the loop can index it.
                AmbulanceAssetCheckList = (await clConnObj.ExecuteSQLAsync<AmbulanceMaster>(_AmbulanceAssetCheckList, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, CheckList.AmbulanceId.ToString()),
                clConnObj.GetSqlParam("@rCheckYear", SqlDbType.Int, CheckList.CheckYear.ToString()),
                clConnObj.GetSqlParam("@rCheckMonth", SqlDbType.Int, CheckList.CheckMonth.ToString()),
                clConnObj.GetSqlParam("@rBuilder1", SqlDbType.VarChar, Builder1),
                clConnObj.GetSqlParam("@rBuilder2", SqlDbType.VarChar, Builder2)
                )).ToList();

                // An empty result skips the copy, leaving the returned list empty rather than
                // null.
                if (AmbulanceAssetCheckList.Count > 0)
                {
                    for (int i = 0; i < AmbulanceAssetCheckList.Count; i++)
                    {
                        // Each raw row becomes a new AmbulanceMaster. Properties not copied here,
                        // such as Id, AmbulanceId and OrgId, keep whatever a new AmbulanceMaster
                        // starts with.
                        AmbulanceMaster Result = new AmbulanceMaster();
                        // Identity and descriptive fields are copied as read, with no null
                        // handling.
                        Result.AmbulanceAssetCheckId = AmbulanceAssetCheckList[i].AmbulanceAssetCheckId;
                        Result.CheckId = AmbulanceAssetCheckList[i].CheckId;
                        Result.AssetId = AmbulanceAssetCheckList[i].AssetId;
                        Result.AmbulanceCode = AmbulanceAssetCheckList[i].AmbulanceCode;
                        Result.AssetName = AmbulanceAssetCheckList[i].AssetName;
                        Result.CheckYear = AmbulanceAssetCheckList[i].CheckYear;
                        Result.CheckMonth = AmbulanceAssetCheckList[i].CheckMonth;
                        Result.IsObsolete = AmbulanceAssetCheckList[i].IsObsolete;
                        // A null day flag becomes false, so callers see only true or false.
                        // Example: a row with Day1 null and Day2 true yields Day1 false and Day2
                        // true.
                        Result.Day1 = AmbulanceAssetCheckList[i].Day1 == null ? false : AmbulanceAssetCheckList[i].Day1;
                        Result.Day2 = AmbulanceAssetCheckList[i].Day2 == null ? false : AmbulanceAssetCheckList[i].Day2;
                        Result.Day3 = AmbulanceAssetCheckList[i].Day3 == null ? false : AmbulanceAssetCheckList[i].Day3;
                        Result.Day4 = AmbulanceAssetCheckList[i].Day4 == null ? false : AmbulanceAssetCheckList[i].Day4;
                        Result.Day5 = AmbulanceAssetCheckList[i].Day5 == null ? false : AmbulanceAssetCheckList[i].Day5;
                        Result.Day6 = AmbulanceAssetCheckList[i].Day6 == null ? false : AmbulanceAssetCheckList[i].Day6;
                        Result.Day7 = AmbulanceAssetCheckList[i].Day7 == null ? false : AmbulanceAssetCheckList[i].Day7;
                        Result.Day8 = AmbulanceAssetCheckList[i].Day8 == null ? false : AmbulanceAssetCheckList[i].Day8;
                        Result.Day9 = AmbulanceAssetCheckList[i].Day9 == null ? false : AmbulanceAssetCheckList[i].Day9;
                        Result.Day10 = AmbulanceAssetCheckList[i].Day10 == null ? false : AmbulanceAssetCheckList[i].Day10;
                        Result.Day11 = AmbulanceAssetCheckList[i].Day11 == null ? false : AmbulanceAssetCheckList[i].Day11;
                        Result.Day12 = AmbulanceAssetCheckList[i].Day12 == null ? false : AmbulanceAssetCheckList[i].Day12;
                        Result.Day13 = AmbulanceAssetCheckList[i].Day13 == null ? false : AmbulanceAssetCheckList[i].Day13;
                        Result.Day14 = AmbulanceAssetCheckList[i].Day14 == null ? false : AmbulanceAssetCheckList[i].Day14;
                        Result.Day15 = AmbulanceAssetCheckList[i].Day15 == null ? false : AmbulanceAssetCheckList[i].Day15;
                        Result.Day16 = AmbulanceAssetCheckList[i].Day16 == null ? false : AmbulanceAssetCheckList[i].Day16;
                        Result.Day17 = AmbulanceAssetCheckList[i].Day17 == null ? false : AmbulanceAssetCheckList[i].Day17;
                        Result.Day18 = AmbulanceAssetCheckList[i].Day18 == null ? false : AmbulanceAssetCheckList[i].Day18;
                        Result.Day19 = AmbulanceAssetCheckList[i].Day19 == null ? false : AmbulanceAssetCheckList[i].Day19;
                        Result.Day20 = AmbulanceAssetCheckList[i].Day20 == null ? false : AmbulanceAssetCheckList[i].Day20;
                        Result.Day21 = AmbulanceAssetCheckList[i].Day21 == null ? false : AmbulanceAssetCheckList[i].Day21;
                        Result.Day22 = AmbulanceAssetCheckList[i].Day22 == null ? false : AmbulanceAssetCheckList[i].Day22;
                        Result.Day23 = AmbulanceAssetCheckList[i].Day23 == null ? false : AmbulanceAssetCheckList[i].Day23;
                        Result.Day24 = AmbulanceAssetCheckList[i].Day24 == null ? false : AmbulanceAssetCheckList[i].Day24;
                        Result.Day25 = AmbulanceAssetCheckList[i].Day25 == null ? false : AmbulanceAssetCheckList[i].Day25;
                        Result.Day26 = AmbulanceAssetCheckList[i].Day26 == null ? false : AmbulanceAssetCheckList[i].Day26;
                        Result.Day27 = AmbulanceAssetCheckList[i].Day27 == null ? false : AmbulanceAssetCheckList[i].Day27;
                        Result.Day28 = AmbulanceAssetCheckList[i].Day28 == null ? false : AmbulanceAssetCheckList[i].Day28;
                        Result.Day29 = AmbulanceAssetCheckList[i].Day29 == null ? false : AmbulanceAssetCheckList[i].Day29;
                        Result.Day30 = AmbulanceAssetCheckList[i].Day30 == null ? false : AmbulanceAssetCheckList[i].Day30;
                        Result.Day31 = AmbulanceAssetCheckList[i].Day31 == null ? false : AmbulanceAssetCheckList[i].Day31;

                        // Remarks are copied as they are; a null remark stays null, unlike the day
                        // flags.
                        Result.Remark1 = AmbulanceAssetCheckList[i].Remark1 == null ? null : AmbulanceAssetCheckList[i].Remark1;
                        Result.Remark2 = AmbulanceAssetCheckList[i].Remark2 == null ? null : AmbulanceAssetCheckList[i].Remark2;
                        Result.Remark3 = AmbulanceAssetCheckList[i].Remark3 == null ? null : AmbulanceAssetCheckList[i].Remark3;
                        Result.Remark4 = AmbulanceAssetCheckList[i].Remark4 == null ? null : AmbulanceAssetCheckList[i].Remark4;
                        Result.Remark5 = AmbulanceAssetCheckList[i].Remark5 == null ? null : AmbulanceAssetCheckList[i].Remark5;
                        Result.Remark6 = AmbulanceAssetCheckList[i].Remark6 == null ? null : AmbulanceAssetCheckList[i].Remark6;
                        Result.Remark7 = AmbulanceAssetCheckList[i].Remark7 == null ? null : AmbulanceAssetCheckList[i].Remark7;
                        Result.Remark8 = AmbulanceAssetCheckList[i].Remark8 == null ? null : AmbulanceAssetCheckList[i].Remark8;
                        Result.Remark9 = AmbulanceAssetCheckList[i].Remark9 == null ? null : AmbulanceAssetCheckList[i].Remark9;
                        Result.Remark10 = AmbulanceAssetCheckList[i].Remark10 == null ? null : AmbulanceAssetCheckList[i].Remark10;
                        Result.Remark11 = AmbulanceAssetCheckList[i].Remark11 == null ? null : AmbulanceAssetCheckList[i].Remark11;
                        Result.Remark12 = AmbulanceAssetCheckList[i].Remark12 == null ? null : AmbulanceAssetCheckList[i].Remark12;
                        Result.Remark13 = AmbulanceAssetCheckList[i].Remark13 == null ? null : AmbulanceAssetCheckList[i].Remark13;
                        Result.Remark14 = AmbulanceAssetCheckList[i].Remark14 == null ? null : AmbulanceAssetCheckList[i].Remark14;
                        Result.Remark15 = AmbulanceAssetCheckList[i].Remark15 == null ? null : AmbulanceAssetCheckList[i].Remark15;
                        Result.Remark16 = AmbulanceAssetCheckList[i].Remark16 == null ? null : AmbulanceAssetCheckList[i].Remark16;
                        Result.Remark17 = AmbulanceAssetCheckList[i].Remark17 == null ? null : AmbulanceAssetCheckList[i].Remark17;
                        Result.Remark18 = AmbulanceAssetCheckList[i].Remark18 == null ? null : AmbulanceAssetCheckList[i].Remark18;
                        Result.Remark19 = AmbulanceAssetCheckList[i].Remark19 == null ? null : AmbulanceAssetCheckList[i].Remark19;
                        Result.Remark20 = AmbulanceAssetCheckList[i].Remark20 == null ? null : AmbulanceAssetCheckList[i].Remark20;
                        Result.Remark21 = AmbulanceAssetCheckList[i].Remark21 == null ? null : AmbulanceAssetCheckList[i].Remark21;
                        Result.Remark22 = AmbulanceAssetCheckList[i].Remark22 == null ? null : AmbulanceAssetCheckList[i].Remark22;
                        Result.Remark23 = AmbulanceAssetCheckList[i].Remark23 == null ? null : AmbulanceAssetCheckList[i].Remark23;
                        Result.Remark24 = AmbulanceAssetCheckList[i].Remark24 == null ? null : AmbulanceAssetCheckList[i].Remark24;
                        Result.Remark25 = AmbulanceAssetCheckList[i].Remark25 == null ? null : AmbulanceAssetCheckList[i].Remark25;
                        Result.Remark26 = AmbulanceAssetCheckList[i].Remark26 == null ? null : AmbulanceAssetCheckList[i].Remark26;
                        Result.Remark27 = AmbulanceAssetCheckList[i].Remark27 == null ? null : AmbulanceAssetCheckList[i].Remark27;
                        Result.Remark28 = AmbulanceAssetCheckList[i].Remark28 == null ? null : AmbulanceAssetCheckList[i].Remark28;
                        Result.Remark29 = AmbulanceAssetCheckList[i].Remark29 == null ? null : AmbulanceAssetCheckList[i].Remark29;
                        Result.Remark30 = AmbulanceAssetCheckList[i].Remark30 == null ? null : AmbulanceAssetCheckList[i].Remark30;
                        Result.Remark31 = AmbulanceAssetCheckList[i].Remark31 == null ? null : AmbulanceAssetCheckList[i].Remark31;

                        // Rows are added in the order the procedure returned them.
                        ResultAmbulanceAssetCheckList.Add(Result);
                    }
                }
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); }
            // Returns the copied rows. After a failure it returns what was collected before the
            // exception, which is an empty list if the query itself failed.
            return ResultAmbulanceAssetCheckList;
        }

        /// <summary>
        /// Vehicle-parameter counterpart of GetAmbulanceAssetCheckList. It sends the same five
        /// parameters to a different procedure. It uses VehicleId and VehicleParameter in place of
        /// AssetId and AssetName, and AmbulanceVehicleCheckId in place of AmbulanceAssetCheckId.
        /// </summary>
        public async Task<List<AmbulanceMaster>> GetAssetParameterCheckList(AmbulanceMaster CheckList, string Builder1, string Builder2)
        {
            List<AmbulanceMaster> AmbulanceAssetCheckList = new List<AmbulanceMaster>();

            List<AmbulanceMaster> ResultAmbulanceAssetCheckList = new List<AmbulanceMaster>();

            string _AmbulanceAssetCheckList = "[sSupport].[pAssetParameterCheckGet]";
            try
            {
                // Pairs AmbulanceVehicleId with the VehicleId property copied below, for
                // customMapper.
                Dictionary<string, string> columnMappings = new Dictionary<string, string>()
                {
                    {"AmbulanceVehicleId", "VehicleId"}
                };
                clConnObj.customMapper<AmbulanceMaster>(columnMappings);

                // Builder1 and Builder2 reach the procedure as VarChar text exactly as given.
                var ambulanceAssetCheckList = await clConnObj.ExecuteSQLAsync<AmbulanceMaster>(_AmbulanceAssetCheckList, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, CheckList.AmbulanceId.ToString()),
                clConnObj.GetSqlParam("@rCheckYear", SqlDbType.Int, CheckList.CheckYear.ToString()),
                clConnObj.GetSqlParam("@rCheckMonth", SqlDbType.Int, CheckList.CheckMonth.ToString()),
                clConnObj.GetSqlParam("@rBuilder1", SqlDbType.VarChar, Builder1),
                clConnObj.GetSqlParam("@rBuilder2", SqlDbType.VarChar, Builder2)
                );

                // Materialised once so the loop can count and index it.
                AmbulanceAssetCheckList = ambulanceAssetCheckList.ToList();

                if (AmbulanceAssetCheckList.Count > 0)
                {
                   
                    // Same copy as the asset read: one new object per raw row, in the order
                    // returned.
                    for (int i = 0; i < AmbulanceAssetCheckList.Count; i++)
                    {
                        // Each copy gets the vehicle fields, the 31 day flags with null turned to
                        // false and the 31 remarks as read.
                        AmbulanceMaster Result = new AmbulanceMaster();
                        Result.AmbulanceVehicleCheckId = AmbulanceAssetCheckList[i].AmbulanceVehicleCheckId;
                        Result.CheckId = AmbulanceAssetCheckList[i].CheckId;
                        Result.VehicleId = AmbulanceAssetCheckList[i].VehicleId;
                        Result.AmbulanceCode = AmbulanceAssetCheckList[i].AmbulanceCode;
                        Result.VehicleParameter = AmbulanceAssetCheckList[i].VehicleParameter;
                        Result.CheckYear = AmbulanceAssetCheckList[i].CheckYear;
                        Result.CheckMonth = AmbulanceAssetCheckList[i].CheckMonth;
                        Result.IsObsolete = AmbulanceAssetCheckList[i].IsObsolete;
                        Result.Day1 = AmbulanceAssetCheckList[i].Day1 == null ? false : AmbulanceAssetCheckList[i].Day1;
                        Result.Day2 = AmbulanceAssetCheckList[i].Day2 == null ? false : AmbulanceAssetCheckList[i].Day2;
                        Result.Day3 = AmbulanceAssetCheckList[i].Day3 == null ? false : AmbulanceAssetCheckList[i].Day3;
                        Result.Day4 = AmbulanceAssetCheckList[i].Day4 == null ? false : AmbulanceAssetCheckList[i].Day4;
                        Result.Day5 = AmbulanceAssetCheckList[i].Day5 == null ? false : AmbulanceAssetCheckList[i].Day5;
                        Result.Day6 = AmbulanceAssetCheckList[i].Day6 == null ? false : AmbulanceAssetCheckList[i].Day6;
                        Result.Day7 = AmbulanceAssetCheckList[i].Day7 == null ? false : AmbulanceAssetCheckList[i].Day7;
                        Result.Day8 = AmbulanceAssetCheckList[i].Day8 == null ? false : AmbulanceAssetCheckList[i].Day8;
                        Result.Day9 = AmbulanceAssetCheckList[i].Day9 == null ? false : AmbulanceAssetCheckList[i].Day9;
                        Result.Day10 = AmbulanceAssetCheckList[i].Day10 == null ? false : AmbulanceAssetCheckList[i].Day10;
                        Result.Day11 = AmbulanceAssetCheckList[i].Day11 == null ? false : AmbulanceAssetCheckList[i].Day11;
                        Result.Day12 = AmbulanceAssetCheckList[i].Day12 == null ? false : AmbulanceAssetCheckList[i].Day12;
                        Result.Day13 = AmbulanceAssetCheckList[i].Day13 == null ? false : AmbulanceAssetCheckList[i].Day13;
                        Result.Day14 = AmbulanceAssetCheckList[i].Day14 == null ? false : AmbulanceAssetCheckList[i].Day14;
                        Result.Day15 = AmbulanceAssetCheckList[i].Day15 == null ? false : AmbulanceAssetCheckList[i].Day15;
                        Result.Day16 = AmbulanceAssetCheckList[i].Day16 == null ? false : AmbulanceAssetCheckList[i].Day16;
                        Result.Day17 = AmbulanceAssetCheckList[i].Day17 == null ? false : AmbulanceAssetCheckList[i].Day17;
                        Result.Day18 = AmbulanceAssetCheckList[i].Day18 == null ? false : AmbulanceAssetCheckList[i].Day18;
                        Result.Day19 = AmbulanceAssetCheckList[i].Day19 == null ? false : AmbulanceAssetCheckList[i].Day19;
                        Result.Day20 = AmbulanceAssetCheckList[i].Day20 == null ? false : AmbulanceAssetCheckList[i].Day20;
                        Result.Day21 = AmbulanceAssetCheckList[i].Day21 == null ? false : AmbulanceAssetCheckList[i].Day21;
                        Result.Day22 = AmbulanceAssetCheckList[i].Day22 == null ? false : AmbulanceAssetCheckList[i].Day22;
                        Result.Day23 = AmbulanceAssetCheckList[i].Day23 == null ? false : AmbulanceAssetCheckList[i].Day23;
                        Result.Day24 = AmbulanceAssetCheckList[i].Day24 == null ? false : AmbulanceAssetCheckList[i].Day24;
                        Result.Day25 = AmbulanceAssetCheckList[i].Day25 == null ? false : AmbulanceAssetCheckList[i].Day25;
                        Result.Day26 = AmbulanceAssetCheckList[i].Day26 == null ? false : AmbulanceAssetCheckList[i].Day26;
                        Result.Day27 = AmbulanceAssetCheckList[i].Day27 == null ? false : AmbulanceAssetCheckList[i].Day27;
                        Result.Day28 = AmbulanceAssetCheckList[i].Day28 == null ? false : AmbulanceAssetCheckList[i].Day28;
                        Result.Day29 = AmbulanceAssetCheckList[i].Day29 == null ? false : AmbulanceAssetCheckList[i].Day29;
                        Result.Day30 = AmbulanceAssetCheckList[i].Day30 == null ? false : AmbulanceAssetCheckList[i].Day30;
                        Result.Day31 = AmbulanceAssetCheckList[i].Day31 == null ? false : AmbulanceAssetCheckList[i].Day31;

                        Result.Remark1 = AmbulanceAssetCheckList[i].Remark1 == null ? null : AmbulanceAssetCheckList[i].Remark1;
                        Result.Remark2 = AmbulanceAssetCheckList[i].Remark2 == null ? null : AmbulanceAssetCheckList[i].Remark2;
                        Result.Remark3 = AmbulanceAssetCheckList[i].Remark3 == null ? null : AmbulanceAssetCheckList[i].Remark3;
                        Result.Remark4 = AmbulanceAssetCheckList[i].Remark4 == null ? null : AmbulanceAssetCheckList[i].Remark4;
                        Result.Remark5 = AmbulanceAssetCheckList[i].Remark5 == null ? null : AmbulanceAssetCheckList[i].Remark5;
                        Result.Remark6 = AmbulanceAssetCheckList[i].Remark6 == null ? null : AmbulanceAssetCheckList[i].Remark6;
                        Result.Remark7 = AmbulanceAssetCheckList[i].Remark7 == null ? null : AmbulanceAssetCheckList[i].Remark7;
                        Result.Remark8 = AmbulanceAssetCheckList[i].Remark8 == null ? null : AmbulanceAssetCheckList[i].Remark8;
                        Result.Remark9 = AmbulanceAssetCheckList[i].Remark9 == null ? null : AmbulanceAssetCheckList[i].Remark9;
                        Result.Remark10 = AmbulanceAssetCheckList[i].Remark10 == null ? null : AmbulanceAssetCheckList[i].Remark10;
                        Result.Remark11 = AmbulanceAssetCheckList[i].Remark11 == null ? null : AmbulanceAssetCheckList[i].Remark11;
                        Result.Remark12 = AmbulanceAssetCheckList[i].Remark12 == null ? null : AmbulanceAssetCheckList[i].Remark12;
                        Result.Remark13 = AmbulanceAssetCheckList[i].Remark13 == null ? null : AmbulanceAssetCheckList[i].Remark13;
                        Result.Remark14 = AmbulanceAssetCheckList[i].Remark14 == null ? null : AmbulanceAssetCheckList[i].Remark14;
                        Result.Remark15 = AmbulanceAssetCheckList[i].Remark15 == null ? null : AmbulanceAssetCheckList[i].Remark15;
                        Result.Remark16 = AmbulanceAssetCheckList[i].Remark16 == null ? null : AmbulanceAssetCheckList[i].Remark16;
                        Result.Remark17 = AmbulanceAssetCheckList[i].Remark17 == null ? null : AmbulanceAssetCheckList[i].Remark17;
                        Result.Remark18 = AmbulanceAssetCheckList[i].Remark18 == null ? null : AmbulanceAssetCheckList[i].Remark18;
                        Result.Remark19 = AmbulanceAssetCheckList[i].Remark19 == null ? null : AmbulanceAssetCheckList[i].Remark19;
                        Result.Remark20 = AmbulanceAssetCheckList[i].Remark20 == null ? null : AmbulanceAssetCheckList[i].Remark20;
                        Result.Remark21 = AmbulanceAssetCheckList[i].Remark21 == null ? null : AmbulanceAssetCheckList[i].Remark21;
                        Result.Remark22 = AmbulanceAssetCheckList[i].Remark22 == null ? null : AmbulanceAssetCheckList[i].Remark22;
                        Result.Remark23 = AmbulanceAssetCheckList[i].Remark23 == null ? null : AmbulanceAssetCheckList[i].Remark23;
                        Result.Remark24 = AmbulanceAssetCheckList[i].Remark24 == null ? null : AmbulanceAssetCheckList[i].Remark24;
                        Result.Remark25 = AmbulanceAssetCheckList[i].Remark25 == null ? null : AmbulanceAssetCheckList[i].Remark25;
                        Result.Remark26 = AmbulanceAssetCheckList[i].Remark26 == null ? null : AmbulanceAssetCheckList[i].Remark26;
                        Result.Remark27 = AmbulanceAssetCheckList[i].Remark27 == null ? null : AmbulanceAssetCheckList[i].Remark27;
                        Result.Remark28 = AmbulanceAssetCheckList[i].Remark28 == null ? null : AmbulanceAssetCheckList[i].Remark28;
                        Result.Remark29 = AmbulanceAssetCheckList[i].Remark29 == null ? null : AmbulanceAssetCheckList[i].Remark29;
                        Result.Remark30 = AmbulanceAssetCheckList[i].Remark30 == null ? null : AmbulanceAssetCheckList[i].Remark30;
                        Result.Remark31 = AmbulanceAssetCheckList[i].Remark31 == null ? null : AmbulanceAssetCheckList[i].Remark31;

                        ResultAmbulanceAssetCheckList.Add(Result);
                    }
                }
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); }
            // If the query throws, the empty list created at the top is returned and the error
            // appears only in the log.
            return AmbulanceAssetCheckList;
        }

        /// <summary>
        /// Removes entries from an asset check with one procedure call and returns its scalar as a
        /// long, or 0 after any failure. IsColoumn and Coloumn are passed through as given,
        /// together with the three ids.
        /// </summary>
        public async Task<long> DeleteAmbulanceAssetCheckDetail(AmbulanceMaster AmbulanceData)
        {
            long ReturnCode = 0;
            string Delete = "sSupport.pAmbulanceAssetCheckRemove";
            try
            {
                // The ids go as BigInt, and the third id comes from
                // DeleteAmbulanceMedicineCheckId. IsColoumn is sent as Bit in its ToString form
                // and Coloumn as VarChar.
                string str = await clConnObj.ExecuteSQLScalarAsync(Delete, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rAmbulanceAssetCheckId", SqlDbType.BigInt, AmbulanceData.AmbulanceAssetCheckId.ToString()),
                    clConnObj.GetSqlParam("@rAmbulanceAssetId", SqlDbType.BigInt, AmbulanceData.AssetId.ToString()),
                    clConnObj.GetSqlParam("@rDeleteAmbulanceAssetCheckId", SqlDbType.BigInt, AmbulanceData.DeleteAmbulanceMedicineCheckId.ToString()),
                    clConnObj.GetSqlParam("@rIsColoumn", SqlDbType.Bit, AmbulanceData.IsColoumn.ToString()),
                    
                    clConnObj.GetSqlParam("@rColoumn", SqlDbType.VarChar, AmbulanceData.Coloumn)

                );

                // A null scalar gives 0, the same value the catch leaves, so a 0 result alone does
                // not tell a failure from a null reply.
                ReturnCode = Convert.ToInt64(str);
            }
            catch (Exception ex)
            {Log.Error(ex, ex.Message);
            }
            // No exception leaves this method; failures show only in the log and in the 0 result.
            return ReturnCode;
        }

        /// <summary>
        /// Parameter-check counterpart of DeleteAmbulanceAssetCheckDetail. It sends
        /// AmbulanceVehicleCheckId and VehicleId in the first two BigInt slots.
        /// </summary>
        public async Task<long> DeleteAmbulanceAssetParameterCheckDetail(AmbulanceMaster AmbulanceData)
        {
            long ReturnCode = 0;
            string Delete = "[sSupport].[pAmbulanceAssetParameterCheckRemove]";
            try
            {
                // The third id, @rDeleteAmbulanceAssetCheckId, again comes from
                // DeleteAmbulanceMedicineCheckId, and the column pair is passed unchanged.
                string str = await clConnObj.ExecuteSQLScalarAsync(Delete, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rAmbulanceVehicleCheckId", SqlDbType.BigInt, AmbulanceData.AmbulanceVehicleCheckId.ToString()),
                    clConnObj.GetSqlParam("@rAmbulanceVehicleId", SqlDbType.BigInt, AmbulanceData.VehicleId.ToString()),
                    clConnObj.GetSqlParam("@rDeleteAmbulanceAssetCheckId", SqlDbType.BigInt, AmbulanceData.DeleteAmbulanceMedicineCheckId.ToString()),
                    clConnObj.GetSqlParam("@rIsColoumn", SqlDbType.Bit, AmbulanceData.IsColoumn.ToString()),

                    clConnObj.GetSqlParam("@rColoumn", SqlDbType.VarChar, AmbulanceData.Coloumn)

                );

                // Convert.ToInt64 returns 0 for a null scalar and throws on text that is not a
                // number; the catch logs that and ReturnCode stays 0.
                ReturnCode = Convert.ToInt64(str);
            }
            catch (Exception ex)
            {Log.Error(ex, ex.Message);
            }
            // Returns the procedure's scalar, or 0 when it was null or any step failed.
            return ReturnCode;
        }
        

    }
}
