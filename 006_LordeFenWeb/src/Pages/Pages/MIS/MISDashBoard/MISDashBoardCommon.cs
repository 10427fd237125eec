/*
 * Builds dropdown option lists for a dashboard, each scoped to the organisation of the user in the
 * current session. Each method fills a list of select items either from CommonMasterDDL or from a
 * query run through the clConn helper, with values bound as named SQL parameters. The list starts
 * empty, so any exception is logged and the method hands back an empty list rather than throwing
 * to the page. The connection strings passed to the constructor are the only state the methods
 * share.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using LordeFen.Core;
using LordeFen.Core.Application;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Web.PageController;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace LordeFen.Web.Pages.Pages.MIS.MISDashBoard
{
    public class MISDashBoardCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each read builds a new clConn from the stored connection strings. A method that uses
        /// this property several times therefore works with separate instances for the query call
        /// and for each parameter.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get { return new Core.Common.clConn(strConnectionString); }
        }
        public MISDashBoardCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
     

        /// <summary>
        /// Filters setup master rows by the session's organisation and store location plus the
        /// given main type. The lookup is left to CommonMasterDDL.GetSetupMasterList.
        /// </summary>
        public async Task<List<SelectListItem>> GetRoundList(int MainTypeId)
        {
            List<SelectListItem> employeeDetailslist = new List<SelectListItem>();
            try
            {
                SetupMaster Finder = new SetupMaster();
                Finder.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                Finder.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                Finder.MainTypeId = MainTypeId;
                CommonMasterDDL CommonMasterDDLObj = new CommonMasterDDL(strConnectionString);
                var List = await CommonMasterDDLObj.GetSetupMasterList(Finder);
                employeeDetailslist = List;
            }

            catch (Exception L_Ex)
            {
                Log.Error(L_Ex, L_Ex.Message);
            }
            return employeeDetailslist;

        }

        public async Task<List<SelectListItem>> GetSubLocationRoundList(int MainTypeId,int SubLocationId)
        {
            List<SelectListItem> employeeDetailslist = new List<SelectListItem>();
            try
            {
                // The Qry helper builds the WHERE clause from the given parameter names and main
                // type; it is used only if the configuration branch below is not taken.
                string StatusCondition = Qry.IsDataNotObsoleteClosedCondition("rIsObsolete", "rIsClosed", MainTypeId);
                var section = "select Id as Value,Title as Text from sExamination.vExtSetupMaster where " + StatusCondition;
                // bool.Parse accepts only "True" or "False" in any letter case. A missing or other
                // value throws, and the catch block then returns an empty list.
                bool DepartmentGroupLocationWise = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
                if (DepartmentGroupLocationWise)
                {
                    // This replaces the whole query, dropping the status condition above. The
                    // session's location id is joined into the SQL text as a string, and the
                    // organisation is then filtered by the bound @rOrgId parameter.
                    section = Qry.ssSectionsByLocIDFromsSetsByOrgID + SessionHelper.SecuritySession.UserProfile.LocationId.ToString()+" WHERE IsObsolete=0 AND OrgId=@rOrgId order by title";
                }
               
                // All five parameters are passed whichever query text was chosen. SubLocationId is
                // bound as @rStoreLocationId.
                var towerlist = await clConnObj.ExecuteSQLAsync<SelectListItem>(section, CommandType.Text, new[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0),
                     clConnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, 0),
                  clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SubLocationId),
                });
                employeeDetailslist = towerlist.ToList();
            }

            catch (Exception L_Ex)
            {
                Log.Error(L_Ex, L_Ex.Message);
            }
            return employeeDetailslist;

        }

        public async Task<List<SelectListItem>> GetSubLocation()
        {

            List<SelectListItem> SubLocationList = new List<SelectListItem>();
            try
            {

                var GetSubLocationQry = Qry.ssSubLocationListFromsSetupsMasterByOrgId;
               
                // The organisation and user ids are passed as strings even though the parameters
                // are typed Int and BigInt.
                var Sublocationlist = await clConnObj.ExecuteSQLAsync<SelectListItem>(GetSubLocationQry, CommandType.Text, new[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                });
                SubLocationList = Sublocationlist.ToList();

                return SubLocationList;
            }
            catch (Exception L_Ex)
            {
                Log.Error(L_Ex, L_Ex.Message);
                return SubLocationList;
            }
        }

        public async Task<List<SelectListItem>> GetRoundGroup()
        {

            List<SelectListItem> ddlRoundGroupList = new List<SelectListItem>();
            try
            {

                var GetDepartmentGroupQry = Qry.ssRoundGroupListFromsSetsByOrgID;
              
                // The main type is fixed at 1 here, unlike GetRoundList, which takes it from the
                // caller.
                var roundgroup = await clConnObj.ExecuteSQLAsync<SelectListItem>(GetDepartmentGroupQry, CommandType.Text, new[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, 1)
                });
                ddlRoundGroupList = roundgroup.ToList();

                return ddlRoundGroupList;
            }
            catch (Exception L_Ex)
            {
                Log.Error(L_Ex, L_Ex.Message);
                return ddlRoundGroupList;
            }
        }
    }
}
