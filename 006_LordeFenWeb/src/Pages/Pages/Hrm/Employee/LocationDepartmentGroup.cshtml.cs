/*
 * Lets a user pick a location, see its department groups, and save the ones that are checked.
 * OnGet fills the location dropdown and reselects a location that a previous successful save left
 * in TempData. The page posts JSON to OnPostLocationChanged, which runs a stored procedure for the
 * chosen location and returns its rows as a JSON array. It also posts JSON to OnPostSaveData,
 * which turns the checked rows into an XML fragment and passes it with the location to a second
 * stored procedure. Results and failures come back as plain JSON strings such as "Success",
 * "Error" or "ErrorSelectRecord", and the client must recognise them.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Text;
using Serilog;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using LordeFen.Web.Pages.Pages.Hrm.Employee;
using Microsoft.Extensions.Configuration;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee
{
    public class LocationDepartmentGroupModel : MasterPageModel
    {

        /// <summary>
        /// Set in the constructor from configuration rather than from the injected options, and
        /// read by clConnObj on every access.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionStrings;



        [BindProperty]
        public static string checkIsDropDownChanged { get; set; }
        public string ScreenName { get; set; }
        [BindProperty]
        public string MandatoryTextSpan { get; set; }

        public bool AllowEdit { get; set; }
        public bool AllowCreate { get; set; }

        public bool AllowDelete { get; set; }

        [Required]
        [BindProperty]
        public int ddlLocation { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlLocationList { get; set; }

        [BindProperty]
        public List<DepartmentList> DepartmentDetailList { get; set; }

        /// <summary>
        /// Expression-bodied, so each access builds a new clConn from strConnectionStrings.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionStrings);

        public LocationDepartmentGroupModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // This must run first, because SetScreenTitle receives the connection strings and
            // every clConnObj call depends on them.
            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.LocationDepartmentGroup, strConnectionStrings);
            GetPermission();
        }
        private void GetPermission()
        {
            // Only create permission is read here. OnPostSaveData refuses to save when it is
            // false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.LocationDepartmentGroup, PermissionType.Create);
            
        }
        public async Task OnGet()
        {
            // OnPostSaveData writes this key after a successful save, holding the location id as
            // text. Convert.ToInt32 throws if the text is not numeric.
            var selectedLocation = TempData["checkIsDropDownChanged"] as string;
            if (selectedLocation != null)
            {
                ddlLocation = Convert.ToInt32(selectedLocation);
            }

            await LoadDropDownLists();
            // Removing the key means the remembered location is applied to one page load only.
            TempData.Remove("checkIsDropDownChanged");
        }


        private async Task LoadDropDownLists()
        {
            // The inner joins keep only locations that have a store location with at least one
            // user-location row. Distinct collapses the duplicates that several such rows would
            // produce.
            var LocationQuery = "select Distinct LM.Id as Value,LM.Title as Text from sCommon.tLocationMaster LM ";
            LocationQuery += " inner join sIp.tStoreLocationMaster SLM On SLM.LocationId=LM.Id ";
            LocationQuery += " inner join sSecurity.tUserLocation UL On UL.StoreLocationId=SLM.Id ";
            LocationQuery += ";";
            var ds = await clConnObj.getDataSetAsync(LocationQuery, CommandType.Text, [clConnObj.GetSqlParam("@rObsoleteDept", SqlDbType.Bit, false.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
            ]);

            List<SelectListItem> items = new List<SelectListItem>();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                items.Add(new SelectListItem
                {
                    Value = ds.Tables[0].Rows[i]["Value"].ToString(),
                    Text = ds.Tables[0].Rows[i]["Text"].ToString()
                });
            }

            SelectListItem defaultItem = new SelectListItem
            {
                Text = "-Select-",
                Value = ""
            };
            // The placeholder is inserted after the database rows so that it lists first. Its
            // empty Value marks "nothing chosen".
            items.Insert(0, defaultItem);
            ddlLocationList = items;

        }


        /// <summary>
        /// The payload is expected to be an array. Element 0 holds the department rows and element
        /// 1 holds an array whose first object carries ddlLocationId, e.g.
        /// [[{"DepartmentGroupId":5,"chkstatus1":"Y"}],[{"ddlLocationId":"3"}]].
        /// </summary>
        public async Task<IActionResult> OnPostSaveData([FromBody] dynamic formData)
        {
            if (!AllowCreate)
            {
                return new JsonResult("You do not have permission to save");
            }
            try
            {
                dynamic objectData = JsonConvert.DeserializeObject(formData.ToString());
                // An id of "0" yields ErrorSelectLocation. The placeholder's empty string makes
                // Convert.ToInt32 throw instead, so that case ends in the catch block and returns
                // "Error".
                ddlLocation = Convert.ToInt32(objectData[1][0].ddlLocationId.ToString());
                if (ddlLocation < 1)
                {
                    return new JsonResult("ErrorSelectLocation");
                }

                List<DepartmentList> DepartmentList = new List<DepartmentList>();
                // Copies the dynamic rows into typed DepartmentList objects. A DepartmentGroupId
                // that cannot convert to int throws here and is reported as "Error".
                await Task.Run(() =>
                {
                    foreach (dynamic item in objectData[0])
                    {
                        DepartmentList objDepartment = new DepartmentList();
                        objDepartment.DepartmentGroupCode = item.DepartmentGroupCode;
                        objDepartment.DepartmentGroupName = item.DepartmentGroupName;
                        objDepartment.chkstatus1 = item.chkstatus1;
                        objDepartment.DepartmentGroupId = item.DepartmentGroupId;
                        DepartmentList.Add(objDepartment);
                    }

                });

                string xmlString = string.Empty;
                StringBuilder sb = new StringBuilder();
                sb.Append("<Table>\r\n");
                int xmlCount = 0;
                if (DepartmentList != null && DepartmentList.Count > 0)
                {
                    foreach (DepartmentList item in DepartmentList)
                    {
                        // Only rows whose chkstatus1 is exactly "Y" become elements. For example,
                        // rows 5 "Y" and 7 "N" give a Table containing the single element
                        // LocationDepartmentHead OrganizationDepartmentId = '5'.
                        if (item.chkstatus1 == "Y")
                        {
                            xmlCount = xmlCount + 1;
                            var rowName = "LocationDepartmentHead";
                            sb.Append("<" + rowName + " ");

                            sb.Append("OrganizationDepartmentId = '" + item.DepartmentGroupId.ToString() + "' ");

                            sb.Append("/>\r\n");
                        }
                    }

                    // With rows present but none checked, the call returns before the stored
                    // procedure runs.
                    if (xmlCount == 0)
                    {
                        return new JsonResult("ErrorSelectRecord");
                    }

                    sb.Append("</Table>");
                    xmlString = sb.ToString();
                    if (xmlString.Contains("OrganizationDepartmentId"))
                    {
                        DataSet dsSaveData = await clConnObj.getDataSetAsync("[sHrm].[pLocationDepartmentGroupAdd]", CommandType.StoredProcedure, [
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ddlLocation.ToString()),
                        clConnObj.GetSqlParam("@rStringXml", SqlDbType.NVarChar, xmlString)]);

                        // Success requires the procedure's first table to hold at least one row;
                        // otherwise control falls through to "Error". An audit entry is written
                        // only when the session id is non-empty.
                        if (dsSaveData != null && dsSaveData.Tables[0].Rows.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                                                 Convert.ToInt32(HRScreenId.EmployeeManagement.LocationDepartmentGroup), "Save", 0, "LocationId - " + ddlLocation.ToString(),
                                                                 (int)Common.Enums.DatabaseType.HR, 2023, false, false, null);
                            }


                            // The next OnGet reads this key and preselects the saved location.
                            TempData["checkIsDropDownChanged"] = ddlLocation.ToString();

                            return new JsonResult("Success");
                        }
                    }
                }
                // This is reached when the department list is empty or the procedure returns no
                // rows.
                return new JsonResult("Error");

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error");


            }

        }

        public async Task<IActionResult> OnPostLocationChanged([FromBody] dynamic Obj)
        {
            try
            {
                // The body must be a JSON object with ddlLocationId. A value of 0 or less skips
                // the procedure and leaves ds empty, so an empty string is returned.
                dynamic objectData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                DataSet ds = new DataSet();

                if (Convert.ToInt32(objectData["ddlLocationId"].ToString()) > 0)
                {
                    ds = await clConnObj.getDataSetAsync("[sHrm].[pLocationDepartmentGroupGet]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, objectData["ddlLocationId"].ToString()));
                   
                }

                await LoadDropDownLists();

                // The rows of the first table are returned as a JSON array. An empty string, as
                // distinct from "Error", tells the client the location has no groups.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0]));
                else
                    return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("Error");
                
            }
        }


        /// <summary>
        /// Row shape shared by the bound DepartmentDetailList and the save parsing. A chkstatus1 of
        /// "Y" marks a group as selected for saving.
        /// </summary>
        public class DepartmentList
        {
            public int DepartmentGroupId { get; set; }
            public string DepartmentGroupCode { get; set; }
            public string DepartmentGroupName { get; set; }
            public string chkstatus1 { get; set; }


            public string chkChecked { get; set; }

        }




    }
}
