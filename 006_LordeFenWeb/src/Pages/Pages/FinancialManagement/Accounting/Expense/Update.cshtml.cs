/*
 * Razor page model for editing one expense record: it loads the record into bound fields, saves
 * changes, deletes the record, and serves data about attached documents as JSON. The constructor
 * runs before any handler. It resolves the connection string, screen title and storage connection
 * string, computes the create, edit and delete flags once, and reads the upload mode. The handlers
 * then rely on those values. The data-access helpers build a new object on each property access,
 * so no instance survives between calls. OnPost, the permission-denied paths and the
 * document-delete handler report through TempData and redirect to Update. OnPostDelete returns the
 * page itself.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Framework;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Infrastructure.Business.FinancialManagement.AccountingDA;
using System.Data;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework.DatabaseBE;
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.Expense
{
    /// <summary>
    /// Holds the bound form fields for one expense and the permission flags. Most handlers check
    /// the constructor's flags instead of asking SecurityHelper again; OnGetDocument fetches its
    /// own rights.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        #region Properties
        /// <summary>
        /// Upload mode read from user configuration when the model is built. The document handlers
        /// treat null and "Local Drive" as one branch and "Different Drive" as a second. Any other
        /// value falls to a third branch.
        /// </summary>
        public readonly string UploadConfiguration;
        /// <summary>
        /// Storage account connection string from appSettings:StorageConnection; OnGetAzureFile
        /// parses it.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Set by GetPermission during construction. OnPost checks AllowEdit, and both delete
        /// handlers check AllowDelete before touching data.
        /// </summary>
        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;

        public string ScreenName { get; set; }
        public bool EnableEdit { get; set; } = false;
        public bool EnableDelete { get; set; } = false;
        /// <summary>
        /// The constructor overwrites this with the value from getconnectionstring(configuration),
        /// so the injected options reach only the base class.
        /// </summary>
        readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        readonly IConfiguration configuration;
        /// <summary>
        /// Filled by LoadExpenseGroup with every expense group.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ExpenseGroupList { get; set; }
        /// <summary>
        /// Holds two different lists: LoadExpenseGroup fills it with all sub groups, and
        /// getControlsValue and OnGetExpenseSubGroup replace it with the sub groups of one group.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ExpenseSubGroupList { get; set; }
        /// <summary>
        /// Bound from the posted form. OnPost uses it as the record to update and as the route
        /// value for the redirect.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? ExpenseDate { get; set; }
        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        public int ExpenseGroupId { get; set; }

        [BindProperty]
        public int ExpenseSubGroupId { get; set; }
        [BindProperty]
        public string ExpenseGroupName { get; set; }
        [BindProperty]
        public string ExpenseSubGroupName { get; set; }
        [BindProperty]
        [RegularExpression(@"^[0-9*#+]+$")]
        public decimal Amount { get; set; }
        [BindProperty]
        public List<SelectListItem> _ExpenseList { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public bool IsActiveHealth { get; set; }
        [BindProperty]
        public bool IsOPDSetup { get; set; }


        /// <summary>
        /// Order matters here: the connection string must be resolved before SetScreenTitle uses
        /// it. GetPermission also runs here so the Allow flags are set before any handler executes.
        /// </summary>
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.FinancialManagementScreenId.Accounting.Expense, strConnectionString);
            this.configuration = configuration;
            StorageConnection = configuration["appSettings:StorageConnection"];
            GetPermission();
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
        }

        #endregion
        #region Local variables

        /// <summary>
        /// Each read builds a new clConn over the current connection string, so the parameter calls
        /// and the execute call below each get their own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Builds a new CommonAccountingExpense on each access, passing the connection string and
        /// the configuration.
        /// </summary>
        private CommonAccountingExpense CommonObj
        {
            get
            {
                return (new CommonAccountingExpense(strConnectionString, configuration));
            }
        }
        /// <summary>
        /// Builds a new ExpenseDB on each access.
        /// </summary>
        public ExpenseDB ExpenseDBObject
        {
            get { return new ExpenseDB(strConnectionString); }
        }
        #endregion
        #region GetPermission
        /// <summary>
        /// Asks SecurityHelper about the Create, Update and Delete rights on the expense task. The
        /// results are stored once per page-model instance.
        /// </summary>
        private void GetPermission()
        {
            //Check for Permissions
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Accounting.Expense, BaseFrameworkBE.PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Accounting.Expense, BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Accounting.Expense, BaseFrameworkBE.PermissionType.Delete);

        }
        #endregion
        #region Methods

        #region Update Methods
        /// <summary>
        /// Loads the group lists first and the record second. getControlsValue then narrows
        /// ExpenseSubGroupList to the record's group. In the reverse order, the full sub-group list
        /// would overwrite that narrowed list.
        /// </summary>
        public async Task OnGet(int Id)
        {
            try
            {
                await LoadExpenseGroup();
                await getControlsValue(Id);
            }
            catch (Exception ex)
            {
                // The error is logged and a generic message is set. The page still renders with
                // whatever fields were filled before the failure.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Saves the bound values, then redirects to GET with the same Id so the form is reloaded
        /// from the database. ModifyExpense writes its own TempData message, and the redirect is
        /// the same for every result code.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Without edit rights nothing is written, and the user is sent back with a
                // message.
                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "You do not have permission to edit this record";
                    return RedirectToPage("./Update", "", new { Id });
                }
                long _ErrorCode;
                _ErrorCode = await ModifyExpense();
                await LoadExpenseGroup();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./Update", "", new { Id });
        }

        /// <summary>
        /// Deletes the expense only when the user has delete rights and no transaction references
        /// it. The steps are: permission check, reference check, audit entry, delete of the row in
        /// sAccounting.tExpense through CommonUtilityDB, then mapping of the result code to a
        /// message.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int Id)
        {
            try
            {
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete this record";
                    return RedirectToPage("./Update", "", new { Id });
                }
                CommonUtilityDB CommonUtilityClient = new CommonUtilityDB(strConnectionString);
                long _ErrorCode = 0;
                bool Refered;
                // The reference check must come before the delete so a referenced expense is kept.
                // If the row is referenced, the handler returns early with an error.
                Refered = await IsReferedInTransaction(Convert.ToInt32(Id));

                if (Refered)
                {
                    TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                    await LoadExpenseGroup();
                    return RedirectToPage("./Update", "", new { Id });
                }

                // An audit entry is written before the delete is attempted, and a second one is
                // written only when the delete returns 1.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.TaskId.Accounting.Expense, "delete",
                               0, "", 3, 2023, false, false);
                _ErrorCode = await CommonUtilityClient.DeleteRecord(SecuritySession.UserProfile.OrgId, Id, "sAccounting.tExpense");
                // 1 means the row was deleted. 0 and -101 both show the generic error, and any
                // other code sets no message.
                switch (_ErrorCode)
                {
                    case 1:
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.TaskId.Accounting.Expense, "Delete",
                               0, "", 3, 2023, false, false);
                        TempData["Message"] = "Record Deleted";
                        break;
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case -101:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;

                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }



            // Every path that reaches this line returns the current page directly instead of
            // redirecting to Update.
            return Page();
        }

        /// <summary>
        /// Returns the sub groups of the chosen group as JSON and stores them on the model as well.
        /// </summary>
        public async Task<JsonResult> OnGetExpenseSubGroup(int ExpenseGroupId)
        {
            ExpenseSubGroupList = await CommonObj.LoadExpenseSubGroupById(ExpenseGroupId);
            return new JsonResult(ExpenseSubGroupList);
        }

        /// <summary>
        /// Asks ExpenseDB for expenses filtered by this Id, the user's org and store location, with
        /// ToDate set to today. It then copies the row whose Id matches into the bound fields.
        /// </summary>
        public async Task getControlsValue(int ExpenseId)
        {
            LordeFen.Core.Business.FinancialManagementBE.Expense _ExpenseData = new LordeFen.Core.Business.FinancialManagementBE.Expense();
            _ExpenseData.Id = ExpenseId;
            // The org id goes through short.Parse, so a value outside -32768..32767 throws
            // OverflowException, which OnGet catches.
            _ExpenseData.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
            _ExpenseData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            _ExpenseData.ToDate = DateTime.Now.Date;
            var _ExpenseList = await ExpenseDBObject.GetExpenseList(_ExpenseData, true);

            if (_ExpenseList != null && _ExpenseList.Count > 0)
            {
                // SingleOrDefault throws if two rows share the Id and returns null if none match.
                // A null result fails on the next line and ends up in OnGet's catch.
                _ExpenseData = _ExpenseList.SingleOrDefault(x => x.Id == ExpenseId);
                Id = _ExpenseData.Id;
                ExpenseDate = _ExpenseData.ExpenseDate;
                Remark = _ExpenseData.Remark;
                Amount = _ExpenseData.Amount;
                ExpenseGroupId = _ExpenseData.ExpenseGroupId;
                // Both branches pass the record's group id, because ExpenseGroupId was just copied
                // from it. A group of 0 sends 0.
                if (_ExpenseData.ExpenseGroupId == 0)
                {
                    ExpenseSubGroupList = await CommonObj.LoadExpenseSubGroupById(0);
                }
                else
                    ExpenseSubGroupList = await CommonObj.LoadExpenseSubGroupById(ExpenseGroupId);
                ExpenseSubGroupId = _ExpenseData.ExpenseSubGroupId;
              

                IsObsolete = _ExpenseData.IsObsolete;

            }
            else
            {
                // When no rows come back, the bound fields keep their defaults and only this
                // message signals the failure.
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Checks the date, builds an Expense from the bound fields and the session user, and stops
        /// a referenced record from being marked obsolete. It then updates the record and maps the
        /// result code to a TempData message. Returns 0 for a rejected date, -101 for a blocked
        /// deactivation, and otherwise the code from UpdateExpense.
        /// </summary>
        private async Task<long> ModifyExpense()
        {
            // The date is compared with midnight today, so today passes and tomorrow returns 0
            // before any database call. A null ExpenseDate compares as false and passes.
            if (ExpenseDate > DateTime.Now.Date)
            {
                TempData["WarningMessage"] = "Expense Date should not be greater than today's date.";
                return 0;
            }
            LordeFen.Core.Business.FinancialManagementBE.Expense _ExpenseData = new LordeFen.Core.Business.FinancialManagementBE.Expense();
            _ExpenseData.Id = Id;
            _ExpenseData.ExpenseDate = ExpenseDate;
            // A blank or whitespace remark is saved as an empty string; otherwise it is trimmed,
            // so "  fuel " becomes "fuel".
            _ExpenseData.Remark = string.IsNullOrWhiteSpace(Remark) ? string.Empty : Remark.Trim();
            _ExpenseData.Amount = Amount;
            _ExpenseData.IsObsolete = IsObsolete;
            _ExpenseData.ExpenseGroupId = ExpenseGroupId;
            _ExpenseData.ExpenseSubGroupId = ExpenseSubGroupId;
            _ExpenseData.OrgId = SecuritySession.UserProfile.OrgId;
            _ExpenseData.UpdatedBy = SecuritySession.UserProfile.UserId;

            bool Refered = false;
            // References are checked only when marking the record obsolete. An active record is
            // saved whether or not transactions refer to it.
            if (IsObsolete == true)
            {

                Refered = await IsReferedInTransaction(Convert.ToInt32(Id));

                if (Refered)
                {
                    TempData["WarningMessage"] = "Referred record can not be InActive";
                    // This -101 comes from the reference check, not from UpdateExpense, and its
                    // message is set here.
                    return -101;
                }
            }
            long _ErrorCode = await ExpenseDBObject.UpdateExpense(_ExpenseData);
            // Any non-negative code counts as success. -101 and -102 report a duplicate code or
            // name, and any other negative value is a general failure.
            if (_ErrorCode >= 0)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.TaskId.Accounting.Expense, "Update",
                        0, "", 3, 2023, false, false);
                TempData["Message"] = "Updated Successfully ";
            }
            else if (_ErrorCode == -101)
            {
                TempData["WarningMessage"] = "Code Already Exists";
            }
            else if (_ErrorCode == -102)
            {
                TempData["WarningMessage"] = "Name Already Exists";
            }
            else
            {
                TempData["ErrorMessage"] = "Error in Updation";
            }

            // Only on success are the remark cleared and the lists reloaded; a failure keeps the
            // values that were entered.
            if (_ErrorCode >= 0)
                await ClearUI();
            return _ErrorCode;

        }
        public async Task<JsonResult> OnGetDocument(int WABId)
        {
            string strData = "";
            try
            {
                // Read rights are not among the constructor's flags, so they are looked up here
                // along with delete rights.
                var readpermission = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Accounting.Expense, BaseFrameworkBE.PermissionType.Read);
                var deletepermission = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.Accounting.Expense, BaseFrameworkBE.PermissionType.Delete);
                if (UploadConfiguration == null)
                {

                    strData = await clConnObj.ExecuteSQLScalarAsync("[sAccounting].[pgetExpenseDatas]",
                       CommandType.StoredProcedure,
                       clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, WABId.ToString()),
                       clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                       clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                        clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, "1")
                    );
                }
                else if (UploadConfiguration == "Local Drive")
                {

                    strData = await clConnObj.ExecuteSQLScalarAsync("[sAccounting].[pgetExpenseDatas]",
                          CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, WABId.ToString()),
                          clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                          clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                           clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, "1")
                       );
                }

                else if (UploadConfiguration == "Different Drive")
                {

                    strData = await clConnObj.ExecuteSQLScalarAsync("[sAccounting].[pgetExpenseDatas]",
                           CommandType.StoredProcedure,
                           clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, WABId.ToString()),
                           clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                           clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                            clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, "2")
                       );
                }
                else
                {

                    strData = await clConnObj.ExecuteSQLScalarAsync("[sAccounting].[pgetExpenseDatas]",
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, WABId.ToString()),
                            clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                            clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                             clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                           clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, "3")
                        );
                }
            }
            catch (Exception ex)
            {
                // On failure the error is only logged, and the JSON result carries the empty
                // string set at the start.
                Serilog.Log.Error(ex, ex.Message);
            }



            return new JsonResult(strData);
        }
        /// <summary>
        /// Reports the upload mode to the client. A null setting is reported as "Local Drive", the
        /// same branch the document handlers take for null.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string strConfig = string.Empty;
            if (UploadConfiguration == null)
            {
                strConfig = "Local Drive";
            }
            else
            {
                strConfig = UploadConfiguration;
            }

            return new JsonResult(strConfig);
        }
        public ActionResult OnGetDocumentDelete(int DELId, int WABId)
        {
            try
            {
                // Uses the AllowDelete flag from the constructor; without delete rights no
                // procedure runs.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete this record";
                    return RedirectToPage("./Update", "", new { WABId });
                }
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    // The delete runs synchronously, since this handler is not async.
                    clConnObj.ExecuteNonQuerySQL("[sAccounting].[pdeleteExpenseDatas]",
                        clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, DELId.ToString()),
                        clConnObj.GetSqlParam("@flag", SqlDbType.Int, 4, "1")
                       );
                    return RedirectToPage("./Update", "", new { WABId });
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    clConnObj.ExecuteNonQuerySQL("[sAccounting].[pdeleteExpenseDatas]",
                        clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, DELId.ToString()),
                        clConnObj.GetSqlParam("@flag", SqlDbType.Int, 4, "2")
                        );
                    return RedirectToPage("./Update", "", new { WABId });
                }
                else
                {
                    clConnObj.ExecuteNonQuerySQL("[sAccounting].[pdeleteExpenseDatas]",
                        clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, DELId.ToString()),
                         clConnObj.GetSqlParam("@flag", SqlDbType.Int, 4, "3")
                        );
                    return RedirectToPage("./Update", "", new { WABId });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Update", "", new { WABId });
            }
        }
        /// <summary>
        /// Opens the storage account from StorageConnection, makes sure the container exists, and
        /// returns the path AzureStorageProvider gives for
        /// Content/{org}/ExpenseDocuments/{LetterTitle}/{Title}. For example, org 5, LetterTitle
        /// "A" and Title "b.pdf" give Content/5/ExpenseDocuments/A/b.pdf.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {

            var storageAccount_dev = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);

            var blobClient = storageAccount_dev.CreateCloudBlobClient();
            var container = blobClient.GetContainerReference("lordefencontainer");
            // CreateIfNotExists makes a storage call every time this handler runs.
            container.CreateIfNotExists();

            var orgId = SecuritySession.UserProfile.OrgId.ToString();
            string folderPath = "Content/" + orgId + "/ExpenseDocuments/" + LetterTitle + "/" + Title;
            var filepath = AzureStorageProvider.GetAzureFile(folderPath);


            return new JsonResult(filepath);
        }
        #endregion
        /// <summary>
        /// Empties the remark and reloads both group lists; the other bound fields keep their
        /// values.
        /// </summary>
        private async Task ClearUI()
        {
            Remark = "";
            await LoadExpenseGroup();

        }
        /// <summary>
        /// Loads all groups and the full sub-group list. Callers that need one group's sub groups
        /// must narrow ExpenseSubGroupList after this call.
        /// </summary>
        private async Task LoadExpenseGroup()
        {
            ExpenseGroupList = await CommonObj.LoadExpenseGroup();
            ExpenseSubGroupList = await CommonObj.LoadExpenseSubGroup();

        }

        /// <summary>
        /// Asks CommonUtilityDB whether row tableRowId of sAccounting_tExpense is referenced. A
        /// true result blocks both deleting the record in OnPostDelete and marking it obsolete in
        /// ModifyExpense.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB CommonUtilityClient = new CommonUtilityDB(strConnectionString);
            CommonUtility CommonUtilityBEObject = new CommonUtility();
            CommonUtilityBEObject.TableEnumValue = TableEnum.sAccounting_tExpense;
            CommonUtilityBEObject.IsScreenNameReturn = false;
            CommonUtilityBEObject.TableRowId = Convert.ToInt32(tableRowId);
            bool Refered;

            Refered = await CommonUtilityClient.CheckForReferalIntigrity(CommonUtilityBEObject);
            return Refered;
        }
        #endregion
    }
}
