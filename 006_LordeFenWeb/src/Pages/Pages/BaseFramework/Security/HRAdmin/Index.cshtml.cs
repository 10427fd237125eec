/*
 * Razor page model where an HR admin picks an examination round and a field to update, then
 * applies that update through ExaminationDB.UpdateEmployeeToExamination. The constructor resolves
 * connection settings and the screen title. OnGet fills the round dropdown. OnPost checks both
 * selections, builds an Examination scoped to the session's org and store location, calls the
 * update, and writes an audit entry on success. Every return of the page rebinds ddlRound first,
 * since the list is not posted back, and outcomes are reported through TempData.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.HRAdmin
{
    public class IndexModel : MasterPageModel
    {
        
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        public string? ScreenName { get; set; }

        #region GetDDOption
        /// <summary>
        /// Sent to the update as the Examination Flag; OnPost rejects zero or negative values
        /// itself.
        /// </summary>
        [Required]
        [BindProperty]  public int FieldToUpdateId { get; set; }
        [Required]
        [BindProperty]  public List<SelectListItem> ddlFieldToUpdate { get; set; }

        
        /// <summary>
        /// Sent to the update as SetupId; values of zero or below are rejected in OnPost.
        /// </summary>
        [Required]
        [BindProperty]  public int RoundId { get; set; }

        /// <summary>
        /// RoundName and FieldToUpdateName are not validated and are used only to build the audit
        /// text.
        /// </summary>
        [BindProperty]
        public string RoundName { get; set; }

        [BindProperty]
        public string FieldToUpdateName { get; set; }


        [Required]
        [BindProperty]  public List<SelectListItem> ddlRound { get; set; }

        #endregion
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<AppSettings> _appSetting) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The field holds the options built from configuration; the injected
                // _strConnectionString only goes to the base constructor.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseframeworkScreenId.Security.HRAdmin, this.strConnectionString);
                appSetting = _appSetting;
            }
            catch (Exception ex)
            {
                // Construction still succeeds after a logged failure, so ScreenName or appSetting
                // may be left null.
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #region "Properties" 

        /// <summary>
        /// Each access creates a new clConn, so BindDropDownRoundList's two uses work on separate
        /// instances.
        /// </summary>
        public clConn clConnObj
        {


            get
            {
                return new clConn(strConnectionString);
            }
        }
        
        /// <summary>
        /// Also built fresh on each access from the current connection and app settings.
        /// </summary>
        private ExaminationDB _ExaminationDB
        {
            get
            {
                return new ExaminationDB(strConnectionString, appSetting);
            }
        }
#endregion
        public async Task OnGet()
        {
            try
            {
                
                ddlRound = await BindDropDownRoundList();
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
       
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // The field is checked before the round, so a post missing both reports only
                // "Select Field To Update".
                if (FieldToUpdateId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Field To Update";
                    ddlRound = await BindDropDownRoundList();
                    return Page();
                }
                if (RoundId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Round";
                    ddlRound = await BindDropDownRoundList();
                    return Page();
                }
               

                LordeFen.Core.Business.ClinicalInformationBE.Examination ObjExamination = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
                
                // The session's org and store location limit the update to the current user's
                // scope.
                ObjExamination.OrgId = SecuritySession.UserProfile.OrgId;
                ObjExamination.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                ObjExamination.SetupId = LordeFen.Core.Common.Common.CheckNullInt(RoundId);
                ObjExamination.Flag = LordeFen.Core.Common.Common.CheckNullInt(FieldToUpdateId);
                var data = await _ExaminationDB.UpdateEmployeeToExamination(ObjExamination);
                // A null result is treated as nothing being updated in the chosen round.
                if (data != null)
                {
                    TempData["Message"] = "Update Successfully";
                    
                    // The audit entry is written only when a session id exists. If the audit call
                    // throws, the catch below sets ErrorMessage even though Message is already
                    // set.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, Convert.ToString(SecuritySession.UserProfile.SessionId), (int)BaseframeworkScreenId.Security.HRAdmin, "Update", 0L, "  RoundName = " + RoundName+ "  UpdatedField =  "+ FieldToUpdateName, 3, 2023);
                }
                else
                {
                    TempData["ErrorMessage"] = "No Record in this round";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
           
            // Reached after success, after the no-record case and after an exception, so the
            // dropdown is rebuilt in every case.
            ddlRound = await BindDropDownRoundList();
            return Page();
        }

        public async Task<List<SelectListItem>?> BindDropDownRoundList()
        {
            try
            {
                // Only rounds that are not obsolete are requested, filtered by the session's org
                // and store location.
                bool IsObsolete = false;
                string sql = Mas.GetRoundList;
                var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, System.Data.CommandType.Text, new[] {  clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,IsObsolete.ToString()),
                                                                                                                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                                                                                          clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                                                                                         
                    });
                return data.ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers assign this directly to ddlRound, so after a failure the page renders
                // with a null round list.
                return null;
            }
        }
    }
}
