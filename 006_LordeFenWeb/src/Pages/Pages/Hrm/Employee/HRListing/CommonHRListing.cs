/*
 * Loads the five dropdown option lists for the HR listing page from the database. Each Fill method
 * runs a text command with the same two parameters and maps the rows to SelectListItem objects.
 * The two parameters are the obsolete flag set to false and the OrgId of the signed-in user, read
 * from SecuritySession. All five methods assign to and return the shared Result field, so a call
 * that throws returns whatever that field already held.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.HRListing
{
    public class CommonHRListing
    {

        /// <summary>
        /// Read only by clConnObj, which passes it to each new clConn it builds.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Every read builds a fresh clConn, so the GetSqlParam calls and the ExecuteSQLAsync call
        /// inside one method run on separate instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Starts as an empty list, so on a new instance whose first query throws, the caller gets
        /// an empty list rather than null.
        /// </summary>
        public List<SelectListItem> Result = new List<SelectListItem>();
        public CommonHRListing(IOptions<Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// The Bit parameter is passed as the text "False" and OrgId as its decimal text. The rows
        /// are materialised with ToList before being stored in Result and returned.
        /// </summary>
        public async Task<List<SelectListItem>> FillEmployeeDepartmentMaster()
        {
            try
            {
                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.auva.s, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

                     )).ToList();
                return Result;
            }
            catch(Exception ex)
            {
                // The error is logged and swallowed, so callers never see an exception from this
                // method and receive Result instead.
                Serilog.Log.Error(ex, ex.Message);
                return Result;
            }
        }
        /// <summary>
        /// Same shape as FillEmployeeDepartmentMaster; only the query text differs.
        /// </summary>
        public async Task<List<SelectListItem>> FillEmployeeDesignationMaster()
        {
            try
            {
                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.aqqp.s, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

                     )).ToList();
                return Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return Result;
            }
        }
        /// <summary>
        /// Same two parameters and the same error handling as the other Fill methods.
        /// </summary>
        public async Task<List<SelectListItem>> FillEmployeeStatusMaster()
        {
            try
            {
                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.aqqf.s, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                     )).ToList();
                return Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return Result;
            }

        }
        /// <summary>
        /// Same pattern again; on failure it returns the current Result.
        /// </summary>
        public async Task<List<SelectListItem>> FillEmployeeFitUnfitMaster()
        {
            try
            {
                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.aqpx.s, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                     )).ToList();
                return Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return Result;
            }
        }
        /// <summary>
        /// Last of the five lists. The page calls it after the other four, each on its own new
        /// instance.
        /// </summary>
        public async Task<List<SelectListItem>> FillEmployeeCompanyMaster()
        {
            try
            {
                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.aqqm.s, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                     )).ToList();
                return Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return Result;
            }
        }
    }
}
