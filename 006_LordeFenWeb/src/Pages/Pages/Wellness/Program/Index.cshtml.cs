/*
 * Lists wellness program masters, filtered by title and date range, for a Razor page. The
 * constructor resolves the connection string, the screen title and the create permission. GET
 * clears two session entries and loads the list. POST reloads it using the bound filter fields.
 * Each load stamps the session's organization id on every returned row and writes a search audit
 * entry. Handler errors are logged and not rethrown, so the page still renders with whatever list
 * was loaded.
 */
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Infrastructure.Business.Administration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Wellness.Program
{
    public class IndexModel : MasterPageModel
    {
        
        /// <summary>
        /// Stays null until a load succeeds, so the view must handle a null list as well as an
        /// empty one.
        /// </summary>
        public List<ProgramMaster> programMasters;
        public string ScreenName { get; set; }
        public bool AllowEdit {  get; set; }
        public bool AllowDelete {  get; set; }
        public bool AllowCreate {  get; set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Assigned from getconnectionstring(configuration) in the constructor; the injected
        /// options are passed only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;

        public IConfiguration _config;
        

        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }



        /// <summary>
        /// Builds a new data-access object on every read from the connection string, environment
        /// and config fields, so it only works after the constructor has assigned all three.
        /// </summary>
        public ProgramMasterDA _programMasterDA
        {
            get
            {
                return new ProgramMasterDA(strConnectionString, Environment, _config);
            }

        }

        // Implement IndexModel Constructor
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment _environment)  : base(httpContextAccessor, _strConnectionString)
        {
            // Order matters: strConnectionString must be set before SetScreenTitle and before any
            // _programMasterDA use. If a step throws, the later assignments are skipped; for
            // example, a failure in SetScreenTitle leaves Environment and _config null and
            // AllowCreate false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)WellnessScreenId.Program.ProgramMaster, strConnectionString);
                Environment = _environment;
                _config = configuration;
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }

        // OnGet Method
        public async Task OnGet()
        {
            try
            {
                // Clears any program file and image path held in session from earlier requests
                // before the list is shown.
                HttpContext.Session.Remove("ProgramMasterFile");
                HttpContext.Session.Remove("ProgramMasterImagePath");
                await GetProgramMasterList();
                

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        // OnPost Method
        public async Task OnPost()
        {
            try
            {
                // By this point the POST has bound Title, FromDate and ToDate, so the reload uses
                // the submitted filter.
                await GetProgramMasterList();
                


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        // Implement Get Permission Method
        private void GetPermission()
        {
            try
            {
                // Only the create permission is evaluated; AllowEdit and AllowDelete are not set
                // anywhere in this class.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Wellness.ProgramMaster, PermissionType.Create);
                
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
            }
        }

        // Method to Get Program Master List
        private async Task<IActionResult> GetProgramMasterList()
        {
            try
            {
                ProgramMaster programMaster = new();
                // Title is never sent as null; an absent title becomes "".
                programMaster.Title = Title ?? "";
                // A date that formats as 01/01/0001 (the default DateTime) is sent as null, the
                // same as no date. For example, 15/03/2024 passes through unchanged.
                programMaster.FromDate = FromDate == null || FromDate.Value.ToString("dd/MM/yyyy") == "01/01/0001" ? null : FromDate.Value;
                programMaster.ToDate = ToDate == null || ToDate.Value.ToString("dd/MM/yyyy") == "01/01/0001" ? null : ToDate.Value;
                programMasters = await _programMasterDA.GetProgramMasterList(programMaster);

                if (programMasters != null && programMasters.Count > 0)
                {
                    programMasters.ForEach(item => {
                        item.OrgId = (short)SecuritySession.UserProfile.OrgId;

                    });
                }

                // Sits in the same try as the fetch, so a failed fetch skips the audit entry. An
                // empty result is still audited.
                await AuditHelper.CreateAuditActivityLog(
                    SecuritySession.UserProfile.OrgId, 
                    SecuritySession.UserProfile.UserId, 
                    SecuritySession.UserProfile.SessionId, 
                    (int)WellnessScreenId.Program.ProgramMaster, 
                    AuditActions.Search.ToString(),
                    0,
                    "Program Parameter",
                    3,
                    2023 );
            
            }
            catch (Exception ex) {
                Log.Error(ex, ex.Message);
            }
            // The handlers ignore this result; they return Task, so the page renders either way.
            return Page();
        }
    }
}
