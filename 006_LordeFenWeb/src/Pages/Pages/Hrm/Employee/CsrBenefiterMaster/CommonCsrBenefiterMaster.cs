/*
 * Reads CSR benefiter data for the Razor pages in this folder: a stored-procedure search of
 * benefiter records, the benefiter-type and gender option lists, and the next free numeric code.
 * Each method gets a clConn built from the injected connection settings and sends typed
 * SqlParameters. On any exception a method logs through Serilog and returns whatever it holds at
 * that point instead of throwing. The type list and next-code lookups are scoped to the signed-in
 * user's organisation and location from SecuritySession. Both list loaders write to the same
 * public selectListItems field, so the last list loaded also stays on the instance.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using Convert = System.Convert;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterMaster
{
    public class CommonCsrBenefiterMaster
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public List<SelectListItem> selectListItems = new List<SelectListItem>();
        private const string _EmployeeDetails = "[sHrm].[pEmployeeCsrBenifitListGet]";
        private const string _OtherTypeDropDownList = @"select Id as Value,Title as Text from sHrm.tCsrBenefiterTypeMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and LocationId = @rLocationId order by Title";
        /// <summary>
        /// The next code is one more than the largest purely numeric code. NOT LIKE '%[^0-9]%'
        /// drops any code containing a non-digit, and the 18-character cap keeps the CAST to BIGINT
        /// in range. With codes 7, 12 and A5, A5 is skipped and 13 is returned; with no numeric
        /// codes ISNULL yields 0 and the result is 1.
        /// </summary>
        private const string _OtherMaxCode = @"select ISNULL(MAX(CAST(Code AS BIGINT)), 0) + 1 AS Number FROM [sHrm].[tCsrBenefiterMaster] where Code NOT LIKE '%[^0-9]%' AND Code <> '' AND LEN(Code) <= 18 AND IsObsolete = @rIsObsolete and OrgId = @rOrgId and LocationId = @rLocationId";
        private const string _GenderDropDownList = @"select Id as Value,Title as Text from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";

        /// <summary>
        /// Holds the last code read by LoadOtherMaxCode; it stays empty if that query fails on a
        /// fresh instance.
        /// </summary>
        public string MaxCode = string.Empty;
        /// <summary>
        /// Each access builds a new clConn, so the query call and every GetSqlParam call in a
        /// method use separate instances.
        /// </summary>
        private clConn clConnObj { get { return (new clConn(strConnectionString)); } }

        public CommonCsrBenefiterMaster(IOptions<Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }


        public async Task<List<EmployeeDetails>> GetAvailableEmployeeDetail(EmployeeDetails employeeDetails)
        {
            // Starts empty so a failed query returns an empty list rather than null.
            List<EmployeeDetails> employeesubtypelist = new List<EmployeeDetails>();
            try
            {

                // Id, LocationId and the type id are sent as strings through GetSqlParam with Int
                // types, and Title fills the @rName parameter.
                employeesubtypelist = (await clConnObj.ExecuteSQLAsync<EmployeeDetails>(_EmployeeDetails, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int, employeeDetails.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar, employeeDetails.Code),
                    clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, employeeDetails.Title),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, employeeDetails.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rCSRBenefiterTypeId",SqlDbType.Int, employeeDetails.CSRBenefiterTypeId.ToString()),
            })).ToList();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return employeesubtypelist;
        }

        public async Task<List<SelectListItem>> LoadOtherTypeDropDownList()
        {

            try
            {
                selectListItems = (await clConnObj.ExecuteSQLAsync<SelectListItem>(_OtherTypeDropDownList, CommandType.Text, new SqlParameter[] {
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    })).ToList();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return selectListItems;
        }

        public async Task<string> LoadOtherMaxCode()
        {

            try
            {
                string MaxValue = await clConnObj.ExecuteSQLScalarAsync(_OtherMaxCode, CommandType.Text, new SqlParameter[] {
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    });
                MaxCode = MaxValue;
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            // On failure this returns the earlier MaxCode, which on a fresh instance is an empty
            // string.
            return MaxCode;
        }

        /// <summary>
        /// The gender query filters on obsolete status alone; its SQL text does not use the
        /// organisation or location values sent with it.
        /// </summary>
        public async Task<List<SelectListItem>> LoadGenderDropDownList()
        {

            try
            {
                selectListItems = (await clConnObj.ExecuteSQLAsync<SelectListItem>(_GenderDropDownList, CommandType.Text, new SqlParameter[] {
                         clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,false.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    })).ToList();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return selectListItems;
        }

    }
}
