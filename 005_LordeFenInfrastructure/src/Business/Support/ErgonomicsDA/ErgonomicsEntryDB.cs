/*
 * Reads the lookup lists, paged listings and single records behind an ergonomics entry screen from
 * SQL Server, and saves entries through a stored procedure. Four of the lists cascade: sector ids
 * feed GetVerticalList, vertical ids feed GetCompanyGroup, and company group ids feed
 * GetCompanyGroupChange, each taking its ids as one comma-separated string. Every query runs
 * through a clConn built from the injected connection strings, and the lookup queries are scoped
 * to the OrgId of SecuritySession.UserProfile. Most methods catch and log any exception with
 * Serilog and hand back an empty or default result rather than throwing.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ErgonomicsBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.ErgonomicsDA
{
    /// <summary>
    /// Data access class for ergonomics entries; it keeps no state besides the connection options,
    /// so calls can be made in any order.
    /// </summary>
    public class ErgonomicsEntryDB
    {
        /// <summary>
        /// Injected connection string options, passed to every clConn this class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ErgonomicsEntryDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property constructs a fresh clConn, so building one parameter array
        /// and running one query touch several separate instances.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Returns the non-obsolete sectors of the session's organisation sorted by title, with an
        /// "---ALL---" entry on top.
        /// </summary>
        public async Task<List<SelectListItem>> GetSectorDropdown()
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {


                bool rIsObsolete = false;
                // Aliasing Id and Title as Value and Text lets the rows map straight onto
                // SelectListItem.
                var query = " SELECT Id as Value, Title as Text FROM sHrm.tSectorMaster WHERE IsObsolete = @rIsObsolete AND  OrgId=@rOrgId ORDER BY Title";
                var parameters = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                };
                var sectorList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, parameters);
                selectListItems = sectorList.ToList();
                // The "---ALL---" entry carries value "0"; a caller that forwards "0" to
                // GetVerticalList matches only verticals whose SectorId is null, because of the
                // ISNULL(SectorId,0) test there.
                selectListItems.Insert(0, new SelectListItem("---ALL---", "0"));

            }

            catch (Exception ex)
            {
                // On failure the list is still the empty one created above, so the caller gets no
                // rows and no "---ALL---" entry.
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }
        /// <summary>
        /// Returns the session organisation's non-obsolete verticals whose sector is in the
        /// comma-separated sectorids string, or all of them when that string is empty.
        /// </summary>
        public async Task<List<SelectListItem>> GetVerticalList(string sectorids)
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {


                bool rIsObsolete = false;
                // Single quotes are stripped so a value such as "'1','3'" becomes "1,3" for
                // fnsplit; a null sectorids throws here, is logged below and yields an empty list.
                sectorids = sectorids.Replace("'", "");
                // Rows match when their sector id is among the split items or when @rSectorIds is
                // empty; for "1,3" only verticals in sectors 1 and 3 return, for "" every vertical
                // of the organisation returns.
                var query = "SELECT Id as Value, Title as Text FROM sHrm.tVerticalMaster WHERE IsObsolete = @rIsObsolete AND (ISNULL(SectorId,0) IN(SELECT item FROM sCommon.fnsplit(@rSectorIds,',')) OR ISNULL(@rSectorIds,'')='') and OrgId=@rOrgId ORDER BY Title";
                var parameters = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rSectorIds", SqlDbType.VarChar, sectorids),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                };
                var verticalList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, parameters);
                selectListItems = verticalList.ToList();

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Same pattern one level down: returns non-obsolete company groups of the session
        /// organisation whose VerticalId is in the comma-separated verticalids, or all when it is
        /// empty.
        /// </summary>
        public async Task<List<SelectListItem>> GetCompanyGroup(string verticalids)
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {


                bool rIsObsolete = false;
                // Quotes are removed as in GetVerticalList; a null verticalids throws, is logged
                // and gives an empty list.
                verticalids = verticalids.Replace("'", "");
                var query = "SELECT Id as Value, Title as Text FROM sHrm.tCompanyGroupMaster WHERE IsObsolete = @rIsObsolete AND (ISNULL(VerticalId,0) IN(SELECT item FROM sCommon.fnsplit(@rVerticalIds,',')) OR ISNULL(@rVerticalIds,'')='') and OrgId=@rOrgId ORDER BY Title";
                var parameters = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rVerticalIds", SqlDbType.VarChar, verticalids.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                };
                var verticalList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, parameters);
                selectListItems = verticalList.ToList();

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Returns the companies of the session organisation that belong to the given
        /// comma-separated company group ids, or all companies when the string is empty.
        /// </summary>
        public async Task<List<SelectListItem>> GetCompanyGroupChange(string CompanyGroupId)
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {
                CompanyGroupId = CompanyGroupId.Replace("'", "");
                // The inner join keeps only companies whose CompanyGroupId matches a row in
                // tCompanyGroupMaster, so companies without such a group are left out even when
                // the id string is empty.
                var query = "select ECM.Id as Value,ECM.Title  as Text from sHrm.tEmployeeCompanyMaster ECM inner join shrm.tCompanyGroupMaster CGM on CGM.id=ECM.CompanyGroupId where ECM.IsObsolete = @rIsObsolete and ECM.OrgId = @rOrgId AND (ISNULL(ECM.CompanyGroupId,0) IN(SELECT item FROM sCommon.fnsplit(@rCompanyGroupIds,',')) OR ISNULL(@rCompanyGroupIds,'')='') order by ECM.Title";
                // Unlike the other lookups, the id list is sent as NVarChar here and IsObsolete is
                // passed inline as false.
                var parameters = new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                     clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                      clConnObj.GetSqlParam("@rCompanyGroupIds", SqlDbType.NVarChar,CompanyGroupId)

                                    };
                var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, parameters);
                selectListItems = data.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Returns non-obsolete benefiter types filtered by both the session's LocationId and
        /// OrgId, with "---ALL---" (value "0") first; this method has no try/catch, so database
        /// errors reach the caller.
        /// </summary>
        public async Task<List<SelectListItem>> GetOtherTypeDropdown()
        {
            var query = @"select Id as 'Value',Title as 'Text' from sHrm.tCsrBenefiterTypeMaster where IsObsolete = @rIsObsolete and LocationId = @rLocationId and OrgId = @rOrgId";
            // This call uses the GetSqlParam overload that also takes a size argument (1 for the
            // bit, 4 for each int).
            var parameters = new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,1,false.ToString()),
                clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,4,SecuritySession.UserProfile.LocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())
            };
            var data = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, parameters)).ToList();
            data.Insert(0, new SelectListItem("---ALL---", "0"));
            return data;
        }


        /// <summary>
        /// Returns the non-obsolete genders; unlike the other lookups this query is not filtered by
        /// organisation.
        /// </summary>
        public async Task<List<SelectListItem>> GetGenderDropdown()
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            try
            {


                bool rIsObsolete = false;
                var query = " SELECT Id as Value , Title as Text FROM sCommon.tGenderMaster WHERE IsObsolete=@rIsObsolete";
                var parameters = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString())
                };
                var sectorList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, parameters);
                selectListItems = sectorList.ToList();
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Runs the paging stored procedure with every filter taken from entryFilter, including its
        /// own OrgId rather than the session's.
        /// </summary>
        public async Task<List<ErgonomicsEntryPagination>> GetErgonomicsEntryPagination(ErgonomicsEntryFilter entryFilter)
        {
            List<ErgonomicsEntryPagination> ergonomics = new List<ErgonomicsEntryPagination>();
            try
            {
                // Optional dates go out as "yyyy-MM-dd HH:mm:ss" strings, or null when unset, so
                // an empty FromDate or ToDate is passed to the procedure as null.
                var parameter = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,entryFilter.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,entryFilter.Code),
                    clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,entryFilter.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,entryFilter.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId",SqlDbType.Int,entryFilter.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId",SqlDbType.Int,entryFilter.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId",SqlDbType.Int,entryFilter.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId",SqlDbType.Int,entryFilter.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate ",SqlDbType.DateTime,entryFilter.FromDate.HasValue ? entryFilter.FromDate.Value.ToString("yyyy-MM-dd HH:mm:ss") : null ),
                    clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime, entryFilter.ToDate.HasValue ? entryFilter.ToDate.Value.ToString("yyyy-MM-dd HH:mm:ss") : null)
                };
                var x = await clConnObj.ExecuteSQLAsync<ErgonomicsEntryPagination>("[sSupport].[pGetErgonomicsEntryPagination]", CommandType.StoredProcedure, parameter);
                // The direct cast needs the returned sequence to be a List at runtime; otherwise
                // an InvalidCastException is logged and the empty list is returned.
                ergonomics = (List<ErgonomicsEntryPagination>)x;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ergonomics;
        }

        /// <summary>
        /// Loads one ergonomics entry by record id through the sSupport procedure.
        /// </summary>
        public async Task<ErgonomicsEntry> GetErgonomicsEntryById(int id)
        {
            var ergonomicsEntry = new ErgonomicsEntry();
            try
            {
                var param = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rRecordId",SqlDbType.Int,id)
                };
                var data = await clConnObj.ExecuteSQLAsync<ErgonomicsEntry>("[sSupport].[pGetErgonomicsEntryById]",CommandType.StoredProcedure,param);
                // FirstOrDefault yields null when the procedure returns no row, so a missing id
                // gives null, while an exception leaves the blank ErgonomicsEntry created above.
                ergonomicsEntry = data.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ergonomicsEntry;
        }

        /// <summary>
        /// Saves an entry through sSupport.pErgonomicsEntryAdd and returns the procedure's scalar
        /// result as an int, or 0 when an exception is caught.
        /// </summary>
        public async Task<int> ErgonomicsEntryAddOrUpdate(ErgonomicsEntry ergonomicsEntry)
        {
            int Result = 0;
            try
            {
                // Nullable fields such as Id, RecordDate, user ids, OtherAge and OtherGender pass
                // null when unset through the ?. operator; Line alone is replaced by an empty
                // string when null.
                var paramArray = new SqlParameter[]
                {
                clConnObj.GetSqlParam("@Id",SqlDbType.Int,ergonomicsEntry.Id?.ToString()),
                clConnObj.GetSqlParam("@OrgId",SqlDbType.SmallInt,ergonomicsEntry.OrgId.ToString()),
                clConnObj.GetSqlParam("@SourceTypeId",SqlDbType.SmallInt,ergonomicsEntry.SourceTypeId.ToString()),
                clConnObj.GetSqlParam("@SourceId",SqlDbType.BigInt,ergonomicsEntry.SourceId.ToString()),
                clConnObj.GetSqlParam("@LocationId",SqlDbType.Int,ergonomicsEntry.LocationId.ToString()),
                clConnObj.GetSqlParam("@Line",SqlDbType.NVarChar,ergonomicsEntry.Line ?? ""),
                clConnObj.GetSqlParam("@RecordDate",SqlDbType.DateTime,ergonomicsEntry.RecordDate?.ToString("yyyy-MM-dd HH:mm:ss")),
                clConnObj.GetSqlParam("@Step1Value",SqlDbType.SmallInt,ergonomicsEntry.Step1Value.ToString()),
                clConnObj.GetSqlParam("@Step2Value",SqlDbType.SmallInt,ergonomicsEntry.Step2Value.ToString()),
                clConnObj.GetSqlParam("@Step3Value",SqlDbType.SmallInt,ergonomicsEntry.Step3Value.ToString()),
                clConnObj.GetSqlParam("@Step4Value",SqlDbType.SmallInt,ergonomicsEntry.Step4Value.ToString()),
                clConnObj.GetSqlParam("@Step5Value",SqlDbType.SmallInt,ergonomicsEntry.Step5Value.ToString()),
                clConnObj.GetSqlParam("@Step6Value",SqlDbType.SmallInt,ergonomicsEntry.Step6Value.ToString()),
                clConnObj.GetSqlParam("@Step7Value",SqlDbType.SmallInt,ergonomicsEntry.Step7Value.ToString()),
                clConnObj.GetSqlParam("@Step8Value",SqlDbType.SmallInt,ergonomicsEntry.Step8Value.ToString()),
                clConnObj.GetSqlParam("@Step9Value",SqlDbType.SmallInt,ergonomicsEntry.Step9Value.ToString()),
                clConnObj.GetSqlParam("@Step10Value",SqlDbType.SmallInt,ergonomicsEntry.Step10Value.ToString()),
                clConnObj.GetSqlParam("@Step11Value",SqlDbType.SmallInt,ergonomicsEntry.Step11Value.ToString()),
                clConnObj.GetSqlParam("@Step12Value",SqlDbType.SmallInt,ergonomicsEntry.Step12Value.ToString()),
                clConnObj.GetSqlParam("@Step13Value",SqlDbType.SmallInt,ergonomicsEntry.Step13Value.ToString()),
                clConnObj.GetSqlParam("@Step14Value",SqlDbType.SmallInt,ergonomicsEntry.Step14Value.ToString()),
                clConnObj.GetSqlParam("@Step15Value",SqlDbType.SmallInt,ergonomicsEntry.Step15Value.ToString()),
                clConnObj.GetSqlParam("@Total_Arm_Wrist_Score",SqlDbType.SmallInt,ergonomicsEntry.TotalArmWristScore.ToString()),
                clConnObj.GetSqlParam("@Total_Neck_Trunk_Leg_Score",SqlDbType.SmallInt,ergonomicsEntry.TotalNeckTrunkLegScore.ToString()),
                clConnObj.GetSqlParam("@Final_RULA_Score",SqlDbType.SmallInt,ergonomicsEntry.FinalRulaScore.ToString()),
                clConnObj.GetSqlParam("@RiskCategoryId",SqlDbType.SmallInt,ergonomicsEntry.RiskCategoryId.ToString()),
                clConnObj.GetSqlParam("@CreatedUserId",SqlDbType.BigInt,ergonomicsEntry.CreatedUserId?.ToString()),
                clConnObj.GetSqlParam("@UpdatedUserId",SqlDbType.BigInt,ergonomicsEntry.UpdatedUserId?.ToString()),
                clConnObj.GetSqlParam("@OtherName",SqlDbType.VarChar,ergonomicsEntry.OtherName),
                clConnObj.GetSqlParam("@OtherAge",SqlDbType.TinyInt,ergonomicsEntry.OtherAge?.ToString()),
                clConnObj.GetSqlParam("@OtherGender",SqlDbType.TinyInt,ergonomicsEntry.OtherGender?.ToString()),
                };
                var result = await clConnObj.ExecuteSQLScalarAsync("sSupport.pErgonomicsEntryAdd", CommandType.StoredProcedure, paramArray);
                // Convert.ToInt32 turns a null scalar into 0, so a procedure that returns no value
                // looks the same to callers as a failed save.
                Result = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;

        }
    }
}
