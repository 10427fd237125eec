/*
 * Razor page model that lists document types, filtered by the Code and Title fields. Both GET and
 * POST run GetAvailableList. On GET the filter properties are not bound, so empty strings are
 * sent, while posting the search form reloads the list with the typed values. The rows come from
 * one stored procedure scoped to the organisation and store location in
 * SecuritySession.UserProfile, and they are mapped into the nested GetSelectList class. The
 * constructor sets up the connection, the screen title and the permission flags in the same order
 * as the Create and Update pages.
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
using System.Data;
using System.Linq;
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
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate
        {
            get;
            set;
        }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public List<GetSelectList> List { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // If an early step throws, only a log entry is written and the remaining steps are
            // skipped, leaving ScreenName null and the permission flags false.
            try
            {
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


        /// <summary>
        /// A new clConn is built on each access, so the procedure call and each parameter use
        /// separate instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentTypeMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentTypeMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentTypeMaster, PermissionType.Delete);
        }
        /// <summary>
        /// Exceptions while loading are only logged, which leaves List unset for the view.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetAvailableList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
        }

        /// <summary>
        /// Posting the filter form re-queries with the bound Code and Title and re-renders the same
        /// page instead of redirecting.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await GetAvailableList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }

            return Page();
        }

        public async Task GetAvailableList()
        {

            // Null or empty filters are replaced by empty strings before they are sent, so the
            // procedure never receives a null filter from this method.
            if (string.IsNullOrEmpty(Code))
                Code = "";
            if (string.IsNullOrEmpty(Title))
                Title = "";



            var result = await clConnObj.ExecuteSQLAsync<GetSelectList>("[sSupport].[pDocumentTypeMasterGet]", System.Data.CommandType.StoredProcedure,
                new SqlParameter[] { clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, Code),
                 clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, Title),
                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())




                });

            // The result is materialised into the bound List property that the page renders.
            List = result.ToList();
        }
        /// <summary>
        /// This is the row shape for the list. Update.cshtml.cs imports this type through a using
        /// static directive.
        /// </summary>
        public class GetSelectList
        {
            public string Code { get; set; }
            public string Title { get; set; }
            public int Id { get; set; }
            public bool IsObsolete { get; set; }
        }
    }
}
