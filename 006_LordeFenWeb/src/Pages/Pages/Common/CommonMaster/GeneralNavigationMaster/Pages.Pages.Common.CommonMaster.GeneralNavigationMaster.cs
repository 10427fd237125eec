/*
 * Saves edits to generic code/description master records kept in the session, after duplicate,
 * status and reference checks, and writes an audit entry for each save. The two public entry
 * points, CodeDescriptionSave and DescriptionValuesave, trim and encode the typed code and remark,
 * stamp org and visibility ids from the user's profile, and store the object back into
 * CommonSession before any database call, because every later step reads it from there. Control
 * then passes to DataSaveUpdate or straight to UpdateCriteria, which decides whether an
 * inactivation must first pass CheckReferralIntigrity and ValidateItems before DataUpdate or
 * ValueUpdate writes the row. The fields StatusCode, CodeExist, DescriptionExist and
 * GeneralMasterObject carry results between these private methods, so one instance should serve
 * one save at a time.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using IDbConnection = System.Data.IDbConnection;
using IDbDataParameter = System.Data.IDbDataParameter;

namespace LordeFen.Web.Pages.Pages.Common.CommonMaster.GeneralNavigationMaster
{
    public class CommonGeneralNavigationMaster
    {
        /// <summary>
        /// Options handed to each data-access object that the properties below create.
        /// </summary>
        public readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Shared result of the whole save chain. Paths that make no database call leave it
        /// untouched, so the public methods then return whatever an earlier call on this instance
        /// stored, or 0 on a fresh instance.
        /// </summary>
        int StatusCode;
        /// <summary>
        /// Id returned by the code-duplicate check; any nonzero value rejects the save with -101.
        /// </summary>
        int CodeExist;
        /// <summary>
        /// Id of the row whose description matched in DescriptionValuesave. ValueUpdate copies it
        /// into MasterID, so it must be set before that method runs.
        /// </summary>
        int DescriptionExist;

        /// <summary>
        /// Returns the current user's rights for the task as (Read, Update, Create), in that order,
        /// so callers read Item1, Item2 and Item3 accordingly.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission(int TaskId)
        {
            return new Tuple<bool, bool, bool>(SecurityHelper.IsTaskPermissionAllowed(TaskId, PermissionType.Read), SecurityHelper.IsTaskPermissionAllowed(TaskId, PermissionType.Update), SecurityHelper.IsTaskPermissionAllowed(TaskId, PermissionType.Create));
        }

        // DI all possible dependencies in constructor parameter.
        public CommonGeneralNavigationMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each access builds a new GeneralMasterDB; no instance is cached between calls.
        /// </summary>
        public GeneralMasterDB generalMasterDB
        {
            get { return new GeneralMasterDB(strConnectionString); }
        }

        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public CommonUtilityDB CommonUtilityClient
        {
            get { return new CommonUtilityDB(strConnectionString); }
        }

        /// <summary>
        /// Working copy of the record. UpdateCriteria may replace it with details loaded from the
        /// database, and ValidateItems reads MenuID from it, so ValidateItems depends on
        /// UpdateCriteria having run first.
        /// </summary>
        GeneralMaster GeneralMasterObject = new GeneralMaster();

        /// <summary>
        /// Save path for screens that edit a code and its description. Returns -102 for a duplicate
        /// name, -101 for a duplicate code, -103 for a blocked main-group inactivation, otherwise
        /// the status from the add or update call.
        /// </summary>
        public async Task<int> CodeDescriptionSave(string CodeDescription, string DescriptionValue, GeneralMaster generalMaster_old)
        {
            int result = 0;
            GeneralMasterObject = CommonSession.GeneralMasterObject;
            // Trim runs before encoding, so whitespace-only input becomes empty and fails the
            // check below; a null argument throws here.
            GeneralMasterObject.Code = ReplaceSpecialChar(CodeDescription.Trim());
            GeneralMasterObject.Remark = ReplaceSpecialChar(DescriptionValue.Trim());
            GeneralMasterObject.OrgId = SecuritySession.UserProfile.OrgId;
            // VisibilityField picks which profile id becomes VisibilityId. Any other value leaves
            // the VisibilityId already on the session object as it was.
            if (GeneralMasterObject.VisibilityField == "OrgId")
            {
                GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.OrgId;
            }
            else if (GeneralMasterObject.VisibilityField == "StoreLocationId")
            {
                GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.StoreLocationId;
            }
            else if (GeneralMasterObject.VisibilityField == "LocationId")
            {
                GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.LocationId;
            }
            // Written back before the checks because every database helper below reads
            // CommonSession.GeneralMasterObject, not the field.
            CommonSession.GeneralMasterObject = GeneralMasterObject;
            // Both values must be non-empty after trimming; otherwise no save happens and
            // StatusCode keeps its previous value. Example: a code of "  " trims to "" and skips
            // the save.
            if (CommonSession.GeneralMasterObject.Code != string.Empty && CommonSession.GeneralMasterObject.Remark != string.Empty)
            {
                // Only masters whose remark label is "Name" get the description-duplicate check; a
                // null label throws on Trim.
                if (CommonSession.GeneralMasterObject.RemarkFieldLabel.Trim() == "Name")
                {
                    var checkDescription = await generalMasterDB.CheckMasterDescription(CommonSession.GeneralMasterObject);
                    result = checkDescription;
                    // A nonzero result means a matching description exists, so the save is refused
                    // with -102 before the code check runs.
                    if (result != 0)
                    {
                        StatusCode = -102;
                    }
                    else
                    {
                        StatusCode = await DataSaveUpdate();
                    }
                }
                else
                {
                    StatusCode = await DataSaveUpdate();
                }
            }
            // The audit entry is written on every call, including rejected or skipped saves,
            // always with the "Update" action; the JSON is built from the old object and the
            // current working copy.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, CommonSession.ScreenID, "Update", Convert.ToInt32(GeneralMasterObject.MasterID), ControllHelper.GetJsonStringFromClass(generalMaster_old, GeneralMasterObject), 3, 2023, false, false, null);
            return StatusCode;
        }

        /// <summary>
        /// Save path driven by the description. If a row with the same description exists its id is
        /// used to update that row, otherwise a new visible row is inserted; there is no -101 or
        /// -102 rejection on this path.
        /// </summary>
        public async Task<int> DescriptionValuesave(string CodeDescription, string DescriptionValue, GeneralMaster generalMaster_old)
        {
            GeneralMasterObject = CommonSession.GeneralMasterObject;
            GeneralMasterObject.Code = ReplaceSpecialChar(CodeDescription.Trim());
            GeneralMasterObject.Remark = ReplaceSpecialChar(DescriptionValue.Trim());
            GeneralMasterObject.OrgId = SecuritySession.UserProfile.OrgId;
            if (GeneralMasterObject.VisibilityField == "OrgId")
            {
                GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.OrgId;
            }
            else if (GeneralMasterObject.VisibilityField == "StoreLocationId")
            {
                GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.StoreLocationId;
            }
            else if (GeneralMasterObject.VisibilityField == "LocationId")
            {
                GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.LocationId;
            }
            CommonSession.GeneralMasterObject = GeneralMasterObject;
            if (CommonSession.GeneralMasterObject.Code != string.Empty && CommonSession.GeneralMasterObject.Remark != string.Empty)
            {
                // The returned id is kept in the DescriptionExist field because ValueUpdate later
                // copies it into MasterID.
                DescriptionExist = await generalMasterDB.CheckMasterDescription(CommonSession.GeneralMasterObject);
                if (DescriptionExist != 0)
                {
                    // false selects ValueUpdate, which targets the matched row rather than the
                    // session's own MasterID.
                    StatusCode = await UpdateCriteria(DescriptionExist, false);
                }
                else
                {
                    GeneralMasterObject = CommonSession.GeneralMasterObject;
                    // New rows are always inserted with IsShow set to true.
                    GeneralMasterObject.IsShow = true;
                    CommonSession.GeneralMasterObject = GeneralMasterObject;
                    StatusCode = await generalMasterDB.AddMasterDataWithValue(CommonSession.GeneralMasterObject);
                }
            }
            // Same audit call as in CodeDescriptionSave, made whether or not anything was saved.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, CommonSession.ScreenID, "Update", Convert.ToInt32(GeneralMasterObject.MasterID), ControllHelper.GetJsonStringFromClass(generalMaster_old, GeneralMasterObject), 3, 2023, false, false, null);
            return StatusCode;
        }

        /// <summary>
        /// Rejects a duplicate code with -101, updates when MasterID is nonzero, and inserts when
        /// it is zero. The session object must already hold the encoded values.
        /// </summary>
        private async Task<int> DataSaveUpdate()
        {
            CodeExist = await generalMasterDB.CheckMasterCode(CommonSession.GeneralMasterObject);
            if (CodeExist != 0)
            {
                StatusCode = -101;
            }
            else
            {
                if (CommonSession.GeneralMasterObject.MasterID != 0)
                {
                    // Only for this one table, inactivating a record first asks the stored
                    // procedure for a flag on that row.
                    if (CommonSession.GeneralMasterObject.IsObsolete == true && CommonSession.GeneralMasterObject.TableTitle == "sOrderEntry.tServiceMainGroupMaster")
                    {
                        object flag = 0;
                        // The row id is passed to the procedure as a string parameter typed as
                        // Int.
                        flag = await clConnObj.ExecuteSQLScalarAsync("[sOrderEntry].[pGetFlagMainGroup]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, CommonSession.GeneralMasterObject.MasterID.ToString()));
                        // Any positive flag refuses the inactivation with -103 and returns before
                        // the update. Example: flag 2 gives -103; a null result converts to 0 and
                        // the update goes ahead.
                        if (Convert.ToInt32(flag) > 0)
                        {
                            StatusCode = -103;
                            return StatusCode;
                        }
                    }
                    // true makes the later write use DataUpdate, which keeps the session's own
                    // MasterID.
                    StatusCode = await UpdateCriteria(Convert.ToInt32(CommonSession.GeneralMasterObject.MasterID), true);
                }
                else
                {
                    // Set on the session object directly because that is what
                    // AddMasterDataWithValue receives.
                    CommonSession.GeneralMasterObject.IsShow = true;
                    StatusCode = await generalMasterDB.AddMasterDataWithValue(CommonSession.GeneralMasterObject);
                }
            }
            return StatusCode;
        }

        /// <summary>
        /// Appends the numeric screen id to the query text from Queries and returns the single
        /// scalar value, or null when the scalar call gives none.
        /// </summary>
        public async Task<string?> GetMenuIdByScreenId(int ScreenId)
        {
            string id = null;
            string sql = Queries.GetMenuIdByScreenId + ScreenId;
            var da = await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.Text);
            id = da;
            return id;
        }

        /// <summary>
        /// Routes an update. Active records are written directly. Inactivating a record of a listed
        /// master first runs the reference check; masters not listed are written without it.
        /// IsCodeDescription selects DataUpdate (true) or ValueUpdate (false).
        /// </summary>
        private async Task<int> UpdateCriteria(int CodeExist, bool IsCodeDescription)
        {
            if (CommonSession.GeneralMasterObject.IsObsolete)
            {
                // With no RemarkField the session object is taken to be incomplete, so full
                // details, including MenuID, are loaded from the database.
                if (CommonSession.GeneralMasterObject.RemarkField == null)
                {
                    GeneralMasterObject = await generalMasterDB.GetMasterDetails(CommonSession.GeneralMasterObject);
                }
                else
                {
                    GeneralMasterObject = CommonSession.GeneralMasterObject;
                }
                // Enum.Parse accepts a member name or a numeric string; a value matching neither
                // throws, and this call is not inside a try block.
                switch ((CommonMasterInActivePermissionCriteria)(Enum.Parse(typeof(CommonMasterInActivePermissionCriteria), GeneralMasterObject.MenuID.ToString())))
                {

                    case CommonMasterInActivePermissionCriteria.Gender:
                        // Each listed master takes the same route; ValidateItems later maps the
                        // same MenuID to the table to search.
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Ethinicity:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Marital_Status:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Culture:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Race:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Religion:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Institution:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Organisation:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Department:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Globalization:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.TimeZone:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Outcome:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.EncounterType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.SourceType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.IndustryCodes:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Age_Calculation:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Clinical_Document_Type:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Communication_Reason:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Communication_Type:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.DBT_Module:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.MergeSource:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.NotificationAction:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.StudyMasterType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.StudyMasterCategoryType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.Module://Module master
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.VisitorAccompaniedby:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    // Masters not listed above are inactivated without any reference check.
                    default:
                        if (IsCodeDescription)
                        {
                            StatusCode = await DataUpdate();
                        }
                        else
                        {
                            StatusCode = await ValueUpdate();
                        }
                        break;
                }
            }
            else
            {
                // An active record needs no reference check.
                if (IsCodeDescription)
                {
                    StatusCode = await DataUpdate();
                }
                else
                {
                    StatusCode = await ValueUpdate();
                }
            }
            return StatusCode;

        }

        /// <summary>
        /// Writes only when a row id is given and ValidateItems reports false. A true result, a
        /// zero id or an exception leaves StatusCode unchanged, so the caller gets its earlier
        /// value.
        /// </summary>
        private async Task<int> CheckReferralIntigrity(int CodeExist, bool IsCodeDescription)
        {
            if (CodeExist != 0)
            {
                try
                {
                    var result = await ValidateItems(CodeExist);
                    if (!result)
                    {
                        if (IsCodeDescription)
                        {
                            StatusCode = await DataUpdate();
                        }
                        else
                        {
                            StatusCode = await ValueUpdate();
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed; no status code is set for the
                    // failure.
                    Log.Error(e, e.Message);
                }
            }
            return StatusCode;
        }

        /// <summary>
        /// Points the update at the row found by the description check; relies on DescriptionExist
        /// set in DescriptionValuesave on this instance.
        /// </summary>
        private async Task<int> ValueUpdate()
        {
            CommonSession.GeneralMasterObject.MasterID = DescriptionExist;
            StatusCode = await generalMasterDB.UpdateMasterDataWithValue(CommonSession.GeneralMasterObject);
            return StatusCode;
        }

        /// <summary>
        /// Updates using whatever MasterID the session object already carries.
        /// </summary>
        private async Task<int> DataUpdate()
        {
            StatusCode = await generalMasterDB.UpdateMasterDataWithValue(CommonSession.GeneralMasterObject);
            return StatusCode;
        }

        /// <summary>
        /// Asks the utility layer whether the row with this id is in use, picking the table from
        /// the working copy's MenuID. A true result blocks the caller's update.
        /// </summary>
        private async Task<bool> ValidateItems(int tableRowId)
        {
            bool result = false;
            CommonUtility obj = new CommonUtility();
            // Only the yes/no answer is needed here, not screen names.
            obj.IsScreenNameReturn = false;
            obj.TableRowId = tableRowId;
            // A MenuID with no case below leaves TableEnumValue at whatever CommonUtility sets by
            // default.
            switch ((CommonMasterInActivePermissionCriteria)(Enum.Parse(typeof(CommonMasterInActivePermissionCriteria), GeneralMasterObject.MenuID.ToString())))
            {
                case CommonMasterInActivePermissionCriteria.ItemClass:
                    obj.TableEnumValue = TableEnum.ItemClassMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.Gender:
                    obj.TableEnumValue = TableEnum.Gender;
                    break;
                case CommonMasterInActivePermissionCriteria.Ethinicity:
                    obj.TableEnumValue = TableEnum.Ethnicity;
                    break;
                case CommonMasterInActivePermissionCriteria.Marital_Status:
                    obj.TableEnumValue = TableEnum.MaritalStatus;
                    break;
                case CommonMasterInActivePermissionCriteria.Culture:
                    obj.TableEnumValue = TableEnum.Culture;
                    break;
                case CommonMasterInActivePermissionCriteria.Race:
                    obj.TableEnumValue = TableEnum.Race;
                    break;
                case CommonMasterInActivePermissionCriteria.Religion:
                    obj.TableEnumValue = TableEnum.Religion;
                    break;
                case CommonMasterInActivePermissionCriteria.Institution:
                    obj.TableEnumValue = TableEnum.Institution;
                    break;
                case CommonMasterInActivePermissionCriteria.Organisation:
                    obj.TableEnumValue = TableEnum.Organization;
                    break;
                case CommonMasterInActivePermissionCriteria.Department:
                    obj.TableEnumValue = TableEnum.Department;
                    break;
                case CommonMasterInActivePermissionCriteria.Globalization:
                    obj.TableEnumValue = TableEnum.Globalization;
                    break;
                case CommonMasterInActivePermissionCriteria.TimeZone:
                    obj.TableEnumValue = TableEnum.TimeZone;
                    break;
                case CommonMasterInActivePermissionCriteria.Outcome:
                    obj.TableEnumValue = TableEnum.OutcomeMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.EncounterType:
                    obj.TableEnumValue = TableEnum.EncounterType;
                    break;
                case CommonMasterInActivePermissionCriteria.SourceType:
                    obj.TableEnumValue = TableEnum.SourceType;
                    break;
                case CommonMasterInActivePermissionCriteria.IndustryCodes:
                    obj.TableEnumValue = TableEnum.IndustryCodes;
                    break;
                case CommonMasterInActivePermissionCriteria.Age_Calculation:
                    obj.TableEnumValue = TableEnum.Age_Calculation;
                    break;
                case CommonMasterInActivePermissionCriteria.Clinical_Document_Type:
                    obj.TableEnumValue = TableEnum.IndustryCodes;
                    break;
                case CommonMasterInActivePermissionCriteria.Communication_Reason:
                    obj.TableEnumValue = TableEnum.IndustryCodes;
                    break;
                case CommonMasterInActivePermissionCriteria.Communication_Type:
                    obj.TableEnumValue = TableEnum.CommunicationType;
                    break;
                case CommonMasterInActivePermissionCriteria.DBT_Module:
                    obj.TableEnumValue = TableEnum.DBT_Module;
                    break;
                case CommonMasterInActivePermissionCriteria.MergeSource:
                    obj.TableEnumValue = TableEnum.MergeSource;
                    break;
                case CommonMasterInActivePermissionCriteria.NotificationAction:
                    obj.TableEnumValue = TableEnum.NotificationAction;
                    break;
                case CommonMasterInActivePermissionCriteria.StudyMasterType:
                    obj.TableEnumValue = TableEnum.StudyMasterType;
                    break;
                case CommonMasterInActivePermissionCriteria.StudyMasterCategoryType:
                    obj.TableEnumValue = TableEnum.StudyMasterCategoryType;
                    break;
                case CommonMasterInActivePermissionCriteria.Module://Module master
                    obj.TableEnumValue = TableEnum.Module;
                    break;
                case CommonMasterInActivePermissionCriteria.VisitorAccompaniedby:
                    obj.TableEnumValue = TableEnum.VisitorAccompaniedby;
                    break;
            }
            // The returned value is used directly as the bool result.
            var referralIntigrityCount = await CommonUtilityClient.CheckForReferalIntigrity(obj);
            result = referralIntigrityCount;
            return result;
        }

        /// <summary>
        /// Encodes characters by ordered string replacement into "#" tokens; later replacements
        /// only see what earlier ones left. Example: "O'Neil, (Ltd)" becomes "O#39;Neil#43;
        /// #52;Ltd#51;". The "#" itself is not encoded.
        /// </summary>
        public string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("\'", "#39;");
            str = str.Replace("{", "#40;");
            str = str.Replace("}", "#41;");
            str = str.Replace(",", "#43;");
            str = str.Replace("^", "#45;");
            str = str.Replace("%", "#46;");
            str = str.Replace("!", "#47;");
            str = str.Replace("@", "#48;");
            str = str.Replace("$", "#50;");
            str = str.Replace(")", "#51;");
            str = str.Replace("(", "#52;");
            str = str.Replace("\'\'", "#54;");
            str = str.Replace("/", "#55;");
            str = str.Replace("\"", "#56;");

            return (str);
        }
    }
}
