/*
 * Razor page model for editing or deleting one document type. OnGet decodes the encoded Id from
 * the query, loads the record through the same Get procedure the list uses, and fills the bound
 * fields. OnPost sends those fields back through CommonDocumentTypeMaster.CreateDocumentType with
 * the loaded DocTypeId, which takes the update path. Marking a record obsolete and deleting it are
 * both refused when the row is still referenced, and this is checked through CommonUtilityDB.
 * Successful saves and deletes redirect to the Create page, while an unsuccessful delete returns
 * to this page with the Id encoded again.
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
using static LordeFen.Web.Pages.Pages.Support.DocumentManagement.DocumentTypeMaster.IndexModel;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.DocumentTypeMaster
{
    public class UpdateModel : MasterPageModel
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
        /// <summary>
        /// Holds the record key loaded in OnGet. It must round-trip through the form so that OnPost
        /// updates the same row: a value of 0 would send the shared method down its insert path.
        /// </summary>
        [BindProperty]
        public int DocTypeId { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        public CommonDocumentTypeMaster _Common { get { return new CommonDocumentTypeMaster(strConnectionString); } }

        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // If any step throws, the rest are skipped and the permission flags remain false, so
            // both post handlers return Forbid.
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

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentTypeMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentTypeMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentTypeMaster, PermissionType.Delete);
        }

        public async Task OnGet(string Id)
        {
            try
            {
                // The query value arrives encoded, and Decode turns it back into the key that is
                // sent as the @rId parameter.
                Id = LordeFen.Core.Common.Common.Decode(Id);

                DataSet dataSet;

                // Unlike the list query, this call adds @rId. Code and Title are not bound on a
                // GET request, so they still hold their defaults when they are passed here.
                dataSet = await clConnObj.getDataSetAsync("[sSupport].[pDocumentTypeMasterGet]", System.Data.CommandType.StoredProcedure,
                  new SqlParameter[] { clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, Code),
                 clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, Title),
                 clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, Id),
                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())






                });

                // Only the first row of the first table is read. If no row comes back, the fields
                // stay empty and no message is set.
                if (dataSet != null && dataSet.Tables[0].Rows.Count > 0)
                {
                    DocTypeId = int.Parse(dataSet.Tables[0].Rows[0]["Id"].ToString());
                    Code = dataSet.Tables[0].Rows[0]["Code"].ToString();
                    Title = dataSet.Tables[0].Rows[0]["Title"].ToString();
                    Remark = dataSet.Tables[0].Rows[0]["Remark"].ToString();
                    // The IsObsolete column is converted through its string form, so a bit value
                    // arrives here as "True" or "False".
                    IsObsolete = Convert.ToBoolean(dataSet.Tables[0].Rows[0]["IsObsolete"].ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure, including a result with no tables, is logged and reported through
                // TempData instead of failing the request.
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }


        public async Task<ActionResult> OnPost()
        {
            // Editing needs the Update permission only; AllowCreate is not consulted.
            if (!AllowEdit)
            {
                return Forbid();
            }
            try
            {
                bool IsReferInDb = false;
                // The reference check runs only when the record is being set obsolete. Clearing
                // the flag or editing other fields skips it.
                if (IsObsolete)
                {
                    IsReferInDb = await IsReferedInTransaction(DocTypeId);
                    if (IsReferInDb)
                    {
                        base.TempData["ErrorMessage"] = "Referred Record cannot be InAcive";
                        return Page();
                    }

                }

                // This local name shadows the page's TempData, so page messages go through
                // base.TempData.
                IDictionary<string, string>? TempData = null;
                // Passing a DocTypeId above zero makes the shared method audit the change as
                // "Update". The same duplicate Code (-103) and Title (-102) results apply as on
                // create.
                TempData = await _Common.CreateDocumentType(Code, Title, Remark, DocTypeId, IsObsolete);

                if (TempData != null)
                {
                    if (TempData["Id"].ToString() == "1")
                    {

                        base.TempData["Message"] = TempData["Tempvalue"].ToString();
                        // A successful edit redirects to the Create page, not back here, and
                        // carries hdnNavId along.
                        return RedirectToPage("./Create", new
                        {
                            hdnNavId = hdnNavId
                        });
                    }
                    else if (TempData["Id"].ToString() == "2")
                    {
                        base.TempData["ErrorMessage"] = TempData["Tempvalue"].ToString();
                        return Page();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Page();
        }





        /// <summary>
        /// Title and Id arrive encoded from the form. Title is used only as the audit description.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Title, string Id)
        {
            if (!AllowDelete)
            {
                return Forbid();
            }
            try
            {   
                Title = LordeFen.Core.Common.Common.Decode(Title);
                Id = LordeFen.Core.Common.Common.Decode(Id);
                int result =0;
                CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
               
                // DeleteRecord takes the organisation, the row key as a long and the
                // schema-qualified table name. A result of -101 leads to the "cannot be Deleted"
                // message below.
                result = await commonUtilityDB.DeleteRecord(
                        SecuritySession.UserProfile.OrgId, Convert.ToInt64(Id),
                        "sSupport.tDocumentTypeMaster");
                if (result != -101)
                {
                    // A result of 0 sets an error message and falls through to the redirect back
                    // to Update. A result of 1 writes the audit entry and goes to Create. Any
                    // other value besides -101 reaches the same Update redirect with no message.
                    switch (result)
                    {

                        case 0:
                            TempData["ErrorMessage"] = "Error on loading data";
                            break;
                        case 1:
                            //Audit Trail

                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                 20551, "Delete", 0, Title, 3, 2023, false, false);
                            TempData["Message"] = "Record Deleted";
                            return RedirectToPage("./Create", new
                            {
                                hdnNavId = hdnNavId
                            });
                    }
                }
                else
                    TempData["ErrorMessage"] = "Referred Record cannot be Deleted";



            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // On the normal path Id has been reassigned its decoded value, so it is encoded again
            // to build the kind of link OnGet expects. The empty handler name selects the page's
            // default handler.
            return RedirectToPage("./Update", "",new
            {
                Id = LordeFen.Core.Common.Common.Encode(Id.ToString()),
                hdnNavId = hdnNavId,
            });
        }


        /// <summary>
        /// Asks CommonUtilityDB whether this document type row is referenced, identifying the table
        /// by its TableEnum entry and the row by tableRowId, with IsScreenNameReturn set to false.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            bool IsTableRefered = false;
            CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
            CommonUtility commonUtilityBE = new();
            commonUtilityBE.TableEnumValue = TableEnum.sSupport_tDocumentTypeMaster;
            commonUtilityBE.IsScreenNameReturn = false;
            commonUtilityBE.TableRowId = Convert.ToInt32(tableRowId);
            IsTableRefered = await commonUtilityDB.CheckForReferalIntigrity
                (commonUtilityBE);
            return IsTableRefered;
        }
    }

}
