/*
 * Builds the location dropdown used by the create, search and update pages by reading the
 * non-obsolete locations of the session organization from sIp.tLocation and returning them as
 * SelectListItem values.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.CreateStoreLocationMaster
{
    public class StoreLocationMasterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each access makes a new clConn, so the query call and each parameter call below use
        /// separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public StoreLocationMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            try
            {
                strConnectionString = _strConnectionString;


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
      
        public async Task<List<SelectListItem>> BindLocationDropDown()
        {
            // The column aliases Value and Text match SelectListItem's properties. In SQL Server,
            // code + ' - ' is NULL when code is NULL, and CONCAT treats NULL as empty. So code A1
            // with title Main gives A1 - Main, while a missing code gives just Main.
            var Query = @"select  t.LocationId as [Value], CONCAT(t.code + ' - ', t.Title)  as [Text]
                         from sIp.tLocation t                          
                         where t.IsObsolete = @rIsObsolete and t.OrgId = @rOrgId";
            IEnumerable<SelectListItem> BindLocationDropDown = await clConnObj.
                ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                 });
            return BindLocationDropDown.ToList();
        }
      
    }
}
