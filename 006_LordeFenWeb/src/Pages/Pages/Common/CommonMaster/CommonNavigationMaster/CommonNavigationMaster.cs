/*
 * Backs a generic master-data maintenance screen: it loads a screen's configuration, keeps it in
 * CommonSession.CommonMasterObject, and saves, updates or lists master records through
 * CommonMasterDB. A save starts in CodeDescriptionSave or DescriptionValuesave and goes through
 * DataSaveUpdate or UpdateCriteria. When the record is flagged obsolete and its menu is one of the
 * listed criteria, ValidateItems asks CommonUtilityDB whether other tables still refer to the row,
 * and a referenced row yields -1 instead of an update. Results pass between methods through shared
 * fields (StatusCode, DescriptionExist and CommonMasterObject), so the order of calls matters:
 * GetMasterScreenData fills the session object the later methods read, and DescriptionValuesave
 * sets DescriptionExist before ValueUpdate reads it. Other helpers encode user text, read
 * permissions, look up a menu id, fetch cached column lengths and drop org-scoped cache entries.
 */
#region Namespace References
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Serilog;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using LordeFen.Core.Common;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LazyCache;
using System.Linq;
using LordeFen.Core.Framework.DatabaseBE;
#endregion
namespace LordeFen.Web.Pages.Pages.Common.CommonMaster.CommonNavigationMaster
{
    /// <summary>
    /// State lives in plain instance fields, so a new instance starts with StatusCode at 0, and
    /// that is what the save methods return when they skip the database.
    /// </summary>
    public class CommonNavigationMaster
    {
        #region Variables
        /// <summary>
        /// Set from CodeContentScale only when the remark is numeric, and mirrored into
        /// CommonSession.CodeScale.
        /// </summary>
        private int CodeScale;
        /// <summary>
        /// Result shared by the save and update methods; any path that skips the database, or fails
        /// and logs, returns whatever value this already holds.
        /// </summary>
        private int StatusCode;
        /// <summary>
        /// Holds the latest status returned by UpdateMasterData or UpdateMasterDataWithValue.
        /// </summary>
        private int UpdateStatusCode;
        /// <summary>
        /// Row id returned by CheckMasterDescription in DescriptionValuesave; ValueUpdate later
        /// copies it into MasterID, so it must be set before that path runs.
        /// </summary>
        private int DescriptionExist;
        /// <summary>
        /// Filled by UpdateCriteria for obsolete records and read by CheckReferralIntigrity for its
        /// MenuID; GetAvailableReason and SearchGridViewDataBind take a parameter of the same name
        /// that hides this field inside them.
        /// </summary>
        private LordeFen.Core.Framework.UtilityBE.CommonMaster CommonMasterObject = new LordeFen.Core.Framework.UtilityBE.CommonMaster();
        #endregion
        #region Properties

        /// <summary>
        /// Handed to every database helper the properties below create.
        /// </summary>
        public readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor httpContextAccessor;

        /// <summary>
        /// Each get builds a new helper object, so no helper state carries over from one call to
        /// the next.
        /// </summary>
        public SecurityCommonFunctionsDB SecurityService
        {
            get
            {
                return new SecurityCommonFunctionsDB(strConnectionString,
              httpContextAccessor);

            }
        }
        /// <summary>
        /// Used for every master read and write in this class.
        /// </summary>
        public CommonMasterDB commonMasterDB
        {
            get
            {
                return new CommonMasterDB(strConnectionString);

            }
        }
        /// <summary>
        /// Used for the raw SQL in GetMenuIdByScreenId and GetColumnsMaxLength.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Working object that most methods reload from CommonSession.CommonMasterObject, change,
        /// and store back before calling the database.
        /// </summary>
        private LordeFen.Core.Framework.UtilityBE.CommonMaster commonMasterInfo = new LordeFen.Core.Framework.UtilityBE.CommonMaster();

        /// <summary>
        /// Only keeps the injected options and accessor; no database work happens until a method is
        /// called.
        /// </summary>
        public CommonNavigationMaster(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor _httpContextAccessor)
        {
            strConnectionString = _strConnectionString;
            httpContextAccessor = _httpContextAccessor;
        }

        /// <summary>
        /// Loads the screen definition for screenId and the current user, then publishes it in
        /// CommonSession for the later save and query calls. screenId goes into MenuID for the
        /// lookup, while the separate Menuid argument is only stored in CommonSession.MenuID.
        /// </summary>
        public async Task<LordeFen.Core.Framework.UtilityBE.CommonMaster> GetMasterScreenData(int screenId, int Menuid)
        {
            commonMasterInfo.MenuID = screenId;
            commonMasterInfo.UserId = SecuritySession.UserProfile.UserId;
            CommonSession.UserId = commonMasterInfo.UserId;
            // The object returned by GetMasterDetails replaces commonMasterInfo, so OrgId is
            // assigned to that returned object afterwards.
            commonMasterInfo = await commonMasterDB.GetMasterDetails(commonMasterInfo);
            commonMasterInfo.OrgId = SecuritySession.UserProfile.OrgId;
            CommonSession.CommonMasterObject = commonMasterInfo;
            CommonSession.MenuID = Menuid;
            // Puts the user id on the stored session object; the earlier UserId assignment was
            // made on the object sent into GetMasterDetails.
            CommonSession.CommonMasterObject.UserId = CommonSession.UserId;
            // Text masters have a label equal to "title", in any letter case, shown as "Name", so
            // "Title" becomes "Name"; numeric masters record their code scale instead. Both labels
            // must be non-null on the text path, or ToLower throws.
            if (commonMasterInfo.IsRemarkNumeric == false)
            {
                if (commonMasterInfo.CodeFieldLabel.ToLower() == "title")
                {
                    commonMasterInfo.CodeFieldLabel = "Name";
                }
                if (commonMasterInfo.RemarkFieldLabel.ToLower() == "title")
                {
                    commonMasterInfo.RemarkFieldLabel = "Name";
                }
            }
            else
            {
                CodeScale = commonMasterInfo.CodeContentScale;
                CommonSession.CodeScale = CodeScale;
            }
            return commonMasterInfo;
        }

        /// <summary>
        /// Lists rows for the current master screen. The argument is replaced at once by the
        /// session object, so what the caller passes is not used.
        /// </summary>
        public async Task<List<LordeFen.Core.Framework.UtilityBE.CommonMaster>> GetAvailableReason(LordeFen.Core.Framework.UtilityBE.CommonMaster CommonMasterObject)
        {
            CommonMasterObject = CommonSession.CommonMasterObject;
            // A master scoped by "OrgId" is filtered to the user's organisation; any other
            // VisibilityField sends OrgId 0 to BuildQuery.
            if (CommonSession.CommonMasterObject.VisibilityField == "OrgId")
            {
                CommonMasterObject.OrgId = SecuritySession.UserProfile.OrgId;
            }
            else
            {
                CommonMasterObject.OrgId = 0;
            }
            return await commonMasterDB.BuildQuery(CommonMasterObject);
        }

        /// <summary>
        /// Runs BuildQuery on the caller's object as given, without the session object or the OrgId
        /// adjustment that GetAvailableReason applies.
        /// </summary>
        public async Task<IList<LordeFen.Core.Framework.UtilityBE.CommonMaster>> SearchGridViewDataBind(LordeFen.Core.Framework.UtilityBE.CommonMaster CommonMasterObject)
        {
            return await commonMasterDB.BuildQuery(CommonMasterObject);
        }

        /// <summary>
        /// Saves a code/description pair typed on the screen. Both inputs are trimmed and passed
        /// through ReplaceSpecialChar before they are stored, so the database receives encoded
        /// text; a null input throws at Trim.
        /// </summary>
        public async Task<int> CodeDescriptionSave(string CodeDescription, string DescriptionValue)
        {
            commonMasterInfo = CommonSession.CommonMasterObject;
            // There is no else branch here, so for other visibility settings OrgId keeps whatever
            // the session object already had.
            if (commonMasterInfo.VisibilityField == "OrgId")
            {
                commonMasterInfo.OrgId = SecuritySession.UserProfile.OrgId;
            }
            commonMasterInfo.MasterCode = ReplaceSpecialChar(CodeDescription.Trim());
            commonMasterInfo.MasterDescription = ReplaceSpecialChar(DescriptionValue.Trim());
            CommonSession.CommonMasterObject = commonMasterInfo;
            // If either value is empty after trimming and encoding, nothing is saved and the
            // method returns the current StatusCode.
            if (CommonSession.CommonMasterObject.MasterCode != string.Empty && CommonSession.CommonMasterObject.MasterDescription != string.Empty)
            {
                StatusCode = await DataSaveUpdate();
            }
            return StatusCode;
        }
        /// <summary>
        /// Saves a description that carries a numeric value. The first argument becomes the
        /// description, trimmed but not encoded, and the second is parsed with Convert.ToDecimal,
        /// which throws on non-numeric text; ("Low", "2.5") sets MasterDescription "Low" and
        /// MasterValue 2.5.
        /// </summary>
        public async Task<int> DescriptionValuesave(string CodeDescription, string DescriptionValue)
        {
            commonMasterInfo = CommonSession.CommonMasterObject;
            commonMasterInfo.MasterDescription = CodeDescription.Trim();
            commonMasterInfo.MasterValue = Convert.ToDecimal(DescriptionValue);
            CommonSession.CommonMasterObject = commonMasterInfo;
            // MasterCode is not set in this method, so this check relies on the code the session
            // object already holds.
            if (CommonSession.CommonMasterObject.MasterCode != string.Empty && CommonSession.CommonMasterObject.MasterDescription != string.Empty)
            {
                // A nonzero result is the id of an existing row with this description; it is kept
                // in DescriptionExist so that ValueUpdate updates that row.
                DescriptionExist = await commonMasterDB.CheckMasterDescription(CommonSession.CommonMasterObject);
                if (DescriptionExist != 0)
                {
                    // Existing row: UpdateCriteria with IsCodeDescription false ends in
                    // ValueUpdate, unless the integrity check returns -1.
                    StatusCode = await UpdateCriteria(DescriptionExist, false);
                }
                else
                {
                    // New row: marked visible and inserted together with its value.
                    CommonSession.CommonMasterObject.IsShow = true;
                    StatusCode = await commonMasterDB.AddMasterDataWithValue(CommonSession.CommonMasterObject);

                }
            }
            return StatusCode;
        }
        /// <summary>
        /// Inserts or updates the session object by its MasterID. An id of 0 means a new row
        /// through AddMasterData; any other id goes through UpdateCriteria with IsCodeDescription
        /// true, which ends in DataUpdate, or in -1 when the row is still referenced.
        /// </summary>
        public async Task<int> DataSaveUpdate()
        {
            commonMasterInfo = CommonSession.CommonMasterObject;
            // IsShow is forced true for both inserts and updates.
            commonMasterInfo.IsShow = true;
            CommonSession.CommonMasterObject = commonMasterInfo;
            if (CommonSession.CommonMasterObject.MasterID != 0)
            {
                StatusCode = await UpdateCriteria(CommonSession.CommonMasterObject.MasterID, true);
            }
            else
            {
                StatusCode = await commonMasterDB.AddMasterData(CommonSession.CommonMasterObject);
            }
            return StatusCode;
        }
        /// <summary>
        /// Chooses how an update runs. The referral check is considered only when the session
        /// object has IsObsolete true; otherwise the update runs directly, with DataUpdate for
        /// code/description saves and ValueUpdate for value saves. CodeExist is the row id to
        /// check.
        /// </summary>
        public async Task<int> UpdateCriteria(int CodeExist,bool IsCodeDescription)
        {
            if (CommonSession.CommonMasterObject.IsObsolete == true)
            {

                // With no RemarkField the details are reloaded from the database before the menu
                // is read; otherwise the session object is used as it is. Either way the result
                // lands in the CommonMasterObject field that CheckReferralIntigrity reads.
                if (CommonSession.CommonMasterObject.RemarkField == null)
                {
                     CommonMasterObject = await commonMasterDB.GetMasterDetails(CommonSession.CommonMasterObject);
                }
                else
                {
                    CommonMasterObject = CommonSession.CommonMasterObject;
                }

              // MenuID is turned into its decimal string and parsed into the enum. A number that
              // matches no named member still parses and falls through to default, so that menu
              // updates without a referral check. Each listed member runs the same
              // CheckReferralIntigrity call, and each has a table mapping in ValidateItems.
              switch ((CommonMasterInActivePermissionCriteria)Enum.Parse(typeof(CommonMasterInActivePermissionCriteria), CommonMasterObject.MenuID.ToString()))
                {
                    case CommonMasterInActivePermissionCriteria.ClaimAidMaster:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.AvibilityType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ClaimAidMedicalEquipment:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ClaimAidRequest:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ClaimAidSpectacleMaster:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.CorrectivePreviousAction:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.CorrectivePreviousOffense:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.DraftType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.DraftTypeMenu:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;   
                    case CommonMasterInActivePermissionCriteria.DraftTypeSubMenu:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.DraftTypeAspNetMenu:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
					case CommonMasterInActivePermissionCriteria.DraftTypeAspNetSubMenu:
						StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
						break;
					case CommonMasterInActivePermissionCriteria.EstablishmentClaimLimitCFKey:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.AuditTask:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.EvaluationResult:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ExpenseClaimAidType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.FillInType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.FillInTypeMenu:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.FunctionMaster:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.DraftTypeMenus:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.HACSHPMRegistrationReasonMaster:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.HazardMasterMat:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.InclusionExclusionCriteriaMat:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.InclusionExclusionCriteriaMaster:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.IndustryExposure:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.JAHEmploymentType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.AircraftZone:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.AerospaceAircrew:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.IJB_AvalablityCode:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.TransportType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.BusinessUnit:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.BUT:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ReportName:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.EmployeeTitle:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.SubSpeciality:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.SpectacleGroup:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.RadioGraphs:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.RiskCriteria:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.JabIndustryExposure:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.JobTitleMaster:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.JobTypeMaster:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.CurrentOutSource:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.OphthalQuestionMaster:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ReferralClosureConclusion:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ReferralClosureCriteria:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ReferralInvestigationClosure:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ReferralLabResults:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ReferralLabTestFlag:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ReferralOutcome:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ReferralStatus:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ReportFormatType:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.ProtectiveDevicesMaster:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.SystemMessage:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;
                    case CommonMasterInActivePermissionCriteria.JobDemand:
                        StatusCode = await CheckReferralIntigrity(CodeExist, IsCodeDescription);
                        break;


                    // Menus outside the list are updated directly, the same way as the
                    // non-obsolete branch below.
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
                // Records not flagged obsolete skip the integrity check entirely.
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
        /// Updates the row only when no other table refers to it, and returns -1 when ValidateItems
        /// reports a reference. A codeExist of 0 skips everything and returns the current
        /// StatusCode. MenuID comes from the CommonMasterObject field, so UpdateCriteria must fill
        /// that field first.
        /// </summary>
        public async Task<int> CheckReferralIntigrity(int codeExist, bool IsCodeDescription)
        {
            if (codeExist != 0)
                {
                    // Any exception from the check or the update is logged and swallowed, so
                    // StatusCode keeps the value it had before the failing call.
                    try
                    {
                        if ( await ValidateItems(codeExist, CommonMasterObject.MenuID) == false)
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
                        else
                        {
                            // -1 tells the caller the row is still in use and was not updated.
                            StatusCode = -1;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged through the static Serilog logger with the exception attached.
                        Log.Error(ex, ex.Message);
                    }
                }
               return StatusCode;
        }
        /// <summary>
        /// Writes the value record. It takes MasterID from DescriptionExist rather than from the
        /// session object, so it updates the row CheckMasterDescription found.
        /// </summary>
        public async Task<int> ValueUpdate()
        {
            commonMasterInfo = CommonSession.CommonMasterObject;
            commonMasterInfo.MasterID = DescriptionExist;
            CommonSession.CommonMasterObject = commonMasterInfo;
            UpdateStatusCode = await commonMasterDB.UpdateMasterDataWithValue(CommonSession.CommonMasterObject);
            return UpdateStatusCode;
        }

        /// <summary>
        /// Sets IsObsolete to true on the working object, then sends the session object to
        /// UpdateMasterData and returns that status.
        /// </summary>
        public async Task<int> DataUpdate()
        {
            commonMasterInfo = CommonSession.CommonMasterObject;
            commonMasterInfo.IsObsolete = true;
            UpdateStatusCode = await commonMasterDB.UpdateMasterData(CommonSession.CommonMasterObject);
            return UpdateStatusCode;
        }

        /// <summary>
        /// Asks CommonUtilityDB whether row tableRowId is still referenced and returns true when
        /// references exist. The menu id selects which table to check; a menu with no case below
        /// leaves TableEnumValue at its default before the query.
        /// </summary>
        public async Task<bool> ValidateItems(int tableRowId, int MenuId)
        {
            CommonUtility cu = new CommonUtility();
            cu.IsScreenNameReturn = false;
            cu.TableRowId = tableRowId;
            // MenuId is an int, so parsing always succeeds; a value with no named member matches
            // no case.
            CommonMasterInActivePermissionCriteria enumValue = (CommonMasterInActivePermissionCriteria)Enum.Parse(typeof(CommonMasterInActivePermissionCriteria), MenuId.ToString());
            switch (enumValue)
            {
                case CommonMasterInActivePermissionCriteria.ClaimAidRequest:
                    cu.TableEnumValue = TableEnum.ClaimAidRequest;
                    break;
                case CommonMasterInActivePermissionCriteria.CorrectivePreviousAction:
                    cu.TableEnumValue = TableEnum.CorrectivePreviousActionMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.CorrectivePreviousOffense:
                    cu.TableEnumValue = TableEnum.CorrectivePreviousOffense;
                    break;
                case CommonMasterInActivePermissionCriteria.ClaimAidMaster:
                    cu.TableEnumValue = TableEnum.ClaimAidMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.ClaimAidMedicalEquipment:
                    cu.TableEnumValue = TableEnum.ClaimAidMedicalEquipment;
                    break;
                case CommonMasterInActivePermissionCriteria.ClaimAidSpectacleMaster:
                    cu.TableEnumValue = TableEnum.ClaimAidSpectacleMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.SpectacleGroup:
                    cu.TableEnumValue = TableEnum.HACSBenefitsSpectacleGroup;
                    break;
                case CommonMasterInActivePermissionCriteria.RiskCriteria:
                    cu.TableEnumValue = TableEnum.HACSDSRiskCriteria;
                    break;
                case CommonMasterInActivePermissionCriteria.ProtectiveDevicesMaster:
                    cu.TableEnumValue = TableEnum.HACSLookUpImmunisation;
                    break;
                case CommonMasterInActivePermissionCriteria.HACSHPMRegistrationReasonMaster:
                    cu.TableEnumValue = TableEnum.HACSHPMRegistrationReasonMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.JAHEmploymentType:
                    cu.TableEnumValue = TableEnum.JAHEmploymentType;
                    break;
                case CommonMasterInActivePermissionCriteria.AircraftZone:
                    cu.TableEnumValue = TableEnum.JabAirCraftZone;
                    break;
                case CommonMasterInActivePermissionCriteria.AerospaceAircrew:
                    cu.TableEnumValue = TableEnum.JabAirCrewMissionCriteria;
                    break;
                case CommonMasterInActivePermissionCriteria.JabIndustryExposure:
                    cu.TableEnumValue = TableEnum.JabIndustryExposure;
                    break;
                case CommonMasterInActivePermissionCriteria.JobTitleMaster:
                    cu.TableEnumValue = TableEnum.JabJobTitleMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.JobTypeMaster:
                    cu.TableEnumValue = TableEnum.JabJobTypeMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.JobDemand:
                    cu.TableEnumValue = TableEnum.JabExposureLighting;
                    break;
                case CommonMasterInActivePermissionCriteria.IJB_AvalablityCode:
                    cu.TableEnumValue = TableEnum.IJB_AvailabilityTypeMaint;
                    break;
                case CommonMasterInActivePermissionCriteria.AvibilityType:
                    cu.TableEnumValue = TableEnum.OPMProviderAvailability;
                    break;
                case CommonMasterInActivePermissionCriteria.BusinessUnit:
                    cu.TableEnumValue = TableEnum.HACSBusinessUnit;
                    break;
                case CommonMasterInActivePermissionCriteria.BUT:
                    cu.TableEnumValue = TableEnum.HACSClaimHospitalMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.SubSpeciality:
                    cu.TableEnumValue = TableEnum.HACSProPersonMedSubSpecialtyMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.CurrentOutSource:
                    cu.TableEnumValue = TableEnum.HACSRefTransportOutsource;
                    break;
                case CommonMasterInActivePermissionCriteria.TransportType:
                    cu.TableEnumValue = TableEnum.HACSDSLookupTransportType;
                    break;
                case CommonMasterInActivePermissionCriteria.RadioGraphs:
                    cu.TableEnumValue = TableEnum.HACSLookUpRadiology;
                    break;
                case CommonMasterInActivePermissionCriteria.ReportName:
                    cu.TableEnumValue = TableEnum.ManualReportsAutomation;
                    break;
                case CommonMasterInActivePermissionCriteria.OphthalQuestionMaster:
                    cu.TableEnumValue = TableEnum.MenOphthalVisionQuestionMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.EmployeeTitle:
                    cu.TableEnumValue = TableEnum.ProApplicant;
                    break;
                case CommonMasterInActivePermissionCriteria.ReferralInvestigationClosure:
                    cu.TableEnumValue = TableEnum.RegReportingHOD;
                    break;
                case CommonMasterInActivePermissionCriteria.ReferralOutcome:
                    cu.TableEnumValue = TableEnum.RegReferralOutcome;
                    break;
                case CommonMasterInActivePermissionCriteria.ReferralLabTestFlag:
                    cu.TableEnumValue = TableEnum.RegApplicantLabTestFlag;
                    break;
                case CommonMasterInActivePermissionCriteria.ReferralLabResults:
                    cu.TableEnumValue = TableEnum.RegApplicantLabTestResult;
                    break;
                case CommonMasterInActivePermissionCriteria.ReferralClosureCriteria:
                    cu.TableEnumValue = TableEnum.RegReferralInvestClsrCriteria;
                    break;
                case CommonMasterInActivePermissionCriteria.ReferralClosureConclusion:
                    cu.TableEnumValue = TableEnum.RegReferralInvestClsrConclusion;
                    break;
                case CommonMasterInActivePermissionCriteria.ReferralStatus:
                    cu.TableEnumValue = TableEnum.RegReferralStatus;
                    break;
                case CommonMasterInActivePermissionCriteria.ReportFormatType:
                    cu.TableEnumValue = TableEnum.RegReportingFormatType;
                    break;
                case CommonMasterInActivePermissionCriteria.DraftTypeMenu:
                    cu.TableEnumValue = TableEnum.RegSpEntrySheetType;
                    break;
                case CommonMasterInActivePermissionCriteria.FunctionMaster:
                    cu.TableEnumValue = TableEnum.RegSpiroFunctionGrading;
                    break;
                case CommonMasterInActivePermissionCriteria.HazardMasterMat:
                    cu.TableEnumValue = TableEnum.RegHazardMasterMat;
                    break;
                case CommonMasterInActivePermissionCriteria.InclusionExclusionCriteriaMat:
                    cu.TableEnumValue = TableEnum.RegInclusionExclusionCriteriaMat;
                    break;
                case CommonMasterInActivePermissionCriteria.ExpenseClaimAidType:
                    cu.TableEnumValue = TableEnum.OPSExpenseClaimAidType;
                    break;
                case CommonMasterInActivePermissionCriteria.InclusionExclusionCriteriaMaster:
                    cu.TableEnumValue = TableEnum.RegInclusionExclusionCriteriaMaster;
                    break;
                case CommonMasterInActivePermissionCriteria.DraftType:
                    cu.TableEnumValue = TableEnum.RegReportingReportType;
                    break;
                case CommonMasterInActivePermissionCriteria.DraftTypeSubMenu:
                    cu.TableEnumValue = TableEnum.RegSpEntrySheetSubType;
                    break;
                case CommonMasterInActivePermissionCriteria.DraftTypeAspNetMenu:
                    cu.TableEnumValue = TableEnum.RegReportingTempleteAspNet;
                    break;
				case CommonMasterInActivePermissionCriteria.DraftTypeAspNetSubMenu:
					cu.TableEnumValue = TableEnum.RegReportingTempleteSubAspNet;
					break;

				case CommonMasterInActivePermissionCriteria.IndustryExposure:
                    cu.TableEnumValue = TableEnum.RegIndustryExposure;
                    break;
                case CommonMasterInActivePermissionCriteria.AuditTask:
                    cu.TableEnumValue = TableEnum.IMSAuditReasons;
                    break;
                case CommonMasterInActivePermissionCriteria.EvaluationResult:
                    cu.TableEnumValue = TableEnum.IMSEvaluationResult;
                    break;
                case CommonMasterInActivePermissionCriteria.FillInTypeMenu:
                    cu.TableEnumValue = TableEnum.IMSFillInTypeMenu;
                    break;
                case CommonMasterInActivePermissionCriteria.FillInType:
                    cu.TableEnumValue = TableEnum.IMSFillInTypes;
                    break;
                case CommonMasterInActivePermissionCriteria.DraftTypeMenus:
                    cu.TableEnumValue = TableEnum.IMSRefAuditTemplets;
                    break;
                case CommonMasterInActivePermissionCriteria.EstablishmentClaimLimitCFKey:
                    cu.TableEnumValue = TableEnum.IMSRefClaimLimitCFKey;
                    break;
                case CommonMasterInActivePermissionCriteria.SystemMessage:
                    cu.TableEnumValue = TableEnum.OPMRefSystemMessage;
                    break;
            }
            // A fresh data helper is built for each check, using the same connection options.
            LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB commonUtility = new LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB(strConnectionString);
            // True here makes CheckReferralIntigrity return -1 instead of updating.
            bool exist = await commonUtility.CheckForReferalIntigrity(cu);
            return exist;
        }
        /// <summary>
        /// Updates the further-action flags for a code and title within the user's organisation;
        /// the value returned by UpdateFurtherAction is converted with Convert.ToInt32 before it is
        /// returned.
        /// </summary>
        public async Task<int> UpdateSendAlertFlagAsync(string code, string title, bool isSendAlert, bool IsHospitalDoctor)
        {
            int resultData = Convert.ToInt32(await commonMasterDB.UpdateFurtherAction(code, title, isSendAlert, SecuritySession.UserProfile.OrgId, IsHospitalDoctor));
            return resultData;
        }
        #endregion
        /// <summary>
        /// Returns the create, update and obsolete rights, in that order as Item1 to Item3, for the
        /// TaskId of the session's master object.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission()
        {
            return new Tuple<bool, bool, bool>(SecurityHelper.IsTaskPermissionAllowed(CommonSession.CommonMasterObject.TaskId, PermissionType.Create),
                                                SecurityHelper.IsTaskPermissionAllowed(CommonSession.CommonMasterObject.TaskId, PermissionType.Update),
                                                 SecurityHelper.IsTaskPermissionAllowed(CommonSession.CommonMasterObject.TaskId, PermissionType.Obsolete));
        }
        /// <summary>
        /// Appends the integer ScreenId to the getMenuId statement and returns the scalar result as
        /// the menu id. Because ScreenId is an int, only digits and an optional minus sign are
        /// added to the SQL text.
        /// </summary>
        public async Task<string> GetMenuIdByScreenId(int ScreenId)
        {
            string MenuId = null;
            string ssql = MasterRegistrationSqlStatements.getMenuId + ScreenId;
            var rsmenuid = await clConnObj.ExecuteSQLScalarAsync(ssql, CommandType.Text);
            MenuId = rsmenuid;
            return MenuId;
        }
        /// <summary>
        /// Encodes punctuation into #...; tokens, one character kind per step. The tokens contain
        /// only '#', letters, digits and ';', none of which a later step replaces, so no token is
        /// encoded twice. For example "A&amp;B, (x)" becomes "A#amp;B#43; #52;x#51;".
        /// </summary>
        public string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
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
            str = str.Replace("''", "#54;");
            str = str.Replace("/", "#55;");
            str = str.Replace("\"", "#56;");
            return str;
        }
       
        /// <summary>
        /// Returns the length limits for TableName from a cached list covering every checked table.
        /// The list sits under the cache key "MaxLength" and is loaded through GetColumnsMaxLength
        /// when absent; .Result blocks the caller until it is ready.
        /// </summary>
        public string[] setMaxLength(string TableName)
        {
            IAppCache cache = new CachingService();
            var ReasonTable = cache.GetOrAddAsync("MaxLength", () =>
            {
                return GetColumnsMaxLength();
            }).Result;
            // The string comparison is exact and case-sensitive, so a name that differs only in
            // case gets the defaults.
            ColumnsMaxLength reference = ReasonTable.FirstOrDefault(b => b.TableName == TableName);
            string[] stringsep = null;
            if (reference == null)
            {
                // An unknown table gets the pair {"50", "100"}.
                stringsep = new string[2] { "50", "100" };
            }
            else
            {
                // A known table has its comma list split with empty parts dropped, so "20,,200"
                // gives {"20", "200"}.
                stringsep = reference.MaxColumnLength.Split(new Char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

            }
            return stringsep;
        }
        /// <summary>
        /// Builds one query over INFORMATION_SCHEMA.COLUMNS for a fixed set of table names, with
        /// column expressions and further names taken from MasterRegistrationSqlStatements, and
        /// maps each row to ColumnsMaxLength.
        /// </summary>
        public async Task<IEnumerable<ColumnsMaxLength>> GetColumnsMaxLength()
        {
            // Table_Name is aliased to TableName so the rows bind to ColumnsMaxLength.TableName,
            // which setMaxLength matches on.
            string sql = "SELECT  Table_Name as 'TableName' ";
            sql+= MasterRegistrationSqlStatements.columnsMaxLengthPart1;
            sql+= MasterRegistrationSqlStatements.columnsMaxLengthPart2;
            sql += "FROM INFORMATION_SCHEMA.COLUMNS t ";
            // Each literal name ends with a comma, so the name list opened by "in(" continues in
            // the constants appended after it.
            sql += "where (t.Table_Name in('tFunctionMaster', ";
            sql += "'tExpenseGroupMaster',";
            sql += "'tCategoryMaster',";
            sql += "'tMedicalAgencyMaster',";
            sql += "'tDesignatedPositionMaster',";
            sql += "'tQualificationMaster',";
            sql += "'tTargetGroupMaster',";
            sql += "'tClaimHospitalMaster',";
            sql += "'tClaimAilmentMaster',";
             sql += "'tReimbursementTypeMaster',";
            sql += "'tAuditReasonMaster',";
            sql += "'tAuditTypeMaster',";
            sql += "'tFindingTypeMaster',";
            sql += "'tSeverityMaster',";
            sql += "'tActionTypeMaster',";
            sql += "'tActionStatusMaster',";
            sql += "'tAuditStatusMaster',";
            sql += "'tImageTypeMaster',";
            sql += MasterRegistrationSqlStatements.columnsMaxLengthPart3;
            sql += MasterRegistrationSqlStatements.columnsMaxLengthPart4;
            sql += MasterRegistrationSqlStatements.columnsMaxLengthPart5;
            return await clConnObj.ExecuteSQLAsync<ColumnsMaxLength>(sql, CommandType.Text);
        }
        /// <summary>
        /// Removes cached drop-down entries tied to the master edited under MenuId. Keys are
        /// prefixed with the user's OrgId, and some also carry LocationId; a MenuId with no
        /// matching branch removes nothing. The removals run on a thread-pool task that the method
        /// awaits.
        /// </summary>
        public async Task ClearCashe(string MenuId)
        {
            IAppCache cache = new CachingService();
            await Task.Run(() =>
            {
                // Each branch compares the whole MenuId string, so more than one branch can never
                // match the same value.
                if (MenuId == "161015")
                {
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadExpenseGroupDropDown");
                }
                if (MenuId == "19181016")
                {
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadAssetCategoryDropDown");
                }
                if (MenuId == "19181015")
                {
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadAssetLocationDropDown");
                }
                if (MenuId == "221216")
                {
                    // This menu clears two entries, one keyed by organisation and location and one
                    // by organisation only.
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsTargetGroupMaster");
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadAllTargetGroup");
                }
                if (MenuId == "19181032")
                {
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsMedicalAgencyMaster");
                }
                if (MenuId == "331112")
                {
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDropDownsCauseMaster");
                }
                if(MenuId == "18151120")
                {
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadDropDownsFunction");
                }
                if (MenuId == "15101015")
                {
                    // This menu also clears two entries, both keyed by organisation only.
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadMainGroupDropDownList");
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadStockItemCategoryList");
                }
                if (MenuId == "15101014")
                {
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadStockUomList");
                }
                if (MenuId == "19181028")
                {
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadIssueTypeDropDown");
                }
                // The last branch; its single key is scoped by organisation only.
                if (MenuId == "191810349")
                {
                    cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadAmbulanceAssetCategoryDropDowns");
                }
            });            
        }
    }
}
