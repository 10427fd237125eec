/*
 * Edits or deletes one expense sub-group identified by Id. GET loads the expense group dropdown
 * and then fills the form from the database row with that Id. POST builds an ExpenseSubGroupMaster
 * from the bound fields and updates it, while the delete handler removes the row through the
 * generic CommonUtilityDB delete. Both first ask IsReferedInTransaction whether the row is
 * referenced elsewhere; the update asks only when the record is being marked obsolete. Results are
 * reported through TempData. Each POST path ends in a redirect back to Update with the same Id and
 * navigation id, except a successful delete, which goes to Create because the row is gone.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.ExpenseSubGroupMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        public bool EnableEdit { get; set; }
        public bool EnableDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }

        [BindProperty]
        public List<SelectListItem> ExpenseGroupList { get; set; }

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public long ExpenseGroupId { get; set; }

        [BindProperty]
        public string Message { get; set; }

        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        [BindProperty]
        public bool IsObsolete { get; set; }

        public UpdateModel(
            IOptions<ConnectionStrings> _strConnectionString
            , IHttpContextAccessor httpContextAccessor, IConfiguration configuration
            ) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection options used by the helpers come from configuration through the base
            // class helper. The injected options are only passed to the base constructor.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(FinancialManagementScreenId.Accounting.ExpenseSubGroupMaster, strConnectionString);
            this.configuration = configuration;

            // The navigation id from the query string is kept so the redirects below can send it
            // on.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            GetPermission();
        }

        private CommonExpenseSubGroupMaster CommonObj
        {
            get
            {
                return new CommonExpenseSubGroupMaster(strConnectionString, configuration);
            }
        }

        /// <summary>
        /// Builds a new ExpenseSubGroupMasterDB on every get, for both reading and updating
        /// sub-group rows.
        /// </summary>
        public ExpenseSubGroupMasterDB ExpenseGroupMasterDBObject
        {
            get
            {
                return new ExpenseSubGroupMasterDB(strConnectionString);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.ExpenseSubGroupMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.ExpenseSubGroupMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.ExpenseSubGroupMaster, PermissionType.Delete);
        }

        /// <summary>
        /// The Id comes from the route or query string. The bound Id property is filled from the
        /// database row, not from this parameter.
        /// </summary>
        public async Task OnGet(int Id)
        {
            try
            {
                // The dropdown is loaded before the row is read, so the group list is present even
                // if reading the row throws.
                await LoadExpenseGroup();
                await getControlsValue(Id);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                long errorCode;
                // ModifyExpenseSubGroupMaster has already written its outcome into TempData. The
                // redirect below shows that message on the next GET.
                errorCode = await ModifyExpenseSubGroupMaster();
                await LoadExpenseGroup();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Redirecting after the update means a refresh re-reads the saved row instead of
            // resubmitting the form. TempData carries the message across the redirect.
            return RedirectToPage("./Update", "", routeValues: new { @Id = Id, @hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Both parameters are bound from the request for this named handler. They shadow the
        /// properties, so the redirects use the posted values.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(int Id, int hdnNavId)
        {
            try
            {
                CommonUtilityDB CommonUtilityClient = new CommonUtilityDB(strConnectionString);
                int errorCode = 0;
                bool isReferedInTransaction = false;
                // The reference check runs before the delete. A referenced row is never passed to
                // DeleteRecord, and the user is sent back to Update with a validation message.
                isReferedInTransaction = await IsReferedInTransaction(Convert.ToInt32(Id));

                if (isReferedInTransaction)
                {
                    TempData["ValidationMessage"] = "Referred Record can not be Deleted";
                    await LoadExpenseGroup();
                    return RedirectToPage("./Update", "", routeValues: new { @Id = Id, @hdnNavId = hdnNavId });

                }

                // The delete is generic and identified by organisation, row id and table name. It
                // returns an int code that the switch below interprets.
                errorCode = await CommonUtilityClient.DeleteRecord(SecuritySession.UserProfile.OrgId, Id,
                    "sAccounting.tExpenseSubGroupMaster");

                // Code 1 is treated as success. Codes 0 and -101 set an error message. Any other
                // value sets no message and reaches the final redirect to Update.
                switch (errorCode)
                {
                    case 0:
                        {
                            TempData["ErrorMessage"] = "Error on loading data";
                            break;
                        }
                    case 1:
                        {

                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId
                                , SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId
                                , (int)FinancialManagementScreenId.Accounting.ExpenseSubGroupMaster
                                , "Delete"
                                , 0, "", 3
                                , 2023, false, false, null);

                            TempData["Message"] = "Record Deleted";
                            

                            // After a successful delete the user is sent to Create, since
                            // redirecting to Update would try to load a row that no longer exists.
                            return RedirectToPage("./Create",  "", routeValues: new { @hdnNavId = hdnNavId });
                        }
                    case -101:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
            return RedirectToPage("./Update", "", routeValues: new { @Id = Id, @hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Searches by Id and the session's organisation, then narrows the returned list to the row
        /// whose Id matches and copies its fields into the bound properties. Any exception here is
        /// caught and logged by OnGet.
        /// </summary>
        public async Task getControlsValue(int Id)
        {

            Core.Application.MasterBE.ExpenseSubGroupMaster ExpenseGroupMasterData =
                   new Core.Application.MasterBE.ExpenseSubGroupMaster();

            ExpenseGroupMasterData.Id = Id;
            ExpenseGroupMasterData.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());

            var result = await ExpenseGroupMasterDBObject.GetExpenseSubGroupInfo(ExpenseGroupMasterData);
            if (result != null)
            {
                // SingleOrDefault throws if more than one returned row carries this Id.
                ExpenseGroupMasterData = result.SingleOrDefault(x => x.Id == Id);
                this.Id = ExpenseGroupMasterData.Id;
                Code = ExpenseGroupMasterData.Code;
                Title = ExpenseGroupMasterData.Title;
                ExpenseGroupId = ExpenseGroupMasterData.ExpenseGroupId;
                IsObsolete = ExpenseGroupMasterData.IsObsolete;
            }
            else
            {
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Builds the update entity from the bound form fields and the session user, then returns
        /// the database code. Before returning, it writes the matching TempData message for
        /// OnPost's redirect.
        /// </summary>
        private async Task<long> ModifyExpenseSubGroupMaster()
        {
            Core.Application.MasterBE.ExpenseSubGroupMaster ExpenseSubGroupMasterData =
                   new Core.Application.MasterBE.ExpenseSubGroupMaster();

            ExpenseSubGroupMasterData.Id = Id;
            ExpenseSubGroupMasterData.Code = Code;
            ExpenseSubGroupMasterData.Title = Title;
            ExpenseSubGroupMasterData.ExpenseGroupId = ExpenseGroupId;
            ExpenseSubGroupMasterData.IsObsolete = IsObsolete;
            ExpenseSubGroupMasterData.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
            ExpenseSubGroupMasterData.UpdateduserId = SecuritySession.UserProfile.UserId;

            bool isReferedInTransaction = false;
            // The reference check runs only when the record is being set obsolete. Other edits go
            // straight to the update.
            if (IsObsolete)
            {
                isReferedInTransaction = await IsReferedInTransaction(Convert.ToInt32(Id));

                if (isReferedInTransaction)
                {
                    TempData["ValidationMessage"] = "Referred record can not be InActive";
                    // -101 is returned without calling the database, so a referenced record is
                    // never made inactive. Its message is set here because the mapping below does
                    // not cover -101.
                    return -101;
                }
            }

            long errorCode;
            errorCode = await ExpenseGroupMasterDBObject
               .UpdateExpenseSubGroupInfo(ExpenseSubGroupMasterData);

            // Zero or more is success and is audited. -102 maps to a duplicate code, -103 to a
            // duplicate name, -100 to a reference in an expense entry, and any other negative
            // value to a general update error.
            if (errorCode >= 0)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId
                    , SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId
                    , (int)FinancialManagementScreenId.Accounting.ExpenseSubGroupMaster
                    , "Update"
                    , 0, "", 3
                    , 2023, false, false, null);
                TempData["Message"] = "Expense SubGroup Successfully Updated";
            }
            else if (errorCode == -102)
            {
                TempData["ValidationMessage"] = "Code Already Exists";
            }
            else if (errorCode == -103)
            {
                TempData["ValidationMessage"] = "Name Already Exists";
            }
            else if (errorCode == -100)
            {
                TempData["ValidationMessage"] = "Referred record In Expense Entry";
            }

            else
            {
                TempData["ErrorMessage"] = "Error in Updation";
            }

            return errorCode;

        }

        private async Task LoadExpenseGroup()
        {
            ExpenseGroupList = await CommonObj.LoadExpenseGroup();
        }

        /// <summary>
        /// Asks CommonUtilityDB whether the given row of the expense sub-group table is referenced
        /// elsewhere within the session's organisation. Both callers treat true as "referenced" and
        /// block the change.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB commonUtilityClient = new CommonUtilityDB(
                strConnectionString);
            Core.Framework.UtilityBE.CommonUtility paraValues =
                   new Core.Framework.UtilityBE.CommonUtility();

            paraValues.TableEnumValue = Core.Framework.DatabaseBE.TableEnum.sAccounting_tExpenseSubGroupMaster;
            // The call asks for a plain true or false only, without screen names.
            paraValues.IsScreenNameReturn = false;
            paraValues.OrgId = SecuritySession.UserProfile.OrgId;
            // The int row id is widened to the long that the parameter object expects.
            paraValues.TableRowId = Convert.ToInt64(tableRowId);

            bool result = await commonUtilityClient.CheckForReferalIntigrity(
                paraValues);
            return result;
        }
    }
}
