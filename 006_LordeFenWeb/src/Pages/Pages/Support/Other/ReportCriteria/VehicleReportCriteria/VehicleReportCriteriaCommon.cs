/*
 * Reads drop-down options for the vehicle report page from the database: registrations of
 * non-obsolete vehicles and names of non-obsolete expense types. Both lists are limited to the
 * signed-in user's store location and sorted by their display text. Each method runs a
 * parameterised text query through clConn and turns the mapped rows into a list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.ReportCriteria.VehicleReportCriteria
{
    public class VehicleReportCriteriaCommon
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public VehicleReportCriteriaCommon(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        #region Database Object

        /// <summary>
        /// Each access builds a new clConn, so every method below creates three separate instances:
        /// one to run the query and one per parameter.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #endregion

        #region Fill in Drop Down list Range from Database
        /// <summary>
        /// The Text alias supplies each option's label; the obsolete flag and store location are
        /// passed as strings and typed by GetSqlParam as Bit and BigInt.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListVehicleReportCriteria()
        {
            #region Builder
            string strsql = @"SELECT VehicleRegistration Text,ID Id
                                    FROM sSupport.VehicleMaster
                                    WHERE IsObsolete = @rIsObsolete AND StoreLocationId=@rStoreLocationId order by VehicleRegistration ; ";

            #endregion

            IEnumerable<SelectListItem> _Data = await clConnObj.ExecuteSQLAsync<SelectListItem>(strsql, CommandType.Text,
            new SqlParameter[] {
                                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,false.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.BigInt,LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())});
            return _Data.ToList();
        }
        /// <summary>
        /// Same pattern as the vehicle query, run against the expense type table and ordered by
        /// name.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListExpense()
        {
            #region Builder
            string strsql = @"SELECT [Name] as Text,ID Id
                                    FROM [sSupport].[ExpenseTypeMaster]
                                    WHERE IsObsolete=@rIsObsolete And StoreLocationId=@rStoreLocationId Order By  [Name]  ; ";

            #endregion

            IEnumerable<SelectListItem> _Data = await clConnObj.ExecuteSQLAsync<SelectListItem>(strsql, CommandType.Text,
            new SqlParameter[] {
                                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,false.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.BigInt,LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())});
            return _Data.ToList();
        }
        #endregion
    }
}
