/*
 * Lets a user view and save the department heads for the location in their session. The
 * constructor resolves the connection options, screen title and create permission before any
 * handler runs. OnGet loads the current rows through a stored procedure into the bound list. The
 * page posts that list back, and OnPost turns each entered employee code into an id, packs the
 * rows into an XML string, sends it to a save procedure and then writes an audit entry. A separate
 * GET handler returns one employee's details as JSON for lookups by code. Errors are logged and
 * shown through TempData rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Serilog;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using BusinessEntity = LordeFen.Core.Application.SearchBE.EmployeeSearch;
using Data = LordeFen.Infrastructure.Application.SearchDA;
using System.Data;
using Microsoft.Extensions.Options;


using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee
{    
    public class LocationDepartmentHeadModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public string code { get; set; }
        /// <summary>
        /// Assigned from configuration in the constructor, so the injected options only reach the
        /// base constructor; every database call here reads this field.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        [BindProperty]
        public List<LocationDepartmentHeadMaster> _listLocationDepartmentHeadMaster { get; set; }
        public List<BusinessEntity> EmployeeSearchListObject { get; set; }
        /// <summary>
        /// Expression-bodied, so each read builds a new clConn over the current options.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// If getconnectionstring throws, the title and permission steps are skipped and
        /// AllowCreate keeps its default false, so OnPost will refuse to save.
        /// </summary>
        public LocationDepartmentHeadModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.LocationDepartmentHead, strConnectionString);
                GetPermission();
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
        }
        /// <summary>
        /// Any exception leaves AllowCreate false, which denies saving.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.LocationDepartmentHead, PermissionType.Create);                
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
        }

        /// <summary>
        /// GetLocationDepartmentHead catches and reports its own errors, so this outer catch only
        /// covers failures outside that call.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetLocationDepartmentHead();

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// The org and location ids come from the session profile, so a user only sees rows for
        /// their own org and location.
        /// </summary>
        private async Task GetLocationDepartmentHead()
        {
            try
            {
                string strSql = "[sHrm].[pLocationDepartmentHeadGet]";
                var dataList = (await clConnObj.ExecuteSQLAsync<LocationDepartmentHeadMaster>(strSql, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                            clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId)));
                _listLocationDepartmentHeadMaster = dataList.ToList();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }

        /// <summary>
        /// AllowCreate is checked before the posted list is read, so a user without permission
        /// changes nothing.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            string strRedirectPath = string.Empty;
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to save";
                return RedirectToPage("./LocationDepartmentHead");
            }
            try
            {
                string strXML = string.Empty;
                var StrXmlDoc = new System.Text.StringBuilder();
                StrXmlDoc.Append("<Table>\r\n");
                foreach (var _obj in _listLocationDepartmentHeadMaster)
                {
                    // Rows with a null or empty employee code are skipped and produce no XML
                    // element.
                    if (_obj.EmployeeCode != null && _obj.EmployeeCode != "")
                    {
                        var Code = _obj.EmployeeCode;
                        var EmployeeID = await GetEmployeeId(Code);
                        long DepartmentId = _obj.OrganizationDepartmentId;
                        // GetEmployeeId returns 0 both when no row matches and when the query
                        // fails. Either way the whole save stops at this code, and no row is sent,
                        // because the XML reaches the database only after the loop.
                        if (EmployeeID == 0)
                        {
                            strRedirectPath = "Employee Code " + Code + " Not Found";
                            TempData["ErrorMessage"] = strRedirectPath;
                            return RedirectToPage("./LocationDepartmentHead");


                        }

                            // For department 5, employee 42 and email a@b, this writes
                            // <LocationDepartmentHead OrganizationDepartmentId = '5'
                            // HeadEmployeeId = '42' EmailId = 'a@b'/>. The numeric ids need no
                            // escaping.
                            StrXmlDoc.Append("<" + "LocationDepartmentHead" + " ");
                            StrXmlDoc.Append("OrganizationDepartmentId = '" + DepartmentId.ToString() + "' ");

                            StrXmlDoc.Append("HeadEmployeeId = '" + EmployeeID.ToString() + "' ");

                            // A null EmailId also passes this test. SecurityElement.Escape returns
                            // null for null, and concatenating null gives an empty string, so the
                            // attribute comes out as EmailId = ''.
                            if (_obj.EmailId != "")
                            {
                                // Escape turns <, >, &, quotes and apostrophes into entities, so
                                // an email cannot close the single-quoted attribute or break the
                                // XML.
                                StrXmlDoc.Append("EmailId = '" + System.Security.SecurityElement.Escape(_obj.EmailId) + "'");
                            }
                            else
                            {
                                StrXmlDoc.Append("EmailId = ''");
                            }

                            StrXmlDoc.Append("/>\r\n");

                    }



                }
                StrXmlDoc.Append("</Table>");

                strXML = StrXmlDoc.ToString();

                if (strXML != "")
                {

                    string strSql = "[sHrm].[pLocationDepartmentHeadAdd]";
                   
                         // All rows go to the procedure in one call as a single NVarChar XML
                         // parameter, together with the session location.
                         var res=  await clConnObj.ExecuteSQLAsync<LocationDepartmentHeadMaster>(strSql, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rStringXml", System.Data.SqlDbType.NVarChar, strXML));
                        // Only a null result counts as failure; a non-null result, even one with
                        // no rows, is reported as saved.
                        if (res != null)
                        {

                            TempData["Message"] = "Saved Successfully";
                        // The audit entry is written only after a non-null save result; every
                        // argument except the session ids is a fixed value.
                        await AuditHelper.CreateAuditActivityLog(
                            SecuritySession.UserProfile.OrgId,
                            SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId,
                            20296,
                            "Save",
                            0,
                            "",
                            3,
                            2023

                        );

                    }
                        else
                        {
                            TempData["ErrorMessage"] = "Error In Saving";

                        }

                    
                }
				else
				{
                    TempData["ErrorMessage"] = "Record not Updated";

                }

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
            }
            // Every path ends in a redirect to the same page, so the list is reloaded by OnGet and
            // the messages travel in TempData.
            return RedirectToPage("./LocationDepartmentHead");
        }

        /// <summary>
        /// Used both for the rows the load procedure returns and for the posted form rows. OnPost
        /// reads only EmployeeCode, OrganizationDepartmentId and EmailId.
        /// </summary>
        public class LocationDepartmentHeadMaster
        {
			public string EmployeeCode { get; set; }
			public string code { get; set; }
			public string DepartmentCode { get; set; }
            public string DepartmentName { get; set; }
            public long EmployeeId { get; set; }
            [BindProperty]
            public long DepartmentId { get; set; }
            public string EmailId { get; set; }
            public string EmployeeName { get; set; }
            public int OrgId { get; set; }
            public int LocationId { get; set; }
            [BindProperty]
            public long OrganizationDepartmentId { get; set; }
        }

        /// <summary>
        /// Matches the code through a parameter within the session org and parses the first column
        /// of the first row. It returns 0 when the dataset is null, when no row matches or when
        /// anything throws.
        /// </summary>
        private async Task<long> GetEmployeeId(string code)
        {
            long EmployeeID = 0;
            try
            {
                string strSql = "Select EM.Id  From sHrm.tEmployeeMaster EM " +
                             " WHERE EM.OrgID=" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() +
                             "  AND EM.Code=@Code";

                DataSet ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text,
                            clConnObj.GetSqlParam("@Code", System.Data.SqlDbType.NVarChar, code));
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        EmployeeID = long.Parse(ds.Tables[0].Rows[0][0].ToString());
                    }
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return EmployeeID;
        }


        /// <summary>
        /// Called from the page with the EmployeeDetails handler name; it serializes whatever
        /// GetEmployeeDetail returns, including the fallback object when no match is found.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode, string IsOther)
        {            
            var EmployeeObject = await GetEmployeeDetail(EmployeeCode.ToString());
            return new JsonResult(EmployeeObject);
        }

        /// <summary>
        /// An empty code returns EmployeeId 0 and an empty code without touching the database.
        /// Otherwise the search is scoped to the session org and location, and the first match's
        /// code, name, id, source type and company are copied into the result.
        /// </summary>
        public async Task<BusinessEntity> GetEmployeeDetail(string EmployeeCode)
        {
            BusinessEntity EmployeeSearchData = new BusinessEntity();
            try
            {

                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                    return EmployeeSearchData;
                }

                Data.EmployeeSearchDB EmployeeDBObject = new Data.EmployeeSearchDB(strConnectionString);
                EmployeeSearchData.EmployeeCode = EmployeeCode;
                EmployeeSearchData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                EmployeeSearchData.EmployeeLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId;
                // The full match list is also kept in EmployeeSearchListObject, although only its
                // first entry is used here.
                EmployeeSearchListObject = await EmployeeDBObject.GetEmployeeDetails(EmployeeSearchData); //Populate Data to List Object           
                if (EmployeeSearchListObject != null)
                {
                    if (EmployeeSearchListObject.Count > 0)
                    {
                        EmployeeSearchData.EmployeeCode = EmployeeSearchListObject[0].EmployeeCode;
                        EmployeeSearchData.EmployeeName = EmployeeSearchListObject[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = EmployeeSearchListObject[0].Id;
                        EmployeeSearchData.ParticipantSourceTypeId = EmployeeSearchListObject[0].ParticipantSourceTypeId;
                        EmployeeSearchData.EmployeeCompanyId = EmployeeSearchListObject[0].EmployeeCompanyId;
                        return EmployeeSearchData;
                    }

                }
                // With no match, the entered code is echoed back and EmployeeId keeps its default,
                // which lets the caller tell the code was not found.
                EmployeeSearchData.EmployeeCode = EmployeeCode;
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return EmployeeSearchData;
        }
    }
}
