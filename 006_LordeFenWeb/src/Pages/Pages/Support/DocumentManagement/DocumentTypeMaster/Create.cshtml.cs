/*
 * Razor page model for adding a document type. The constructor resolves the connection, the screen
 * title and the current user's create, update and delete permissions, and OnPost hands the bound
 * form fields to CommonDocumentTypeMaster.CreateDocumentType. The returned dictionary decides the
 * outcome: on success the page redirects to a fresh Create page with a message in TempData, and on
 * failure it re-renders the form with the error message and the values the user typed.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System.Net.Mail;
using static System.Net.Mime.MediaTypeNames;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http;
using System.Transactions;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.UtilityDA;
using SkiaSharp;
using LordeFen.Infrastructure.Helper;
using ITfoxtec.Identity.Saml2;
using Microsoft.AspNetCore.Authorization;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.DocumentTypeMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// A new helper is built on every access, using the connection options resolved in the
        /// constructor.
        /// </summary>
        public CommonDocumentTypeMaster _Common { get { return new CommonDocumentTypeMaster(strConnectionString); } }
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The steps run in order inside one try. If an earlier step throws, the error is only
            // logged and the later steps are skipped, so the permission flags stay false and
            // OnPost returns Forbid.
            try
            {
                // The connection options used by this page come from configuration, not from the
                // injected options, which are only passed to the base class.
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(SupportScreenId.DocumentManagement.DocumentTypeMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentTypeMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentTypeMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentTypeMaster, PermissionType.Delete);
        }

        public void OnGet()
        {

        }
        public async Task<ActionResult> OnPost()
        {
            // This check runs before any database work. AllowCreate is set only in the
            // constructor, through GetPermission.
            if (!AllowCreate)
            {
                return Forbid();
            }
            try
            {
                // This local variable shadows the page's TempData property, which is why messages
                // are written through base.TempData below.
                IDictionary<string, string>? TempData = null;
                // Id 0 makes the shared method take the insert path and audit it as "Save".
                // IsObsolete is passed as false, so a new type is always created as not obsolete,
                // whatever the bound value is.
                TempData = await _Common.CreateDocumentType(Code, Title, Remark, 0, false);

                if (TempData != null)
                {
                    if (TempData["Id"].ToString() == "1")
                    {

                        base.TempData["Message"] = TempData["Tempvalue"].ToString();
                        // Redirecting after a successful save keeps the message in TempData across
                        // the redirect and carries hdnNavId in the query string, where the
                        // constructor reads it again.
                        return RedirectToPage("./Create", new
                        {
                            hdnNavId = hdnNavId
                        });

                    }
                    else if (TempData["Id"].ToString() == "2")
                    {
                        base.TempData["ErrorMessage"] = TempData["Tempvalue"].ToString();
                        // Page() re-renders with the bound Code, Title and Remark still filled in.
                        return Page();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            // This is reached when the helper throws, which is only logged, or when the result
            // carries an Id other than "1" or "2".
            return Page();
        }

    }

}
