/*
 * Loads drop-down data for the fitness screens (fitness statuses, unfit actions, open examination
 * rounds) and marks a list of examinations as fit in one stored procedure call. Every query goes
 * through a new clConn built from the stored connection options, with org, store location and user
 * ids taken from the session profile. The drop-down methods log an error and return null, while
 * SaveBulkAsFit logs and rethrows to its caller.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class UnfitListingDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public UnfitListingDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every read, so no connection object is shared between calls.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Lists non-obsolete fitness statuses in Id order, leaving out the row with Id 1; returns
        /// null if the query fails.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> GetFitnessStatusDropDownList()
        {
            try
            {
                string ss = "select Id,Title from sExamination.tFitUnfitMaster where IsObsolete = @rIsObsolete and id not in (1) Order by Id";
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(ss, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Lists non-obsolete unfit actions sorted by Title; returns null if the query fails.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> GetUnfitTypeDropDownList()
        {
            try
            {

                string ss = " select Id,Title from sExamination.tUnfitActionMaster where IsObsolete = @rIsObsolete Order by Title";
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(ss, CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Lists open, non-obsolete rounds of the given main type for the user's org, newest
        /// RoundNumber first. Rows with StoreLocationId 0 are included for every store location
        /// along with the user's own.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> GetRoundDropDownList(int ExaminationType)
        {
            try
            {
                string criteria = "IsObsolete = @rIsObsolete AND IsClosed = @rIsClosed AND MainTypeId = @rMainTypeId AND OrgId = @rOrgId AND ( StoreLocationId = @rStoreLocationId OR  StoreLocationId =  0) order by RoundNumber desc";
                string SQLString = "select Id,Title from sExamination.vExtSetupMaster where " + criteria;
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(SQLString, CommandType.Text,
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExaminationType.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Sends the ids as one XML string, for example ids 5 and 9 become
        /// &lt;Ids&gt;&lt;Id&gt;5&lt;/Id&gt;&lt;Id&gt;9&lt;/Id&gt;&lt;/Ids&gt;, and an empty list
        /// becomes &lt;Ids /&gt;. It returns the procedure's scalar result, and any exception is
        /// logged and thrown on to the caller.
        /// </summary>
        public async Task<object> SaveBulkAsFit(List<long> ExaminationIds)
        {
            object Result = new object();
            try
            {
                string ss = (new System.Xml.Linq.XElement("Ids", from i in ExaminationIds select new System.Xml.Linq.XElement("Id", i))).ToString();
                Result = (await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkSaveAsFitFromExaminationId]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, -1, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rExaminationIds", SqlDbType.VarChar, -1, ss),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, -1, SecuritySession.UserProfile.UserId.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }
    }
}
