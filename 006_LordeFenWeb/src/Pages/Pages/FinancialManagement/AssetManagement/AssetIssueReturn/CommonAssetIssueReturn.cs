/*
 * Supplies the asset issue and return page with lookup data: asset locations through a shared
 * helper, active asset categories through a stored procedure, and one employee's details through
 * an employee search procedure. Helper objects are built fresh on every property read from the
 * connection options and configuration given to the constructor, so no connection state is kept
 * between calls. The category and employee lookups limit their queries to the session profile's
 * organisation, and the employee lookup also to its store location and location.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetIssueReturn
{
    public class CommonAssetIssueReturn
    {
        [BindProperty]
        public string Code { get; set; }
        #region GlobalDeclaration
        readonly private IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        readonly private IConfiguration configuration;

        #endregion

        #region Constructor
        public CommonAssetIssueReturn(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            this.strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }
        #endregion

        #region Variable declaration
        /// <summary>
        /// Returns a new clConn built from the stored connection options on every read, so each use
        /// inside a method works with its own instance.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Likewise creates a new CommonFunction on every read, passing both the connection options
        /// and the configuration.
        /// </summary>
        CommonFunction _CommonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, configuration);
            }
        }

        #endregion

        /// <summary>
        /// Delegates to the shared asset-location dropdown loader and returns its items unchanged.
        /// </summary>
        public async Task<List<SelectListItem>> LoadLocation()
        {
            List<SelectListItem> _LocList = await _CommonFunction.LoadAssetLocationDropDown();
            return _LocList;
        }

        /// <summary>
        /// Calls pGetAllAssetCategory with the obsolete flag false and the session organisation,
        /// and returns the rows as dropdown items. Any failure, including a query result that is
        /// not a List and so fails the cast, is logged and yields an empty list instead of an
        /// exception.
        /// </summary>
        public async Task<List<SelectListItem>> LoadAssetCategory()
        {
            List<SelectListItem> results = new List<SelectListItem>();

            try
            {
                bool isobsolete = false;

                string sqlCmd = "[pGetAllAssetCategory]";

                SqlParameter[] sqlParameter = new SqlParameter[] {

                                 clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isobsolete.ToString()),
                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                };
                IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlCmd, CommandType.StoredProcedure, sqlParameter);
                results = (List<SelectListItem>)result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return results;
        }

        /// <summary>
        /// Looks up one employee by code for an AJAX caller. The code is the only filter: the name
        /// filters are empty and the type and page index are zero, plus the session organisation,
        /// store location and location. The JSON holds the first match, or null when nothing
        /// matched; on any exception it holds an empty string instead.
        /// </summary>
        public async Task<JsonResult> EmployeeDetails(string EmployeeCode)
        {
            try
            {
                List<EmployeeSearch> EmployeeSearchListObject = new List<EmployeeSearch>();
                DataSet result = await clConnObj.getDataSetAsync("[sExamination].[pBindEmployees]", CommandType.StoredProcedure, new SqlParameter[]
               {
                            clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, EmployeeCode??""),
                            clConnObj.GetSqlParam("@rEmpFirstName", SqlDbType.VarChar, ""),
                            clConnObj.GetSqlParam("@rEmpLastName", SqlDbType.VarChar, ""),
                            clConnObj.GetSqlParam("@rEmpType", SqlDbType.Int, "0"),
                            clConnObj.GetSqlParam("@rOtherType", SqlDbType.Int, "0"),
                            clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, "0"),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,  SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rViewFlag", SqlDbType.Int, "0")
               });
                DataSet sDataSet;
                sDataSet = result;
                // Employee rows are read from the table at index 1 of the returned set; the table
                // at index 0 is not used here.
                if (sDataSet != null && sDataSet.Tables.Count > 0 && sDataSet.Tables[1].Rows.Count > 0)
                {
                    EmployeeSearchListObject = DatasetTolist(sDataSet.Tables[1]);
                    // Rows are kept only when their Code equals the trimmed input exactly, so an
                    // input of " E01 " matches a row coded "E01", and a partial code matches
                    // nothing.
                    EmployeeSearchListObject = EmployeeSearchListObject.AsEnumerable().Where(e => e.EmployeeCode == EmployeeCode.Trim()).ToList();
                }

                return new JsonResult(EmployeeSearchListObject.FirstOrDefault());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
        /// <summary>
        /// Maps the Code, FullName and EmployeeId columns of each row to an EmployeeSearch. It
        /// returns null, not an empty list, for a null or empty table. It also returns null when
        /// any row fails to convert, for example an EmployeeId that is not a whole number, because
        /// the exception is logged before the assignment happens.
        /// </summary>
        public List<EmployeeSearch> DatasetTolist(DataTable dt)
        {
            List<EmployeeSearch> EmployeeSearchListObject = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {

                    EmployeeSearchListObject = dt.AsEnumerable().Select(r => new EmployeeSearch
                    {
                        EmployeeCode = r["Code"].ToString(),
                        EmployeeName = r["FullName"].ToString(),
                        EmployeeId = Convert.ToInt64(r["EmployeeId"].ToString()),
                    }).ToList();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return EmployeeSearchListObject;
        }
    }
}
