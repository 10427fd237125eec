/*
 * Exposes per-user session values as typed static properties, each bound to one fixed string key.
 * Every getter calls SessionWrapper's static GetFromSession_Obj<T> with its key, and every setter
 * calls the static SetInSession with the same key. The string literal, not the property name,
 * identifies the stored entry, and the type argument in a getter has to match what was stored
 * under that key. The constructors only forward an IHttpContextAccessor to SessionWrapper. Because
 * the properties are static, they reach the session only through SessionWrapper's static members.
 * Two nested classes apply the same pattern to audit table settings.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Http.Features;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Application.UploadFileBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace LordeFen.SessionHelper
{
    /// <summary>
    /// Callers use the properties without an instance. For example, CommonSession.ScreenID = 5
    /// writes 5 under "ScreenID", and a later read of CommonSession.ScreenID asks
    /// GetFromSession_Obj&lt;int&gt; for that same key. What a read returns when the key was never
    /// set is decided by GetFromSession_Obj, not by this class.
    /// </summary>
    public class CommonSession : SessionWrapper
    {
        /// <summary>
        /// Adds no state of its own. The accessor goes straight to SessionWrapper, and none of the
        /// static properties below can read anything from this instance, since static members have
        /// no instance to use.
        /// </summary>
        public CommonSession(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
        {
        }

        /// <summary>
        /// Stored and read as an int rather than a bool, so callers compare numbers here. Any other
        /// code that writes "IsUpdate" must store an int for this getter's type argument to match.
        /// </summary>
        public static int IsUpdate
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("IsUpdate"); }
            set { SetInSession("IsUpdate", value); }
        }

        /// <summary>
        /// FirstName and LastName live under separate keys, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public static string FirstName
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("FirstName"); }
            set { SetInSession("FirstName", value); }
        }

        public static string LastName
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("LastName"); }
            set { SetInSession("LastName", value); }
        }

        /// <summary>
        /// Kept as a string, not a number, so arithmetic on it needs parsing by the caller.
        /// </summary>
        public static string Hits
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("Hits"); }
            set { SetInSession("Hits", value); }
        }

        /// <summary>
        /// ModuleID and RepeaterModuleID are independent entries. Writing one never changes the
        /// other, so code that needs both in step must set both.
        /// </summary>
        public static string ModuleID
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("ModuleID"); }
            set { SetInSession("ModuleID", value); }
        }

        public static string RepeaterModuleID
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("RepeaterModuleID"); }
            set { SetInSession("RepeaterModuleID", value); }
        }

        public static string Flag
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("Flag"); }
            set { SetInSession("Flag", value); }
        }

        /// <summary>
        /// The key matches the property name exactly. Renaming the property is harmless, but
        /// changing the literal would stop reads from finding values already stored under the old
        /// key.
        /// </summary>
        public static List<AmbulanceMaster> AmbulanceAsset_List
        {
            get { return SessionWrapper.GetFromSession_Obj<List<AmbulanceMaster>>("AmbulanceAsset_List"); }
            set { SetInSession("AmbulanceAsset_List", value); }
        }

        /// <summary>
        /// The three ClinicalUOM keys are namespaced separately from the short generic keys
        /// elsewhere in this class. The list and the selected item are separate entries, so storing
        /// a selection writes only its own key and leaves the stored list as it was.
        /// </summary>
        public static List<ClinicalUOM> ClinicalUOMDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<ClinicalUOM>>("Common_Master_ClinicalUOMMaster_ClinicalUOMDataList"); }
            set { SetInSession("Common_Master_ClinicalUOMMaster_ClinicalUOMDataList", value); }
        }

        public static ClinicalUOM SelectedClinicalUOM
        {
            get { return SessionWrapper.GetFromSession_Obj<ClinicalUOM>("Common_Master_ClinicalUOMMaster_SelectedClinicalUOM"); }
            set { SetInSession("Common_Master_ClinicalUOMMaster_SelectedClinicalUOM", value); }
        }

        /// <summary>
        /// This key uses the "Common_ClinicalUOM_" prefix without the "Master" segment the two keys
        /// above carry. Code that builds keys by pattern would not reach this flag.
        /// </summary>
        public static bool ClinicalUOM_IsSearchEnable
        {
            get { return SessionWrapper.GetFromSession_Obj<bool>("Common_ClinicalUOM_IsSearchEnable"); }
            set { SetInSession("Common_ClinicalUOM_IsSearchEnable", value); }
        }

        /// <summary>
        /// HeaderListObject, ColumnTypeObject, DisplayListObject and ColumnListObject are four
        /// separate IList&lt;string&gt; entries. Nothing here keeps their lengths or order aligned,
        /// so code that indexes them in parallel has to set them together.
        /// </summary>
        public static IList<string> HeaderListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<IList<string>>("HeaderListObject"); }
            set { SetInSession("HeaderListObject", value); }
        }

        /// <summary>
        /// Shares its CommonSearch type with TemplateMasterCommonSearchList further down. The keys
        /// differ, so the two hold independent values.
        /// </summary>
        public static CommonSearch CommonSearchList
        {
            get { return SessionWrapper.GetFromSession_Obj<CommonSearch>("CommonSearchList"); }
            set { SetInSession("CommonSearchList", value); }
        }

        public static IList<string> ColumnTypeObject
        {
            get { return SessionWrapper.GetFromSession_Obj<IList<string>>("ColumnTypeObject"); }
            set { SetInSession("ColumnTypeObject", value); }
        }

        /// <summary>
        /// Separate from PageNumber further down. Paging one grid through this key leaves the other
        /// page number untouched.
        /// </summary>
        public static int SearchGridViewPageNumber
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("SearchGridViewPageNumber"); }
            set { SetInSession("SearchGridViewPageNumber", value); }
        }

        public static IList<string> DisplayListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<IList<string>>("DisplayListObject"); }
            set { SetInSession("DisplayListObject", value); }
        }

        public static IList<string> ColumnListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<IList<string>>("ColumnListObject"); }
            set { SetInSession("ColumnListObject", value); }
        }

        /// <summary>
        /// GridViewXmlString and ClearGridViewXmlString are independent strings. Setting one does
        /// not reset or copy into the other.
        /// </summary>
        public static string GridViewXmlString
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("GridViewXmlString"); }
            set { SetInSession("GridViewXmlString", value); }
        }

        public static string ClearGridViewXmlString
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("ClearGridViewXmlString"); }
            set { SetInSession("ClearGridViewXmlString", value); }
        }

        /// <summary>
        /// RowIndex, ScreenID and MenuID are plain ints under short generic keys. Every caller that
        /// sets one of them writes the same entry, so the last write wins.
        /// </summary>
        public static int RowIndex
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("RowIndex"); }
            set { SetInSession("RowIndex", value); }
        }

        public static int ScreenID
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("ScreenID"); }
            set { SetInSession("ScreenID", value); }
        }

        /// <summary>
        /// Condition is an untyped string. Any parsing or validation of its contents is left to the
        /// callers.
        /// </summary>
        public static string Condition
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("Condition"); }
            set { SetInSession("Condition", value); }
        }

        /// <summary>
        /// CodeDescription, DescriptionValue and Description are three distinct keys, even though
        /// their names overlap.
        /// </summary>
        public static string CodeDescription
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("CodeDescription"); }
            set { SetInSession("CodeDescription", value); }
        }

        public static string DescriptionValue
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("DescriptionValue"); }
            set { SetInSession("DescriptionValue", value); }
        }

        /// <summary>
        /// The key is "UserID" with a capital D, which differs from the property name. Code that
        /// reads the session directly, without this property, must use that exact literal. The
        /// value is typed long, unlike the int ids nearby.
        /// </summary>
        public static long UserId
        {
            get { return SessionWrapper.GetFromSession_Obj<long>("UserID"); }
            set { SetInSession("UserID", value); }
        }

        public static int MenuID
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("MenuID"); }
            set { SetInSession("MenuID", value); }
        }

        /// <summary>
        /// One CommonMaster object lives here. CommonMasterListObject (an IList) and
        /// CommonMaster_DataList (a List) are two further, unrelated keys holding collections of
        /// the same element type.
        /// </summary>
        public static CommonMaster CommonMasterObject
        {
            get { return SessionWrapper.GetFromSession_Obj<CommonMaster>("CommonMasterObject"); }
            set { SetInSession("CommonMasterObject", value); }
        }

        /// <summary>
        /// Code, Description, Value and Id use bare one-word keys with no screen prefix. Any two
        /// screens that use them overwrite each other's values.
        /// </summary>
        public static string Code
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("Code"); }
            set { SetInSession("Code", value); }
        }

        /// <summary>
        /// RecordId and StaticId are ints, while Id below is a string. Moving an id between them
        /// needs a conversion by the caller.
        /// </summary>
        public static int RecordId
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("RecordId"); }
            set { SetInSession("RecordId", value); }
        }

        public static int StaticId
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("StaticId"); }
            set { SetInSession("StaticId", value); }
        }

        public static string Description
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("Description"); }
            set { SetInSession("Description", value); }
        }

        public static string Value
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("Value"); }
            set { SetInSession("Value", value); }
        }

        /// <summary>
        /// Typed string even though its name suggests a number. The getter asks for string, so
        /// anything stored under "Id" by other code must also be a string.
        /// </summary>
        public static string Id
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("Id"); }
            set { SetInSession("Id", value); }
        }

        /// <summary>
        /// IsDeletedText (string) and IsDeleted (bool) are kept under separate keys. Updating one
        /// does not derive or refresh the other.
        /// </summary>
        public static string IsDeletedText
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("IsDeletedText"); }
            set { SetInSession("IsDeletedText", value); }
        }

        public static int CodeScale
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("CodeScale"); }
            set { SetInSession("CodeScale", value); }
        }

        public static bool IsDeleted
        {
            get { return SessionWrapper.GetFromSession_Obj<bool>("IsDeleted"); }
            set { SetInSession("IsDeleted", value); }
        }

        /// <summary>
        /// Holds whatever identifiers the caller collected. This class does not remove duplicates
        /// or check entries against any other list.
        /// </summary>
        public static IList<string> CheckedItemsList
        {
            get { return SessionWrapper.GetFromSession_Obj<IList<string>>("CheckedItemsList"); }
            set { SetInSession("CheckedItemsList", value); }
        }

        /// <summary>
        /// ResultsPerPage is an int with no range check here. A zero or negative value is stored as
        /// given.
        /// </summary>
        public static int ResultsPerPage
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("ResultsPerPage"); }
            set { SetInSession("ResultsPerPage", value); }
        }

        public static IList<CommonMaster> CommonMasterListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<IList<CommonMaster>>("CommonMasterListObject"); }
            set { SetInSession("CommonMasterListObject", value); }
        }

        public static int PageNumber
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("PageNumber"); }
            set { SetInSession("PageNumber", value); }
        }

        /// <summary>
        /// The key keeps the property's spelling exactly. A reader must use this same literal to
        /// reach the entry.
        /// </summary>
        public static IList<ScreenGroupData> AllScreeenGroupListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<IList<ScreenGroupData>>("AllScreeenGroupListObject"); }
            set { SetInSession("AllScreeenGroupListObject", value); }
        }

        public static List<QuestionAnswerMaster> QuestionAnswerMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<QuestionAnswerMaster>>("QuestionAnswerMasterDataList"); }
            set { SetInSession("QuestionAnswerMasterDataList", value); }
        }

        /// <summary>
        /// The document search list and its single object are stored separately. Choosing an object
        /// does not change the stored list.
        /// </summary>
        public static List<DocumentSearch> DocumentSearchListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<List<DocumentSearch>>("DocumentSearchListObject"); }
            set { SetInSession("DocumentSearchListObject", value); }
        }

        public static DocumentSearch DocumentSearchObject
        {
            get { return SessionWrapper.GetFromSession_Obj<DocumentSearch>("DocumentSearchObject"); }
            set { SetInSession("DocumentSearchObject", value); }
        }

        /// <summary>
        /// The financial document search list and object follow the same list-plus-object split as
        /// the document search pair above, under their own keys.
        /// </summary>
        public static List<FinancialDocumentSearch> FinancialDocumentSearchListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<List<FinancialDocumentSearch>>("FinancialDocumentSearchListObject"); }
            set { SetInSession("FinancialDocumentSearchListObject", value); }
        }

        public static FinancialDocumentSearch FinancialDocumentSearchObject
        {
            get { return SessionWrapper.GetFromSession_Obj<FinancialDocumentSearch>("FinancialDocumentSearchObject"); }
            set { SetInSession("FinancialDocumentSearchObject", value); }
        }

        /// <summary>
        /// The patient search keeps three entries: the result list, a single result, and the
        /// criteria below. Each entry is written only through its own setter.
        /// </summary>
        public static List<PatientSearch> PatientSearchListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<List<PatientSearch>>("PatientSearchListObject"); }
            set { SetInSession("PatientSearchListObject", value); }
        }

        public static PatientSearch PatientSearchObject
        {
            get { return SessionWrapper.GetFromSession_Obj<PatientSearch>("PatientSearchObject"); }
            set { SetInSession("PatientSearchObject", value); }
        }

        /// <summary>
        /// The criteria are held apart from the results. Setting new criteria leaves any earlier
        /// result list in place until it is overwritten.
        /// </summary>
        public static PatientSearchCriteria PatientSearchCriteriaObject
        {
            get { return SessionWrapper.GetFromSession_Obj<PatientSearchCriteria>("PatientSearchCriteriaObject"); }
            set { SetInSession("PatientSearchCriteriaObject", value); }
        }

        public static List<EmployeeSearch> EmployeeSearchListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<List<EmployeeSearch>>("EmployeeSearchListObject"); }
            set { SetInSession("EmployeeSearchListObject", value); }
        }

        public static EmployeeSearch EmployeeSearchObject
        {
            get { return SessionWrapper.GetFromSession_Obj<EmployeeSearch>("EmployeeSearchObject"); }
            set { SetInSession("EmployeeSearchObject", value); }
        }

        /// <summary>
        /// UploadFileObject and UploadFileSearchObject share the UploadFile type but not a key. A
        /// search value stored in one is not visible through the other.
        /// </summary>
        public static UploadFile UploadFileObject
        {
            get { return SessionWrapper.GetFromSession_Obj<UploadFile>("UploadFileObject"); }
            set { SetInSession("UploadFileObject", value); }
        }

        public static List<UploadFile> UploadFileListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<List<UploadFile>>("UploadFileListObject"); }
            set { SetInSession("UploadFileListObject", value); }
        }

        public static UploadFile UploadFileSearchObject
        {
            get { return SessionWrapper.GetFromSession_Obj<UploadFile>("UploadFileSearchObject"); }
            set { SetInSession("UploadFileSearchObject", value); }
        }

        /// <summary>
        /// ImportFileObject has its own type and key, separate from the upload entries above.
        /// </summary>
        public static ImportFile ImportFileObject
        {
            get { return SessionWrapper.GetFromSession_Obj<ImportFile>("ImportFileObject"); }
            set { SetInSession("ImportFileObject", value); }
        }

        /// <summary>
        /// FilePath is a plain string. Nothing here checks that the path exists.
        /// </summary>
        public static string FilePath
        {
            get { return SessionWrapper.GetFromSession_Obj<string>("FilePath"); }
            set { SetInSession("FilePath", value); }
        }

        /// <summary>
        /// The area, birth place, city and state masters each pair a list key with a selected-item
        /// key. All of them are prefixed "Common_Master_&lt;Name&gt;Master_".
        /// </summary>
        public static List<AreaMaster> AreaMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<AreaMaster>>("Common_Master_AreaMaster_AreaMasterDataList"); }
            set { SetInSession("Common_Master_AreaMaster_AreaMasterDataList", value); }
        }

        public static AreaMaster SelectedAreaMaster
        {
            get { return SessionWrapper.GetFromSession_Obj<AreaMaster>("Common_Master_AreaMaster_SelectedAreaMaster"); }
            set { SetInSession("Common_Master_AreaMaster_SelectedAreaMaster", value); }
        }

        public static List<BirthPlaceMaster> BirthPlaceMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<BirthPlaceMaster>>("Common_Master_BirthPlaceMaster_BirthPlaceMasterDataList"); }
            set { SetInSession("Common_Master_BirthPlaceMaster_BirthPlaceMasterDataList", value); }
        }

        public static BirthPlaceMaster SelectedBirthPlaceMaster
        {
            get { return SessionWrapper.GetFromSession_Obj<BirthPlaceMaster>("Common_Master_BirthPlaceMaster_SelectedBirthPlaceMaster"); }
            set { SetInSession("Common_Master_BirthPlaceMaster_SelectedBirthPlaceMaster", value); }
        }

        public static List<CityMaster> CityMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<CityMaster>>("Common_Master_CityMaster_CityMasterDataList"); }
            set { SetInSession("Common_Master_CityMaster_CityMasterDataList", value); }
        }

        public static CityMaster SelectedCityMaster
        {
            get { return SessionWrapper.GetFromSession_Obj<CityMaster>("Common_Master_CityMaster_SelectedCityMaster"); }
            set { SetInSession("Common_Master_CityMaster_SelectedCityMaster", value); }
        }

        public static List<StateMaster> StateMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<StateMaster>>("Common_Master_StateMaster_StateMasterDataList"); }
            set { SetInSession("Common_Master_StateMaster_StateMasterDataList", value); }
        }

        public static StateMaster SelectedStateMaster
        {
            get { return SessionWrapper.GetFromSession_Obj<StateMaster>("Common_Master_StateMaster_SelectedStateMaster"); }
            set { SetInSession("Common_Master_StateMaster_SelectedStateMaster", value); }
        }

        /// <summary>
        /// The three country lists share the CountryMaster type under three different keys. Writing
        /// the temporary list leaves the main and code lists unchanged.
        /// </summary>
        public static List<CountryMaster> Country_CountryDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<CountryMaster>>("Common_Country_CountryDataList"); }
            set { SetInSession("Common_Country_CountryDataList", value); }
        }

        public static List<CountryMaster> Country_TempCountryDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<CountryMaster>>("Common_Country_TempCountryDataList"); }
            set { SetInSession("Common_Country_TempCountryDataList", value); }
        }

        public static List<CountryMaster> Country_CountryCodeDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<CountryMaster>>("Common_Country_CountryCodeDataList"); }
            set { SetInSession("Common_Country_CountryCodeDataList", value); }
        }

        public static CountryMaster Country_CountryMasterData
        {
            get { return SessionWrapper.GetFromSession_Obj<CountryMaster>("Common_Country_CountryMasterData"); }
            set { SetInSession("Common_Country_CountryMasterData", value); }
        }

        /// <summary>
        /// The flag's key uses "Common_Country_" to match the country lists, not the
        /// "Common_Master_" pattern used above.
        /// </summary>
        public static bool Country_IsSearchEnable
        {
            get { return SessionWrapper.GetFromSession_Obj<bool>("Common_Country_IsSearchEnable"); }
            set { SetInSession("Common_Country_IsSearchEnable", value); }
        }

        /// <summary>
        /// The prefix entries mirror the country trio but have no single-item or search-flag
        /// counterpart in this class.
        /// </summary>
        public static List<PrefixMaster> Prefix_PrefixDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<PrefixMaster>>("Common_Prefix_PrefixDataList"); }
            set { SetInSession("Common_Prefix_PrefixDataList", value); }
        }

        public static List<PrefixMaster> Prefix_TempPrefixDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<PrefixMaster>>("Common_Prefix_TempPrefixDataList"); }
            set { SetInSession("Common_Prefix_TempPrefixDataList", value); }
        }

        public static List<PrefixMaster> Prefix_PrefixCodeDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<PrefixMaster>>("Common_Prefix_PrefixCodeDataList"); }
            set { SetInSession("Common_Prefix_PrefixCodeDataList", value); }
        }

        public static CommonSearch TemplateMasterCommonSearchList
        {
            get { return SessionWrapper.GetFromSession_Obj<CommonSearch>("Components_TemplateMaster_CommonSearchList"); }
            set { SetInSession("Components_TemplateMaster_CommonSearchList", value); }
        }

        /// <summary>
        /// The key is prefixed "Master_" rather than "Common_Master_". Callers must use this
        /// literal if they read the session directly.
        /// </summary>
        public static int ClinicMaster_Id
        {
            get { return SessionWrapper.GetFromSession_Obj<int>("Master_ClinicMaster_Id"); }
            set { SetInSession("Master_ClinicMaster_Id", value); }
        }
        /// <summary>
        /// The clinic list sits under the same "Master_ClinicMaster_" prefix as the id above, but
        /// the two are still separate entries.
        /// </summary>
        public static List<ClinicMaster> ClinicMaster_ClinicMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<ClinicMaster>>("Master_ClinicMaster_ClinicMasterDataList"); }
            set { SetInSession("Master_ClinicMaster_ClinicMasterDataList", value); }
        }

        /// <summary>
        /// The entity and entity color keys carry no prefix beyond the property name, so they are
        /// distinct from each other only by their full literals.
        /// </summary>
        public static List<EntityMaster> EntityMaster_EntityMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<EntityMaster>>("EntityMaster_EntityMasterDataList"); }
            set { SetInSession("EntityMaster_EntityMasterDataList", value); }
        }

        public static List<EntityColorMaster> EntityColorMaster_EntityColorMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<EntityColorMaster>>("EntityColorMaster_EntityColorMasterDataList"); }
            set { SetInSession("EntityColorMaster_EntityColorMasterDataList", value); }
        }       

        /// <summary>
        /// The reason list is stored under a "Master_ReasonMaster_" prefix and holds Reason items.
        /// </summary>
        public static List<Reason> ReasonMaster_ReasonDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<Reason>>("Master_ReasonMaster_ReasonDataList"); }
            set { SetInSession("Master_ReasonMaster_ReasonDataList", value); }
        }

        public static List<FirstAidMaster> FirstAidMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<FirstAidMaster>>("Master_FirstAidMaster_FirstAidMasterDataList"); }
            set { SetInSession("Master_FirstAidMaster_FirstAidMasterDataList", value); }
        }
        /// <summary>
        /// The key matches the property name exactly, including its spelling.
        /// </summary>
        public static List<OrganizationDepartmentMaster> OraganizationDepartmentMaster_DataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<OrganizationDepartmentMaster>>("OraganizationDepartmentMaster_DataList"); }
            set { SetInSession("OraganizationDepartmentMaster_DataList", value); }
        }
        public static List<CommonMaster> CommonMaster_DataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<CommonMaster>>("CommonMaster_DataList"); }
            set { SetInSession("CommonMaster_DataList", value); }
        }
        /// <summary>
        /// The key matches the property name and holds ExpenseSubGroupMaster items.
        /// </summary>
        public static List<ExpenseSubGroupMaster> ExpenseSubGroupMaster_DataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<ExpenseSubGroupMaster>>("ExpenseSubGroupMaster_DataList"); }
            set { SetInSession("ExpenseSubGroupMaster_DataList", value); }
        }

        /// <summary>
        /// The elements are CompanyInfoDetail items, not a master type, even though the key says
        /// CompanyMaster.
        /// </summary>
        public static List<CompanyInfoDetail> CompanyMaster_DataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<CompanyInfoDetail>>("CompanyMaster_DataList"); }
            set { SetInSession("CompanyMaster_DataList", value); }
        }

        /// <summary>
        /// The single GeneralMaster object and the list below are independent keys.
        /// </summary>
        public static GeneralMaster GeneralMasterObject
        {
            get { return SessionWrapper.GetFromSession_Obj<GeneralMaster>("GeneralMasterObject"); }
            set { SetInSession("GeneralMasterObject", value); }
        }

        public static List<GeneralMaster> GeneralMasterListObject
        {
            get { return SessionWrapper.GetFromSession_Obj<List<GeneralMaster>>("GeneralMasterListObject"); }
            set { SetInSession("GeneralMasterListObject", value); }
        }

        /// <summary>
        /// This key uses the "Master_" prefix, like the clinic entries, not "Common_Master_".
        /// </summary>
        public static List<LocationMaster> LocationMaster_LocationMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<LocationMaster>>("Master_LocationMaster_LocationMasterDataList"); }
            set { SetInSession("Master_LocationMaster_LocationMasterDataList", value); }
        }

        public static List<AgeGroupMaster> AgeGroupMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<AgeGroupMaster>>("Common_Master_AgeGroupMaster_AgeGroupMasterDataList"); }
            set { SetInSession("Common_Master_AgeGroupMaster_AgeGroupMasterDataList", value); }
        }
        /// <summary>
        /// The check list is a second AgeGroupMaster list under its own key. Changes to the data
        /// list above do not flow into it.
        /// </summary>
        public static List<AgeGroupMaster> AgeGroupMasterDataCheckList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<AgeGroupMaster>>("Common_Master_AgeGroupMaster_AgeGroupMasterDataCheckList"); }
            set { SetInSession("Common_Master_AgeGroupMaster_AgeGroupMasterDataCheckList", value); }
        }

        /// <summary>
        /// The main group key uses "Common_Master_", while the sub group key below uses only
        /// "Master_", so the two prefixes differ between sibling entries.
        /// </summary>
        public static List<LocationMainGroupMaster> LocationMainGroupMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<LocationMainGroupMaster>>("Common_Master_LocationMainGroupMaster_LocationMainGroupMasterDataList"); }
            set { SetInSession("Common_Master_LocationMainGroupMaster_LocationMainGroupMasterDataList", value); }
        }
        public static List<LocationSubGroupMaster> LocationSubGroupMasterDataList
        {
            get { return SessionWrapper.GetFromSession_Obj<List<LocationSubGroupMaster>>("Master_LocationSubGroupMaster_LocationSubGroupMasterDataList"); }
            set { SetInSession("Master_LocationSubGroupMaster_LocationSubGroupMasterDataList", value); }
        }

        /// <summary>
        /// Reached as CommonSession.AuditTableFormatSession. It derives from SessionWrapper
        /// directly, not from CommonSession, so it does not inherit the outer properties. Its
        /// unprefixed keys go through the same static helpers, so they must not reuse any key of
        /// the outer class.
        /// </summary>
        public class AuditTableFormatSession : SessionWrapper
        {
            public AuditTableFormatSession(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
            {
            }

            /// <summary>
            /// AllAvailableFields and SelectedFields are separate dictionaries. Nothing here
            /// enforces that the selected entries are a subset of the available ones, so callers
            /// keep the two consistent.
            /// </summary>
            public static IDictionary<string, string> AllAvailableFields
            {
                get { return SessionWrapper.GetFromSession_Obj<IDictionary<string, string>>("AllAvailableFields"); }
                set { SetInSession("AllAvailableFields", value); }
            }

            public static IDictionary<string, string> SelectedFields
            {
                get { return SessionWrapper.GetFromSession_Obj<IDictionary<string, string>>("SelectedFields"); }
                set { SetInSession("SelectedFields", value); }
            }

            /// <summary>
            /// EditId is a different literal from the outer "Id" and "RecordId" keys, so it holds
            /// its own int value.
            /// </summary>
            public static int EditId
            {
                get { return SessionWrapper.GetFromSession_Obj<int>("EditId"); }
                set { SetInSession("EditId", value); }
            }
        }

        /// <summary>
        /// Like the class above, this nested class forwards its accessor to SessionWrapper and
        /// exposes one static entry. It is reached as CommonSession.AuditTableSession.
        /// </summary>
        public class AuditTableSession : SessionWrapper
        {
            public AuditTableSession(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
            {
            }

            /// <summary>
            /// Holds AuditTrail items under an unprefixed key. Like every property here, it is
            /// written only by assigning a whole list through this setter.
            /// </summary>
            public static List<AuditTrail> AuditedTablesList
            {
                get { return SessionWrapper.GetFromSession_Obj<List<AuditTrail>>("AuditedTablesList"); }
                set { SetInSession("AuditedTablesList", value); }
            }
        }
    }
}
