/*
 * Lists company shift records for the user's organisation. OnGet loads them with an empty filter
 * object, and OnPost reloads them using SearchCode and SearchName as the filter. Both copy each
 * returned row into the scalar Code, Name, time and id properties, so after the loop those hold
 * the last row's values while the full list stays in CompanyShiftList.
 */
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Application.MasterBE;
using System.Collections.Generic;
using System;

namespace LordeFen.Web.Pages.Pages.Common.Master.CompanyShiftMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        public string ScreenName { get; set; }
        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public string SearchCode { get; set; }
        [BindProperty] public string SearchName { get; set; }
        [BindProperty] public string Code { get; set; }
        [BindProperty] public string Name { get; set; }
        [BindProperty] public TimeSpan FromTime { get; set; }
        [BindProperty] public TimeSpan ToTime { get; set; }
        [BindProperty] public int CompanyShiftId { get; set; }
        [BindProperty] public List<LordeFen.Core.Application.MasterBE.AgeGroupMaster> CompanyShiftList { get; set; }
        /// <summary>
        /// A new AgeGroupMasterDB is created on every access of this property.
        /// </summary>
        public AgeGroupMasterDB _CommonAgeGroupObj { get => new AgeGroupMasterDB(strConnectionString); }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.CompanyShiftMaster, strConnectionString);
            // A missing hdnNavId becomes 0, not null; a non-numeric value throws during
            // construction.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        private void GetPermission()
        {
            // The create permission is evaluated once per request, when the model is constructed.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CompanyShiftMaster, PermissionType.Create);
        }

        public async Task<IActionResult> OnGet()
        {
            LordeFen.Core.Application.MasterBE.AgeGroupMaster objage = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
            // The organisation goes in as a separate argument; objage carries no code, name, id or
            // OrgId values here.
            CompanyShiftList = await _CommonAgeGroupObj.GetCompanyShiftMaster(SecuritySession.UserProfile.OrgId, objage);
            // With an empty list the scalar properties keep their defaults; with several rows each
            // pass overwrites the previous one, so rows A then B leave Code set to B's code.
            foreach (var item in CompanyShiftList)
            {
                Code = item.Code;
                Name = item.Name;
                FromTime = item.FromTime;
                ToTime = item.ToTime;
                CompanyShiftId = item.Id;
            }
            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            LordeFen.Core.Application.MasterBE.AgeGroupMaster objage = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
            // SearchCode and SearchName are passed as posted, untrimmed, and are null when the
            // fields are left blank.
            objage.Code = SearchCode;
            objage.Name = SearchName;
            // Unlike OnGet, OnPost also sets OrgId on the filter object.
            objage.OrgId = SecuritySession.UserProfile.OrgId;
            CompanyShiftList = await _CommonAgeGroupObj.GetCompanyShiftMaster(SecuritySession.UserProfile.OrgId, objage);
            foreach (var item in CompanyShiftList)
            {
                Code = item.Code;
                Name = item.Name;
                FromTime = item.FromTime;
                ToTime = item.ToTime;
                CompanyShiftId = item.Id;
            }
            // The page is re-rendered rather than redirected, so the posted search values stay in
            // the form.
            return Page();
        }
    }
}
