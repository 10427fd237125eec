/*
 * Lists support tickets for the search filters on the page. A GET only prepares defaults, namely a
 * seven-day date range and the user's location, and loads the module, organisation and ticket-type
 * lists. A POST runs the search. It builds a CRMWebAPIModel from the bound filters, fetches
 * matching tickets through CRMWebAPIController, maps each returned row to a Ticket and fills its
 * LocationName from a location query on the local database. When no organisation is chosen, it
 * keeps only tickets whose organisation is in the user's location list. Errors at either level are
 * logged, and the page is still returned with whatever was loaded.
 */
using CRMSyncWebService;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Web.Pages.Pages.Support.Communication.TicketMaster;

namespace LordeFen.Web.Pages.Pages.Support.Communication.TicketMaster
{
    using Common = LordeFen.Core.Common.Common;

    /// <summary>
    /// Page model for the ticket search list. The search filters are bound properties and are read
    /// only when posted.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [Required]
        [BindProperty]
        public int ddlOrganisationId { get; set; }
        public List<SelectListItem> ddlOrganisationName { get; set; }

        [BindProperty]
        public int SearchModuleId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlModule { get; set; }

        [BindProperty]
        public int SearchSupportCategoryId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSupportCategory { get; set; }

        [BindProperty]
        public int TicketTypeId { get; set; }
        public List<SelectListItem> ddlTicketType { get; set; }

        [BindProperty]
        public int SearchPriorityId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlPriority { get; set; }

        [BindProperty]
        public int SearchStatusId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime FromDate { get; set; }
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime ToDate { get; set; }

        /// <summary>
        /// The setter is private, so this value is not filled from the request.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int LordefenTicketNumber { get; set; }

        /// <summary>
        /// The results list, filled row by row in GetTicketMasterData.
        /// </summary>
        [BindProperty]
        public List<Ticket> TicketList { get; set; }


        /// <summary>
        /// Each of these helper properties creates a new instance on every access.
        /// </summary>
        private TicketMaster TicketMasterObj { get { return new TicketMaster(strConnectionString); } }
        private CRMWebAPIController objCRMSyncWebService { get { return new CRMWebAPIController(_configuration, strConnectionString); } }

        private clConn clConnObj { get { return new clConn(strConnectionString); } }


        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor
           , IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The injected options go only to the base class. This model uses the
            // configuration-derived connection string.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)CommunicationScreenId.Communication.TicketMaster, strConnectionString);
            _configuration = configuration;
            GetPermission();
        }

        private CommonFunction commonFunction{ get{ return new CommonFunction(strConnectionString, _configuration); } }
        private void GetPermission()
        {
            // Only AllowCreate is set here. The handlers below do not check it.
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Communication.TicketMaster, PermissionType.Create);
        }

        /// <summary>
        /// No tickets are loaded on GET. The list stays empty until the first search is posted.
        /// </summary>
        public async Task<IActionResult> OnGet()
        {
            try
            {

                // The default range runs from this moment seven days ago up to now, with both ends
                // including the time of day.
                FromDate = DateTime.Now.AddDays(-7);
                ToDate = DateTime.Now;
                ddlModule = await TicketMasterObj.GetModuleMasterList();
                // The selected organisation defaults to the user's session location.
                ddlOrganisationName = await commonFunction.GetUserLocation();
                ddlOrganisationId = SecuritySession.UserProfile.LocationId;
                DataSet ds = await objCRMSyncWebService.GetTicketTypeAsync();
                ddlTicketType = LordeFen.Core.Common.Common.DatasetTolist(ds.Tables[0], "TicketTypeId", "TicketTypeName");
            }
            catch (Exception ex)
            {
                // A failure while loading any list is logged and the page still renders, with
                // later lists left unset.
                Log.Error(ex , ex.Message);
            }
            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // The search runs first. It also reloads the organisation list, so only the module
                // and ticket-type lists are rebuilt here.
                await GetTicketMasterData();
                ddlModule = await TicketMasterObj.GetModuleMasterList();
                DataSet ds = await objCRMSyncWebService.GetTicketTypeAsync();
                ddlTicketType = LordeFen.Core.Common.Common.DatasetTolist(ds.Tables[0], "TicketTypeId", "TicketTypeName");
            }
            catch (Exception ex)
            {
                Log.Error(ex , ex.Message);
            }
            return Page();
        }

        /// <summary>
        /// Runs the ticket search and fills TicketList. It catches its own exceptions, so a failure
        /// partway through keeps the tickets added so far.
        /// </summary>
        private async Task GetTicketMasterData()
        {
            try
            {
                var model = new CRMWebAPIModel();
                // Id is fixed at 0 for a search. TicketStatusIds is sent empty, as on the create
                // page.
                model.Id = 0;
                model.ddlModuleId = SearchModuleId;
                model.ddlOrganisationId = ddlOrganisationId;
                model.ddlSupportCategoryId = SearchSupportCategoryId;
                model.ddlSupportPriorityId = SearchPriorityId;
                // Convert.ToInt16 throws OverflowException for status ids outside the short range.
                // That exception is caught below and ends the search.
                model.ddlSupportTicketStatusId = Convert.ToInt16(SearchStatusId);
                model.FromDate = FromDate;
                model.ToDate = ToDate;
                model.UserId = SecuritySession.UserProfile.UserId;
                // The chosen organisation is sent both as the organisation filter and as OrgId.
                // The organisation group comes from the session.
                model.OrgId = ddlOrganisationId;
                model.OrgGroupId = SecuritySession.UserProfile.OrgId;
                model.TicketStatusIds = "";
                // An unset ticket number binds as 0 and is sent as the string "0".
                model.WelnedorTicketNumber = LordefenTicketNumber.ToString();
                model.TicketTypeId = TicketTypeId;

                // Loads every location of the user's organisation group once, before the row loop,
                // for the per-ticket name lookup. Only @rOrgId appears in this SQL text.
                var sql = " select Id,Title from sCommon.tLocationMaster where OrgId = @rOrgId ";
                DataSet ds = new DataSet();
                DataSet dsLocation = await clConnObj.getDataSetAsync(sql, CommandType.Text, new SqlParameter[] {  clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                });


                 ds = await objCRMSyncWebService.GetSupportTicketAsync(model);

                // The organisation list is loaded here so the filter after the loop can use it.
                ddlOrganisationName = await commonFunction.GetUserLocation();
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        Ticket ticket = new Ticket();
                        ticket.Id = LordeFen.Core.Common.Common.CheckNullInt(dr["Id"].ToString());
                        ticket.ProductId = LordeFen.Core.Common.Common.CheckNullInt(dr["ProductId"].ToString());
                        ticket.OrgGroupId = LordeFen.Core.Common.Common.CheckNullInt(dr["OrgGroupId"].ToString());
                        ticket.OrgId = LordeFen.Core.Common.Common.CheckNullInt(dr["OrgId"].ToString());
                        // int.Parse is used on this column and on the status and customer columns.
                        // An empty or non-numeric value throws, which ends the loop through the
                        // outer catch.
                        ticket.ModuleId = int.Parse(dr["ModuleId"].ToString());
                        ticket.SupportCategoryId = LordeFen.Core.Common.Common.CheckNullInt(dr["SupportCategoryId"].ToString());
                        ticket.SupportPriorityId = LordeFen.Core.Common.Common.CheckNullInt(dr["SupportPriorityId"].ToString());
                        ticket.DeadlineDate = dr["DeadlineDate"].ToString();
                        ticket.DeadlineHour = dr["DeadlineHour"].ToString();
                        ticket.DeadlineMinute = dr["DeadlineMinute"].ToString();
                        ticket.IssueDescription = dr["IssueDescription"].ToString();
                        ticket.ContactName = dr["ContactName"].ToString();
                        ticket.ContactNo = dr["ContactNo"].ToString();
                        ticket.SupportTicketStatusId = int.Parse(dr["SupportTicketStatusId"].ToString());
                        ticket.UserName = dr["UserName"].ToString();
                        ticket.CreatedDateTime = dr["CreatedDateTime"].ToString();
                        ticket.Module = dr["Module"].ToString();
                        ticket.SupportCategory = dr["SupportCategory"].ToString();
                        ticket.SupportPriority = dr["SupportPriority"].ToString();
                        ticket.SupportTicketStatus = dr["SupportTicketStatus"].ToString();
                        ticket.IssueSteps = dr["IssueSteps"].ToString();
                        ticket.AlternateContactNo = dr["AlternateContactNo"].ToString();
                        ticket.LicenseNo = dr["LicenseNo"].ToString();
                        ticket.FromConvenientTime = dr["FromConvenientTime"].ToString();
                        ticket.ToConvenientTime = dr["ToConvenientTime"].ToString();
                        ticket.WelnedorTicketNumber = dr["WelnedorTicketNumber"].ToString();
                        ticket.WelnedorExecutiveName = dr["WelnedorExecutiveName"].ToString();
                        ticket.TicketClosingDateTime = dr["TicketClosingDateTime"].ToString();
                        ticket.CustomerId = int.Parse(dr["CustomerId"].ToString());
                        ticket.CRMLicenceTitle = dr["CRMLicenceTitle"].ToString();
                        ticket.LicenseNo1 = dr["LicenseNo1"].ToString();
                        ticket.CustomerStatus = dr["CustomerStatus"].ToString();
                        ticket.TicketModeId = LordeFen.Core.Common.Common.CheckNullInt(dr["TicketModeId"].ToString());
                        ticket.TicketTypeId = LordeFen.Core.Common.Common.CheckNullInt(dr["TicketTypeId"].ToString());
                        ticket.ResolutionTime = dr["ResolutionTime"].ToString();
                        ticket.ActionRemark = dr["ActionRemark"].ToString();
                        ticket.OrgShortTitle = dr["OrgShortTitle"].ToString();
                        ticket.TicketType = dr["TicketType"].ToString();

                        if (LordeFen.Core.Common.Common.CheckDsIsNull(dsLocation))
                        {
                            // Matches the ticket's OrgId against the location Id column, doubling
                            // any single quote. For OrgId 12 the filter is "Id = '12'".
                            DataRow[] dw = dsLocation.Tables[0].Select("Id = '" + ticket.OrgId.ToString().Trim().Replace(@"'", @"''") + "'");

                            if (dw.Length > 0)
                            {
                            
                                // Takes the second column of the first match, which the location
                                // query selects as Title. With no match, LocationName is left
                                // unset.
                                ticket.LocationName = dw[0].ItemArray[1].ToString();
                            }
                        }

                        TicketList.Add(ticket);
                    }
                }

                // With no organisation chosen, an inner join keeps only tickets whose OrgId equals
                // a Value in the user's location list. A Value listed twice would yield that
                // ticket twice.
                if (ddlOrganisationId == 0)
                {
                    TicketList = TicketList.Join(ddlOrganisationName, r => r.OrgId.ToString(), c => c.Value, (r, c) => r).ToList();


                }


            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }
    }
}
