/*
 * Backs the page for adding a question. The constructor resolves the connection settings, the
 * screen title, the navigation id from the query string and the create permission. OnGet fills the
 * answer-type, main-group and sub-group lists. OnGetQuestionSubGroup returns the sub-groups of one
 * main group as JSON, and OnGetQuestionCheckinList answers a name lookup with an encoded id or
 * "0". OnPost copies the bound fields and the session user and organisation into a QuestionMaster
 * and passes it to QuestionMasterCommon.CreateOrUpdateCountry. It then turns the returned
 * Id/Tempvalue pair into a TempData message and redirects back with the same hdnNavId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.XPath;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using CC = LordeFen.Core.Common;
using BL = LordeFen.Infrastructure;
using System.Diagnostics.CodeAnalysis;
using LordeFen.Infrastructure.Helper;
using System.Resources;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.BI.QuestionMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Comes from getconnectionstring in the constructor, not from the injected options, which
        /// go only to the base class; every helper below is built from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [Required]
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public int? hdnNavId { get; set; }
        /// <summary>
        /// Read from the query string once per request and copied into hdnNavId only when positive,
        /// so a missing or zero value leaves hdnNavId null.
        /// </summary>
        public readonly int? StatichdnNavId;
        [Required]
        [BindProperty]
        public List<SelectListItem> _QuestionSubGroup { get; set; }
        [Required]
        [BindProperty]
        public List<SelectListItem> _QuestionMainGroup { get; set; }
        [Required]
        [BindProperty]
        public int MainGroup { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [Required]
        [BindProperty]
        public int QuestionSubGroup { get; set; }
        [Required]
        [BindProperty]
        public int QuestionAnswerType { get; set; }
        [Required]
        [BindProperty]
        public List<SelectListItem> ddlQuestionMainGroup { get; set; }
        [Required]
        [BindProperty]
        public List<SelectListItem> ddlQuestionSubGroup { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [Required]
        [BindProperty]
        public List<SelectListItem> ddlQuestionAnswerType { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Framework.BIBE.QuestionMaster> _QuestionMasterslist { get; set; }
        /// <summary>
        /// Each of these three properties builds a new object on every access, so no connection or
        /// helper state carries over between calls.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj => new LordeFen.Core.Common.clConn(strConnectionString);
        public QuestionMasterCommon _common => new QuestionMasterCommon(strConnectionString, configuration);
        public QuestionDB _QuestionDB => new QuestionDB(strConnectionString);
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // An absent hdnNavId converts to 0; a non-numeric value throws into the catch
                // below, which only logs it.
                StatichdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                if (StatichdnNavId > 0)
                {
                    hdnNavId = StatichdnNavId;
                }
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BIScreenId.QuestionMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            // This sits outside the try, so _common still gets the configuration even when the
            // steps above throw.
            this.configuration = configuration;
        }
        public void GetPermission()
        {
            try
            {
                // Only the create permission is read; a failure is logged and AllowCreate keeps
                // its default of false.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionMaster, PermissionType.Create);

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// Fills the lists the form needs, both on first load and on the GET that follows each
        /// OnPost redirect.
        /// </summary>
        public async Task OnGet()
        {
            ddlQuestionAnswerType = await _common.BindDropDownListQuestionAnswerType();
            await LoadQuestionGroup();
        }
        /// <summary>
        /// Reached through the QuestionSubGroup handler name; it returns the sub-groups of
        /// MainGroupId from the id-filtered query as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetQuestionSubGroup(int MainGroupId)
        {
            _QuestionSubGroup = await _common.LoadQuestionMastergroupId(MainGroupId);
            return new JsonResult(_QuestionSubGroup);
        }
        public async Task<IActionResult> OnPost()
        {
            // Validity covers each [Required] bound property, the select-list properties included,
            // so a post that omits any of them takes this branch.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please fill all required field";
                _QuestionMainGroup = await _common.BindDropDownListQuestionMainGroup();
                _QuestionSubGroup = await _common.BindDropDownListQuestionSubGroup();
                ddlQuestionAnswerType = await _common.BindDropDownListQuestionAnswerType();
                // TempData survives the redirect, so the message is available on the following
                // GET, which rebuilds the lists through OnGet.
                return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
            }
            try
            {
                LordeFen.Core.Framework.BIBE.QuestionMaster _QuestionMaster = new LordeFen.Core.Framework.BIBE.QuestionMaster();
                if (ModelState.IsValid)
                {
                    _QuestionMaster.Name = Name;
                    _QuestionMaster.QuestionAnswerTypeId = QuestionAnswerType;
                    _QuestionMaster.QuestionSubGroupId = QuestionSubGroup;
                    _QuestionMaster.IsObsolete = IsObsolete;
                    // The creator and organisation come from the session profile, never from the
                    // form.
                    _QuestionMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                    _QuestionMaster.OrgId = SecuritySession.UserProfile.OrgId;
                    IDictionary<string, string> dict = null;
                    // The result holds two keys, e.g. Id "1" with a success text, or Id "2" with
                    // "Name Already Exists " when the data layer answers -102.
                    dict = await _common.CreateOrUpdateCountry(_QuestionMaster);
                    if (dict != null)
                    {
                        // Id "1" goes to Message and "2" to ErrorMessage.
                        if (dict["Id"].ToString() == "1")
                        {
                            TempData["Message"] = dict["Tempvalue"].ToString();
                        }
                        if (dict["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = dict["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            // Reached after a success, a returned error or a logged exception alike; each of these
            // ends in the same redirect with the same navigation id.
            _QuestionMainGroup = await _common.BindDropDownListQuestionMainGroup();
            _QuestionSubGroup = await _common.BindDropDownListQuestionSubGroup();
            ddlQuestionAnswerType = await _common.BindDropDownListQuestionAnswerType();
            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
        }
        /// <summary>
        /// Loads every question of the user's organisation with a non-wildcard search, then
        /// compares names case-insensitively after trimming the input. For example, " Tyre Check "
        /// matches a stored "tyre check".
        /// </summary>
        public async Task<IActionResult> OnGetQuestionCheckinList(string Name)
        {
            try
            {
                LordeFen.Infrastructure.Framework.BiDA.QuestionDB _db = new LordeFen.Infrastructure.Framework.BiDA.QuestionDB(strConnectionString);
                LordeFen.Core.Framework.BIBE.QuestionMaster _data = new LordeFen.Core.Framework.BIBE.QuestionMaster();
                // The organisation id goes through short.Parse, so a value outside short's range
                // throws and the catch returns "0".
                _data.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                _QuestionMasterslist = await _db.GetQuestionMasterList(_data, false);
                // When several questions share the name, the first match wins. A null Name
                // argument or a null stored name throws and also ends in "0".
                _data = _QuestionMasterslist.Where(e => e.Name.ToUpper() == Name.Trim().ToUpper()).FirstOrDefault();
                if (_data == null)
                {
                    return new JsonResult("0");
                }
                // Callers receive the id in Common.Encode's form, not the raw number.
                return new JsonResult(LordeFen.Core.Common.Common.Encode(_data.Id.ToString()));
            }
            catch
            {
                // Any failure reads the same as "not found".
                return new JsonResult("0");
            }
        }
        private async Task LoadQuestionGroup()
        {
            _QuestionMainGroup = await _common.BindDropDownListQuestionMainGroup();
            _QuestionSubGroup = await _common.BindDropDownListQuestionSubGroup();
        }
        private async Task ClearUI()
        {
            Remark = "";
            await LoadQuestionGroup();
        }
    }
}
