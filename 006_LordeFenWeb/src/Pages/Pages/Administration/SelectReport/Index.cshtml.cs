/*
 * Lets a user choose a report group, see that group's reports with a per-report flag, and save the
 * flagged reports for the group. OnGet decodes the group id from the route and loads the group
 * dropdown and that group's reports. OnPost reloads the reports for the posted group id.
 * OnPostUpdateReports turns the flagged rows into XML, saves it, writes an audit entry and
 * redirects back to OnGet with the encoded id. Every data call goes through a
 * CommonSelectGroupMaster built from the connection settings resolved in the constructor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Text;
using System;

namespace LordeFen.Web.Pages.Pages.Administration.SelectReport
{
    public class IndexModel : MasterPageModel
    {
        public IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int ReportGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportGroup { get; set; } 
        [BindProperty]
        public List<Report> ReportList { get; set; }    
        

        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The settings must be resolved before the title lookup, which takes them as an
            // argument; the explicit cast throws InvalidCastException if getconnectionstring
            // returns another type.
            strConnectionString = (IOptions<LordeFen.Core.ConnectionStrings>)getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Administration.SelectReport, strConnectionString);
            GetPermission();
        }

        /// <summary>
        /// A new helper is built on every access, so each call below gets its own instance over the
        /// same settings.
        /// </summary>
        public CommonSelectGroupMaster commonSelectGroupMaster
        {
            get
            {
                return new CommonSelectGroupMaster(strConnectionString);
            }
        }

        private void GetPermission()
        {
            // Only the Create permission for this task is checked, once per request, when the page
            // model is constructed.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Administration.SelectReport, PermissionType.Create);
        }

        public async Task OnGet(string id)
        {

            try
            {
                // If the decoded text is not numeric, Convert.ToInt32 throws, the catch logs it,
                // and the page renders with the dropdown filled but no report list.
                id = LordeFen.Core.Common.Common.Decode(id);
                ddlReportGroup = await commonSelectGroupMaster.GetReportGroupList();
                ReportGroupId = Convert.ToInt32(id);

                ReportList = await commonSelectGroupMaster.GetSeletedGroupReportList(ReportGroupId);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        public async Task<IActionResult> OnPost()
        {
            try
            {
                // ReportGroupId comes from the posted form; the dropdown is refetched after the
                // try, so it is still filled when this lookup fails.
                ReportList = await commonSelectGroupMaster.GetSeletedGroupReportList(ReportGroupId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            ddlReportGroup = await commonSelectGroupMaster.GetReportGroupList();
            return Page();
        }


        public async Task<ActionResult> OnPostUpdateReports()
        {
            try
            {
                if (ReportList.Count > 0)
                {
                    string strXML = string.Empty;

                    StringBuilder SBproducts = new StringBuilder();
                    // Only rows with IsObsolete set become elements. For example, report 5 flagged
                    // and report 7 unflagged in group 33 give one element, ReportId = '5' with
                    // ScopeSourceTypeId='2010'; spaces around '=' are valid XML.
                    SBproducts.Append("<Table>\r\n");
                    List<int> selectedList = new List<int>();

                    for (int i = 0; i < ReportList.Count; i++)
                    {
                        if (ReportList[i].IsObsolete == true)
                        {
                            var tmpNodeName = "ReportOrg";
                            SBproducts.Append("<" + tmpNodeName + " ");

                            SBproducts.Append("ReportId = '" + ReportList[i].ReportId.ToString() + "' ");

                            // Group 33 takes one scope source type and every other group takes the
                            // other.
                            if (ReportGroupId == 33)
                            {
                                SBproducts.Append("ScopeSourceTypeId='2010' ");
                            }
                            else
                            {
                                SBproducts.Append("ScopeSourceTypeId='2021' ");
                            }
                            SBproducts.Append("/>\r\n");
                        }
                    }

                    SBproducts.Append("</Table>");

                    strXML = SBproducts.ToString();

                    int result = await commonSelectGroupMaster.SaveSelectedReportGroupList(ReportGroupId, strXML);

                    // Only 1 and -1 set a message; any other result leaves TempData unchanged.
                    if (result == 1)
                    {
                        TempData["Message"] = "Save Successfully";
                    }
                    else if (result == -1)
                    {
                        TempData["ErrorMessage"] = "Error in Saving Data";
                    }


                    ddlReportGroup = await commonSelectGroupMaster.GetReportGroupList();

                    // The group's display name for the audit entry comes from the dropdown item
                    // whose Value matches the id, or null if none matches.
                    var Reportname = ddlReportGroup.Where(m => m.Value == ReportGroupId.ToString()).Select(n => n.Text).FirstOrDefault();

                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                    (int)TaskId.Administration.SelectReport, "Save", 0, Reportname, 3, 2023, false, false, null);
                }
                else
                {
                    ddlReportGroup = await commonSelectGroupMaster.GetReportGroupList();
                    // TempData outlives the redirect below, so the message shows on the next GET.
                    TempData["ErrorMessage"] = "No Record Found!";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Every outcome redirects, including a logged exception; the id is encoded so OnGet's
            // Decode can restore it.
            return RedirectToPage("./Index", "", new { id = LordeFen.Core.Common.Common.Encode(ReportGroupId.ToString()) });
        }

        

        /// <summary>
        /// One bound row per report; IsObsolete decides whether the row is written into the saved
        /// XML.
        /// </summary>
        public class Report
        {
            public int ReportId { get; set; }
            public string ReportName { get; set; }
            public bool IsObsolete { get; set; }
        }
    }
}
