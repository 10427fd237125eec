/*
 * Provides the vendor master database calls: a category drop-down list, a filtered vendor search,
 * and a create-or-update save that turns the stored procedure's status code into a small result
 * dictionary for the page. Every call builds its own clConn from the injected connection settings
 * and takes the organisation, user and location from SecuritySession.UserProfile instead of from
 * arguments. Exceptions thrown inside each method's try block are logged with Serilog and not
 * rethrown, so callers get an empty list or an error dictionary instead. After a successful save,
 * an audit activity is written when the session has a session id.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Helper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.VendorMaster
{
    public class CommonVendorMaster
    {
        #region Variable Declaration

        /// <summary>
        /// Procedure that returns vendor rows for GetVendorMasterList.
        /// </summary>
        private const string _GetVendor = "sProcurement.pVendorMasterGet";
        /// <summary>
        /// Procedure used by InsertOrUpdateVendroMaster when the vendor's Id is 0.
        /// </summary>
        private const string _CreateVendor = "sProcurement.pVendorMasterAdd";
        /// <summary>
        /// Procedure used by InsertOrUpdateVendroMaster when the vendor's Id is greater than 0.
        /// </summary>
        private const string _UpdateVendor = "sProcurement.pVendorMasterModify";
        /// <summary>
        /// Kept only so that each clConn can be built from it; the class holds no other state.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the options; no connection is opened here.
        /// </summary>
        public CommonVendorMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            try
            {
                strConnectionString = _strConnectionString;
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Public Propert
        /// <summary>
        /// Expression-bodied, so every reference constructs a new clConn from strConnectionString
        /// and no instance is kept between references.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        #endregion

        #region Public Function
        /// <summary>
        /// Drop Down lilst
        /// </summary>
        /// <returns></returns>
        public async Task<List<SelectListItem>> DropDownList()
        {
            // Starts empty so that a failed query still returns a usable, empty list.
            List<SelectListItem> lstddlVandorCategoryId = new List<SelectListItem>();
            try
            {
                // The SQL text comes from LoadSP.getSql and runs as plain text with two
                // parameters: the obsolete flag set to false and the current user's organisation
                // id.
                string spName = LoadSP.getSql();
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(spName,
                     CommandType.Text,
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                // ToList copies the results into a list the page can bind to.
                lstddlVandorCategoryId = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return lstddlVandorCategoryId;
        }
        /// <summary>
        /// Get Vendro Master List
        /// </summary>
        /// <param name="vendorEntities"></param>
        /// <returns></returns>
        public async Task<List<Vendor>> GetVendorMasterList(Vendor vendorEntities)
        {
            // Starts empty so that a failed search returns an empty list.
            List<Vendor> L_Vendro = new List<Vendor>();
            try
            {
                // Pairs a result name with a Vendor property name, for example STATETITLE with
                // StateName, and passes the pairs to customMapper<Vendor>.
                Dictionary<string, string> dictVendor = new Dictionary<string, string>();
                dictVendor.Add("VendorCategory", "CatagoryName");
                dictVendor.Add("STATETITLE", "StateName");
                dictVendor.Add("CITYTITLE", "CityName");
                dictVendor.Add("COUNTRYTITLE", "CountryName");
                clConnObj.customMapper<Vendor>(dictVendor);
                // Code and Title are sent as empty strings when null, and the wildcard flag is
                // sent as its text form. Category and location are sent only when Convert.ToInt32
                // gives a value above zero; otherwise an empty string is sent. For example,
                // VendorCategoryId 0 sends @rVendorCategoryId as "", and 5 sends 5.
                var result = await clConnObj.ExecuteSQLAsync<Vendor>(_GetVendor,
                CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rId", SqlDbType.Int, vendorEntities.Id),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                 clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, vendorEntities.Code ?? ""),
                 clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, vendorEntities.Title ?? ""),
                 clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, vendorEntities.IsWildCardSearch.ToString()),
                 Convert.ToInt32(vendorEntities.VendorCategoryId) > 0 ? clConnObj.GetSqlParam("@rVendorCategoryId", SqlDbType.NVarChar, vendorEntities.VendorCategoryId)
                : clConnObj.GetSqlParam("@rVendorCategoryId", SqlDbType.NVarChar, ""),
                 Convert.ToInt32(vendorEntities.LocationId) > 0 ? clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, vendorEntities.LocationId)
                : clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, "")
                );
                // The cast works only if the helper returned a List<Vendor>. Otherwise the
                // InvalidCastException is caught below, and the empty list is returned.
                L_Vendro = (List<Vendor>)result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return L_Vendro;
        }
        /// <summary>
        /// Insert Or Update
        /// </summary>
        /// <param name="vendorEntities"></param>
        /// <returns></returns>
        public async Task<Dictionary<string, string>> InsertOrUpdateVendroMaster(Vendor vendorEntities)
        {
            // Keeps 0 if neither branch runs (a negative Id) or if a call fails, which leads to
            // one of the error dictionaries further down.
            int Result = 0;
            try
            {
                // An Id of 0 marks a new vendor; a positive Id marks an existing one.
                if (vendorEntities.Id == 0)
                {
                    // Code and Title are trimmed here, so a null in either throws, and the save
                    // ends with Result still 0. The location comes from the session, not from the
                    // entity. Credit days and credit limit are passed as their text form.
                    var ds = await clConnObj.getDataSetAsync(_CreateVendor,
                   CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rVendorCategoryId", SqlDbType.NVarChar, vendorEntities.VendorCategoryId),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, vendorEntities.Code.Trim()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, vendorEntities.Title.Trim()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, vendorEntities.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId),
                    clConnObj.GetSqlParam("@rArea", SqlDbType.NVarChar, vendorEntities.AreaName),
                    clConnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, vendorEntities.CityName),
                    clConnObj.GetSqlParam("@rContactPersonName", SqlDbType.NVarChar, vendorEntities.ContactPersonName),
                    clConnObj.GetSqlParam("@rCountry", SqlDbType.NVarChar, vendorEntities.CountryName),
                    clConnObj.GetSqlParam("@rCreditDays", SqlDbType.Int, vendorEntities.CreditDays.ToString()),
                    clConnObj.GetSqlParam("@rCreditLimit", SqlDbType.Decimal, vendorEntities.CreditLimit.ToString()),
                    clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, vendorEntities.Email),
                    clConnObj.GetSqlParam("@rFaxNumber", SqlDbType.NVarChar, vendorEntities.FaxNumber),
                    clConnObj.GetSqlParam("@rPhoneNumberMobile", SqlDbType.NVarChar, vendorEntities.PhoneNumberMobile),
                    clConnObj.GetSqlParam("@rPhoneNumberOffice", SqlDbType.NVarChar, vendorEntities.PhoneNumberOffice),
                    clConnObj.GetSqlParam("@rState", SqlDbType.NVarChar, vendorEntities.StateName),
                    clConnObj.GetSqlParam("@rStreetFour", SqlDbType.NVarChar, vendorEntities.StreetFour),
                    clConnObj.GetSqlParam("@rStreetOne", SqlDbType.NVarChar, vendorEntities.StreetOne),
                    clConnObj.GetSqlParam("@rStreetThree", SqlDbType.NVarChar, vendorEntities.StreetThree),
                    clConnObj.GetSqlParam("@rStreetTwo", SqlDbType.NVarChar, vendorEntities.StreetTwo),
                    clConnObj.GetSqlParam("@rZipCode", SqlDbType.NVarChar, vendorEntities.ZipCode)
                 );
                    // The procedure's status is read from the first cell of the first table in the
                    // returned data set.
                    Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }
                else if (vendorEntities.Id > 0)
                {
                    // Unlike the insert, this call sends @rId and @rUpdatedUserID, and it passes
                    // Code and Title without trimming.
                    var ds = await clConnObj.getDataSetAsync(_UpdateVendor,
                   CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, vendorEntities.Id),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rVendorCategoryId", SqlDbType.NVarChar, vendorEntities.VendorCategoryId),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, vendorEntities.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, vendorEntities.Title),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, vendorEntities.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, SecuritySession.UserProfile.UserId),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId),
                    clConnObj.GetSqlParam("@rArea", SqlDbType.NVarChar, vendorEntities.AreaName),
                    clConnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, vendorEntities.CityName),
                    clConnObj.GetSqlParam("@rContactPersonName", SqlDbType.NVarChar, vendorEntities.ContactPersonName),
                    clConnObj.GetSqlParam("@rCountry", SqlDbType.NVarChar, vendorEntities.CountryName),
                    clConnObj.GetSqlParam("@rCreditDays", SqlDbType.Int, vendorEntities.CreditDays.ToString()),
                    clConnObj.GetSqlParam("@rCreditLimit", SqlDbType.Decimal, vendorEntities.CreditLimit.ToString()),
                    clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, vendorEntities.Email),
                    clConnObj.GetSqlParam("@rFaxNumber", SqlDbType.NVarChar, vendorEntities.FaxNumber),
                    clConnObj.GetSqlParam("@rPhoneNumberMobile", SqlDbType.NVarChar, vendorEntities.PhoneNumberMobile),
                    clConnObj.GetSqlParam("@rPhoneNumberOffice", SqlDbType.NVarChar, vendorEntities.PhoneNumberOffice),
                    clConnObj.GetSqlParam("@rState", SqlDbType.NVarChar, vendorEntities.StateName),
                    clConnObj.GetSqlParam("@rStreetFour", SqlDbType.NVarChar, vendorEntities.StreetFour),
                    clConnObj.GetSqlParam("@rStreetOne", SqlDbType.NVarChar, vendorEntities.StreetOne),
                    clConnObj.GetSqlParam("@rStreetThree", SqlDbType.NVarChar, vendorEntities.StreetThree),
                    clConnObj.GetSqlParam("@rStreetTwo", SqlDbType.NVarChar, vendorEntities.StreetTwo),
                    clConnObj.GetSqlParam("@rZipCode", SqlDbType.NVarChar, vendorEntities.ZipCode)
                 );
                    // Reads the status code the same way as the insert.
                    Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Status codes handled: 1 means saved, -200 means duplicate code, -100 means duplicate
            // name, and any other value is a generic failure. In the returned dictionary, "Id" is
            // "1" on success and "2" otherwise, and "TempData" holds the message to show.
            if (Result == 1 && vendorEntities.Id > 0)
            {
                // The audit call sits outside the try block, so an exception from AuditHelper
                // reaches the caller. It runs only when the session id is non-empty.
                if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    // audit trail
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                 SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MaterialManagementScreenId.Procurement.VendorMaster,
                                 "Update", vendorEntities.Id,
                                 "Id-" + vendorEntities.Id.ToString() + " Code-" + vendorEntities.Code + " Title-" + vendorEntities.Title,
                                3, 2023,
                                 false, false, null);
                }
                // Returned once the audit step has finished or been skipped.
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (Result == 1 && vendorEntities.Id == 0)
            {
                // The create audit passes vendorEntities.Id, which is still 0 in this branch
                // because the Id from the insert is not read back into the entity.
                if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    // audit trail
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                 SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MaterialManagementScreenId.Procurement.VendorMaster,
                                 "Create", vendorEntities.Id,
                                 " Code-" + vendorEntities.Code + " Title-" + vendorEntities.Title,
                                3, 2023,
                                 false, false, null);
                }
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (Result == -200)
            {
                // Reached when the procedure returns -200, for either insert or update.
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Code Already Exsists" } };
            }
            else if (Result == -100)
            {
                // Reached when the procedure returns -100.
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exsists" } };
            }
            else if (vendorEntities.Id == 0)
            {
                // Any other status, including 0 after an exception, on the create path, for
                // example Id 0 with Result 0.
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
            }
            else
            {
                // Any other status on the update path. This includes a negative Id, where neither
                // branch ran and Result stayed 0.
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
            }
        }

        #endregion
    }
}
