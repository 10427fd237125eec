/*
 * Loads the option lists that the asset adjustment report criteria page shows for asset category,
 * asset location and adjustment reason. Each list is scoped to the organisation of the user in the
 * current session. Category and reason lists come from SQL text held in resources, run through
 * clConn. The location list comes from CommonFunction.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Infrastructure.Helper;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.ReportCriteria.AssetAdjustmentCriteria
{
    public class AssetAdjustmentCriteria
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public AssetAdjustmentCriteria(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }

        /// <summary>
        /// A new clConn is built from the stored connection strings on every access, so each query
        /// below uses its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public CommonFunction _CommonFunction
        {
            get { return new CommonFunction(strConnectionString, configuration); }
        }
        public async Task<List<SelectListItem>> BindDropdownlistCategory()
        {

            // Only non-obsolete categories are requested (the bit parameter is false), filtered by
            // the session user's OrgId; the results are mapped straight to SelectListItem rows.
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(Resources.apis.assetmngt.GetAssetCategoryForDropDown,
                       CommandType.Text,
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                       );

            return result.ToList();

        }
        public async Task<List<SelectListItem>> BindDropdownlistLocation()
        {
            List<SelectListItem> ddl = await _CommonFunction.LoadAssetLocationDropDown();
            return ddl;
        }
        public async Task<List<SelectListItem>> LoadReasonDropDownList()
        {
            string strSql = Resources.apis.assetmngt.GetReasonValueListByCategoryId;
            // Same filter as the category list plus @rReasonCategoryId fixed at 1, so only reasons
            // of that reason category are returned.
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql,
                          CommandType.Text,
                              clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rReasonCategoryId", SqlDbType.Int, 4, 1.ToString()));
            return result.ToList();
        }
    }
}
