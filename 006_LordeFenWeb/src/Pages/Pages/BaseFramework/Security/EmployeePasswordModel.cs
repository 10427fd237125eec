/*
 * Turns a dynamic list of employee rows into role assignments, saves them in one batch and, on
 * success, reloads the department listing using the page's current filter fields. It stamps every
 * saved row with the organisation, user and store location from the session profile. Outcomes
 * reach the page through TempData messages and the returned status code.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Localization;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using Quartz.Impl.Triggers;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class EmployeePasswordModel : MasterPageModel
    {
        public class GetSelectList
        {
            public string DepartmentId { get; set; }
            public string DepartmentName { get; set; }
        }

        /// <summary>
        /// Returns the status from CreateEmployeeRole, or 0 when no row qualifies or an exception
        /// occurs before the save. ObjectData must expose DataList, whose items carry Id,
        /// EmployeeId and RoleId.
        /// </summary>
        public async Task<long> CreateOrUpdateAssingRole(dynamic ObjectData)
        {
            long StatusCode = 0;
            try
            {
                #region BasicDetails
                List<EmployeePassword> dataSaveList = new List<EmployeePassword>();

                foreach (var item in ObjectData.DataList)
                {
                    // A row with a null or empty Id is skipped entirely. The string cast lets a
                    // dynamic null reach IsNullOrEmpty.
                    if(!string.IsNullOrEmpty((string)item.Id))
                    {
                        var issub= new EmployeePassword
                        {
                            Id = item.Id,
                            EmployeeId = item.EmployeeId,
                            RoleId=item.RoleId??"",
                            IsObsolete = false,
                            OrgId = SecuritySession.UserProfile.OrgId ,
                            CreatedUserId = SecuritySession.UserProfile.UserId ,
                            StoreLocationId = SecuritySession.UserProfile.StoreLocationId
                        };

                        // A null RoleId was turned into "" above, so it fails here along with "0".
                        // For example, a row with RoleId "0" is never saved.
                        if(!string.IsNullOrEmpty(issub.RoleId) && issub.RoleId !="0")
                        {
                            dataSaveList.Add(issub);
                        }


                    }

                }
                if (dataSaveList.Any())
                {
                    StatusCode = await EmployeePasswordDBObject.CreateEmployeeRole(dataSaveList, true);


                    // Any non-positive status counts as a failed save.
                    if (StatusCode <= 0)
                    {
                        TempData["ErrorMessage"] = "Error In Saving";
                    }
                    else
                    {
                        // The reload uses the page's bound filter values, so they must already be
                        // set when this runs.
                        await OnGetLoadDepartment(DepartmentId,isCheckboxForUser,ddlLocation,Code,Codelike);
                    }
                }
                else
                {
                    TempData["Error"] = "Atleast one record should be checked";
                }

                #endregion
            }


            catch (Exception ex)
            {

                // Exceptions are logged and swallowed. If the save succeeded and only the reload
                // threw, the positive status is still returned.
                Log.Error(ex.ToString());
            }


            return StatusCode;
        }

    }
}
