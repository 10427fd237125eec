/*
 * Lists program type records for the signed-in user's organisation, filtered by the bound search
 * code and title. The constructor fills the connection string, screen title, hdnNavId and the
 * create and edit flags that the view reads. A GET and a POST both run ListProgramTypeMaster; the
 * GET also writes a View audit entry after the Search entry that the listing writes itself.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;


using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
   
using Microsoft.Extensions.Configuration;

 
 
using Serilog;
 using Microsoft.Extensions.Options;
 
using System.Threading.Tasks;
using System.Collections.Generic;

using LordeFen.Core;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;using System;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.WellnessBE.ProgramBE;

namespace LordeFen.Web.Pages.Pages.Wellness.ProgramTypeMaster
{
    public class IndexModel :MasterPageModel  
    {
        #region Properties

        /// <summary>
        /// Assigned from getconnectionstring and used by every ProgramTypeMasterDA this page
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IConfiguration configuration;
      
        public readonly IOptions<AppSettings> appSettings;
        public string ScreenName { get; set; }

         public bool AllowEdit { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        #region--BindProperty---------

        [BindProperty]
        public string? SearchCode { get; set; }
        [BindProperty]
        public string SearchTitle { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

public List<Core.Business.WellnessBE.ProgramBE.ProgramTypeMaster>? ProgramTypeMasters { get; set; }
        #endregion

        
#endregion
#region Constructor
public IndexModel(IOptions<ConnectionStrings> strConnectionString,
        IConfiguration configuration,IHttpContextAccessor httpContextAccessor,
        IOptions<AppSettings> _app
        ) : base(httpContextAccessor,strConnectionString)
        {
            try
            {
            _strConnectionString = getconnectionstring(configuration);
        ScreenName = SetScreenTitle((int)WellnessScreenId.Program.ProgramTypeMaster, _strConnectionString);
                this.configuration = configuration;
               
                // If reading or converting hdnNavId throws, the catch only logs, so GetPermission
                // is skipped and both permission flags stay false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                appSettings = _app;
                GetPermission();
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }  

        #endregion
        #region-------DA--------
        /// <summary>
        /// Builds a new data-access object on every access.
        /// </summary>
        public ProgramTypeMasterDA _programTypeMasterDA => new ProgramTypeMasterDA(
             _strConnectionString
             );
        #endregion

    /// <summary>
    /// Exceptions from the listing are caught inside ListProgramTypeMaster, so this catch mainly
    /// sees failures of the View audit call.
    /// </summary>
    public async Task OnGet()
    {
        try
        {
            await ListProgramTypeMaster();
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                     SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)WellnessScreenId.Program.ProgramTypeMaster, "View", 0, ""); ;
        }
        catch (Exception ex)
        {
            TempData["ErrorMessage"] = "Error on Loading";
            Log.Error(ex, ex.Message);
        }
    }
/// <summary>
/// Search submit: SearchCode and SearchTitle are bound from the form before this runs and flow into
/// the list query; no View entry is logged here.
/// </summary>
public async Task OnPost()
{
    try
    {
           
          
          
         await ListProgramTypeMaster();
           

                
    }
catch (Exception ex)
{
    TempData["ErrorMessage"] = "Error on Loading";
    Log.Error(ex, ex.Message);
}
}
 /// <summary>
 /// Has no try of its own, so a failure here reaches the constructor's catch.
 /// </summary>
 private void GetPermission()
        {

            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)LordeFen.Core.Framework.
                    BaseFrameworkBE.TaskId.Wellness.ProgramTypeMaster, PermissionType.Create);
           
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)LordeFen.Core.Framework.
                    BaseFrameworkBE.TaskId.Wellness.ProgramTypeMaster, PermissionType.Update);


        }

private async Task ListProgramTypeMaster()
{
    try
    {

        short orgID = (short)SecuritySession.UserProfile.OrgId;

        // OrgId is narrowed to short for the data call; null search values are passed as they are.
        ProgramTypeMasters = await _programTypeMasterDA.ListProgramTypeMaster(orgID,2, SearchCode, SearchTitle);

                // Runs only when the list call succeeds; if either call throws, the error is
                // logged and ProgramTypeMasters keeps what it held, which is null on a fresh
                // request.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                         SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)WellnessScreenId.Program.ProgramTypeMaster, "Search", 0, ""); ;
            }
    catch (Exception ex)
    {
        Log.Error(ex, ex.Message);
    }
        }
    }
}
