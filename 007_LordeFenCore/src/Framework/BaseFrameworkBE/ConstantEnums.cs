/*
 * Holds fixed numeric codes used across the program: sort orders, role and permission kinds,
 * report kinds and orientations, and per-module screen ids grouped as nested enums inside static
 * classes. It also holds two interfaces for writing objects out as XML. Many enums list extra
 * names that reuse an earlier member's number, so each alias compares equal to its target and
 * converts to the same integer. Enum members are only names for integers, so renumbering a member
 * changes what every stored or compared value means. Adding a new alias leaves existing values
 * unchanged.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
namespace LordeFen.Core.Framework.BaseFrameworkBE;

/// <summary>
/// Values 1 to 7 are the real orders. default(SortOrder) is 0, which matches no member, so an unset
/// field holds no valid order.
/// </summary>
public enum SortOrder
{
    SortByKeyFeildNameAscending = 1,
    SortByKeyFieldNameDescending = 2,
    SortByFieldNameAscending = 3,
    SortByFieldNameDescending = 4,
    SortNotRequired = 5,
    SortCustomAscending = 6,
    SortCustomDescending = 7,
    // Names under which 005 asks for the orders above.
    DisplayOrder_ASC = SortByFieldNameAscending,
    DisplayOrder_DESC = SortByFieldNameDescending,
    ID_ASC = SortByKeyFeildNameAscending,
    ID_DESC = SortByKeyFieldNameDescending,
    None = SortNotRequired,
    /// <summary>
    /// Many names share one number, so Enum.ToString or Enum.GetName on such a value may return any
    /// of its names; compare values, not their string names.
    /// </summary>
    Ascending = SortByFieldNameAscending,
    Asc = SortByFieldNameAscending,
    AscendingDescription = SortByFieldNameAscending,
    DescendingDescription = SortByFieldNameDescending,
    AscendingID = SortByKeyFeildNameAscending,
    DescendingID = SortByKeyFieldNameDescending,
    DescendingRanking = SortCustomDescending,
    /// <summary>
    /// Unlike the other extra names, this one gets its own value, -1, so it equals none of the
    /// orders 1 to 7.
    /// </summary>
    DescendingSortBasedColumn = -1,
    NoSorting = SortNotRequired,
    OrderByAsc = SortByFieldNameAscending
}

/// <summary>
/// Numbers are sparse and not in declared order. Casting 3 yields an unnamed value, for which
/// Enum.IsDefined returns false.
/// </summary>
public enum RoleType
{
    Admin = 2,
    Nurse = 5,
    Employee = 10,
    Doctor = 4,
    Other = 1,
}

/// <summary>
/// Screen ids are nested enums inside static classes, so callers write
/// RevenueCycleManagementScreenId.OrderEntry.Billing. The enum OrderEntry also contains a member
/// named OrderEntry, which is 172.
/// </summary>
public static class RevenueCycleManagementScreenId
{
    public enum OrderEntry
    {
        ServiceCategoryMaster = 3,
        ServiceMaster = 4,

        CorporateMaster = 171,
        DebtorGroupMaster = 170,
        OrderEntry = 172,
        ServiceAccountMaster = 168,
        PrivilegeMaster = 169,
        Billing = 173,
        CorporateDebtor = 464,
        HealthCardParameters = 20493
    }
}

public static class MaterialManagementScreenId
{
    public enum InventoryPlanning
    {
        StockItemMaster = 62,
        StockItemTypeMaster = 63,
        StoreLocationMaster = 71,
        BinMaster = 189,
        StockUomMaster = 190,
        ItemMainGroupMaster = 191,
        ItemSubGroupMaster = 192,

        BinMaintenance = 284,
        ReorderLevel = 212,
        StockItemPlanning = 20272,
        OtherStockLocationMaster = 20354,
        StockItemBulkUpdate = 20370,
        StockItemDetailUpdate = 20433,
        LocationBulkUpdate = 20407,
        SubLocationBulkUpdate = 20408,
        FindItemCode = 20477,
        TagMaster = 20513,
        StockItemUpdate = 20535,
    }

    public enum Pharmacy
    {
        PharmacyQueueListing = 88,
        DrugDispense = 89,
        GetPrescription = 90,
        PointOfSales = 208,
        NursingListing = 20368,
        DrugDispenseAll = 473,
    }

    public enum Procurement
    {
        VendorCategoryMaster = 193,
        VendorMaster = 194,
        PurchaseOrder = 199,
        PurchaseOrderListing = 200,
        GoodsReceiptNote = 201,
        GoodsReturnNote = 202,
        GoodsReceiptNoteListing = 274,
        GoodsReturnNoteListing = 275,
        StockRequest = 203,
        StockTransfer = 204,
        StockIssue = 205,
        StockIssueRequest = 269,
        StockAdjustment = 206,
        StockAudit = 207,
        StockMovement = 265,
        StockEnquiry = 268,
        StockInwardRequest = 270,
        StockInward = 271,
        StockIssueTransferQueueListing = 280,
        StockFreeze = 437,
        StockPhysicalVerification = 438,
        StockVerificationApproval = 439,
        StockReport = 9005,
        FirstAidReport = 9082,
        Report = 20228,
        StockConsumptionReport = 9008,
        StockInwardBulk = 272,
        StockTransactionListing = 279,
        StockValuation = 247,
        FirstAidMaster = 277,
        FirstAidEmployee = 281,
        FirstAidInspection = 282,
        StockIssueReturn = 9031,
        StockItemBlukUpdate = 20437,
        StockTransactionReport = 9049,
        StockInwardReturn = 9051,
        StockAlert = 9118,
        StockStatus = 20245,
        UpdateWac = 20438,
        StockUpdate = 20247,
        StockInward_New = 20273,
        StockInward_New_With_copy = 20423,
        StockReset_New_With_copy = 20434,
        StockTransaction = 20312,
        StockIssue_New = 20313,
        StockTransfer_New = 20315,
        StockBatch = 20321,
        OtherStockBatch = 20324,
        OtherStockIssue = 20330,
        OtherStockConsumptionReport = 20343,
        StockIssueCount = 20355,
        StockIssueBulk = 20356,
        Stockdiscard = 20468,
        StockRegisterReport = 20371,
        StockItemIssueReturn = 20381,
        StockIssueReport = 20382,
        /// <summary>
        /// This is the only negative member here; every other Procurement id is positive.
        /// </summary>
        StockItemDataUpdate = -1,

    }

    /// <summary>
    /// Repeats 437 to 439 from Procurement under a separate type. Comparing a member of one with a
    /// member of the other needs a cast to int, since distinct enum types are not directly
    /// comparable.
    /// </summary>
    public enum StockTakeCycle
    {
        StockFreeze = 437,
        StockPhysicalVerification = 438,
        StockVerificationApproval = 439,
    }
}

public static class InstituteManagementScreenId
{
    public enum Setup
    {
        /// <summary>
        /// Ids run consecutively from 20001 to 20008, then BatchClass jumps to 20055.
        /// </summary>
        OrganizationMaster = 20001,

        DepartmentMaster = 20002,

        ClassMaster = 20003,

        DivisionMaster = 20004,

        TermMaster = 20005,

        SubjectMaster = 20006,

        BatchMaster = 20007,

        ClassSubject = 20008,
        BatchClass = 20055,
    }
}

public static class StudentManagementScreenId
{
    public enum Student
    {
        StudentMaster = 20009,
        RollNoGeneration = 20010,
        DivisionAllotment = 20013,
        ChangeClass = 20014,
        StudentDataUpdate = 20016,
        PrepareStudentDatabase = 20019,
        StudentCustomSearch = 20147,
    }
}


public static class LibraryScreenId
{
    public enum Library
    {
        BookMaster = 20119,
        BookSearch = 20120,
        IssueSetting = 20121,
        BookIssueReturn = 20122,
        BookMaintainance = 20123,
        BookLog = 20124,
        BookSearchAll = 20128,
        ViewBookDetail = 20129,
        AssignBooksToClass = 20194
    }
}

public static class SupportScreenId
{
    public enum Other
    {
        BioMedicalWaste = 9038,

        EmployeeDashBoard = 9148,
        HealthCounselling = 9088,

        PolicyMaster = 9066,
        Claim = 9065,
        ClaimAnalysis = 9070,
        HealthCounsellingReport = 9089,

        AmbulanceMaster = 9090,
        AmbulanceMedicine = 9095,
        AmbulanceAsset = 9096,
        AmbulanceLog = 9093,
        AmbulanceAssetCheck = 9097,
        AmbulanceMedicineCheck = 9098,

        ExpenseReport = 9115,
        ReimbursementReport = 9116,

        ContactTypeMaster = 20173,
        ContactMaster = 20174,

        VehicleMaster = 20301,
        VehicleExpenseTypeMaster = 20302,
        VehicleMaintenance = 20304,
        VehicleReportCriteria = 20306,
        WellnessBeneficiaryTypeMaster = 20362,
        WellnessActivityBeneficiary = 20364,
        WellnessActivityReport = 20380,
        AssetParameter = 20400,
        AffiliatedHospitalMaster = 20480,
        AffiliatedHospitalDoctor = 20483,
        AffiliatedServiceMaster = 20488,
        /// <summary>
        /// Ambulance_Asset_Checks and the next member are aliases carrying 9097 and 20364, the
        /// numbers of the members they name.
        /// </summary>
        Ambulance_Asset_Checks = AmbulanceAssetCheck,
        WELLNESSACTIVITYBENEFICIARY = WellnessActivityBeneficiary,
    }

    public enum Utility
    {
        VideoMaster = 9126,
        VideoTypeMaster = 9127,
        VideoViewer = 9128,
        ImageMaster = 9131,
        ImageTypeMaster = 9132,
        ImageViewer = 9133,
        HealthCalculator = 9134,
        LinkMaster = 9136,
        LinkViewer = 9137,
        ViewCategory = 20183,
        AddCategory = 20184,
        ViewPhoto = 20185,
        AddPhoto = 20186
    }

    public enum HealthSurvey
    {
        SurveyTemplateMaster = 20558,
        AssignSurveyMaster = 20562,
        HealthSurveyAnalysis = 20566,
        SurveyAnalysisDashboard = 20568,
    }

    public enum Ergonomics
    {
        ErgonomicsEntry = 20804,
        ErgonomicsAnalysis = 20808,
    }

    public enum Vaccination
    {
        VaccinationMaster = 20529,
        VaccinationdoseMaster = 20530,
        VaccinationLogMaster = 20533,
        VaccinationStatus = 20639,
        VaccineTypeMaster = 20649
    }
    public enum HealthLibrary
    {
        TypeMaster = 20640,
        /// <summary>
        /// Shares its name with InventoryPlanning.TagMaster (20513) but has its own number, 20641,
        /// so the enclosing enum must be spelled out.
        /// </summary>
        TagMaster = 20641,
        CategoryMaster = 20642,
        SubCategoryMaster = 20643,
        HealthDocumentUpload = 20644

    }
    public enum DocumentManagement
    {
        DocumentTypeMaster = 20551,
        VersionTypeMaster = 20552,
        VersionUpdateLog = 20553,
        DataUpdateLog = 20554,
        DocumentList = 20890
    }
}


public static class SafetyScreenId
{
    public enum Incident
    {
        FormAccidentWithoutInjury = 6001,
        FormAccidentWithInjury = 6002,
        IncidentListing = 6003,

        InjuriesReport = 20345,
        IncidentLog = 6004,
        IncidentSetup = 20525,
        InitialIncidentLog = 20561,

        ResponsibleAction = 20584,
        Observation = 20587,
        Hira = 20588,

        ExternalSafety = 20727,
        SafetyDashboard = 20735,

        InjuryForm = 20753,
        InjuryListing = 20754,
        InjuryDashboard = 20877
    }
    public enum Master
    {
        SiteMaster = 20723,
        /// <summary>
        /// Despite the similar name, Site_Master is its own id, 20747, not an alias of SiteMaster
        /// (20723).
        /// </summary>
        Site_Master = 20747,
    }
    public enum Permit
    {
        PermitSectionMaster = 20564,
        PermitTemplateMaster = 20565,
        WorkerProfile = 20567,
        PermitRequest = 20569,
        ApprovePermit = 20583,
        PermitReport = 20586,
    }

}

public static class MISScreenId
{
    public enum MIS
    {
        HealthIndex = 9092,
        HealthAnalysis = 9094,
        DiagnosisAnalysis = 9103,
        EmployeeDetail = 9106,
        CompareParameter = 9130,
        HealthTracker = 20347,
        HealthTrackerUpdate = 20346,
        HealthTrackerDisplay = 20342,
        DiagnosistrackerImport = 20413,
        DiagnosisTracker = 20353,
        DiagnosisTrackerUser = 20349,
        DiagnosisTrackerOrg = 20348,
        ImportHealthIndexParameter = 20363,
        HealthAnalysisComparison = 20376,
        HealthAnalysisHierarchy = 20378,
        EmployeeHealthAnalysis = 20384,

        EmployeeHealthIndexParameter = 20386,
        ParameterDetails = 20390,
        DiagnosisTrackerEmployee = 20422,
        LocationWiseHealthAnalysis = 20441,
        GradeParameterMapping = 20442,
        DiagnosisSearch = 20448,
        DiagnosisAnalysisNew = 20463,
        ExaminationAll = 20393,
        CompareParameterForAlert = 20476,
        CompareHealthIndex = 20485,
        IndicatorConfiguration = 20486,
        MISDashBoard = 20489,
        CompareDiagnosis = 20499,
        LSDDiagnosisSearch = 20536,
        LSDSearch = 20538,
        LSDDashBoard = 20539,
        /// <summary>
        /// The last three members alias earlier ids: 20342, 20413 and 20384.
        /// </summary>
        DiagnosisTrackerDisplay = HealthTrackerDisplay,
        DiagnosisTrackerTipImport = DiagnosistrackerImport,
        EmployeeHealthAnalysisHierarchy = EmployeeHealthAnalysis

    }

    public enum Master
    {
        HealthIndexParameterMaster = 9091,
        HealthIndexParameter = HealthIndexParameterMaster,
    }

    public enum Report
    {
        MISReport = 9035,
        CustomDiagnosis = 9079,
    }
}

/// <summary>
/// Callers pass a list of IXMLDoc items. The constraint lets an implementation call each item's
/// GetXML and hand itself in, so an item can call CreateNodes again for its own nested lists. One
/// overload appends nodes under parentNode in an XmlDocument; the other writes text into a
/// StringBuilder.
/// </summary>
public interface IGetXML
{
    void CreateNodes<T>(XmlNode parentNode, List<T> tDataList, ref XmlDocument xmlDoc) where T : IXMLDoc;
    void CreateNodes<T>(List<T> tDataList, ref StringBuilder XmlDoc) where T : IXMLDoc;
}

public interface IXMLDoc
{
    /// <summary>
    /// propertyName and parentNode tell the item where its output belongs. The ref parameters let
    /// the callee replace the document or builder instance, and the caller then sees that
    /// replacement.
    /// </summary>
    void GetXML(string propertyName, IGetXML iGetXMLData, XmlNode parentNode, ref XmlDocument xmlDoc);
    void GetXML(string propertyName, IGetXML iGetXMLData, ref StringBuilder xmlDoc);
}

/// <summary>
/// Not marked [Flags] and not powers of two, so OR-ing members gives wrong results: Create | Read
/// is 1 | 2 = 3, which is Update. Value 5 is unused, and default(PermissionType) is 0, which
/// matches no member.
/// </summary>
public enum PermissionType
{
    Create = 1,
    Read = 2,
    Update = 3,
    Delete = 4,
    Print = 6,
    Execute = 7,
    Alert = 8,
    // Names under which 005 asks for the permissions above.
    Add = Create,
    READ = Read,
    CanRead = Read,
    ReadAllowed = Read,
    ReadPermission = Read,
    DELETE = Delete,
    CanDelete = Delete,
    DeleteAllowed = Delete,
    DeletePermission = Delete,
    Edit = Update,
    View = Read,
    Review = Read,
    EditCreate = Create,
    Save = Update,
    Write = Update,
    EditPermission = Update,
    EDIT = Update,
    NEW = Create,
    EXECUTE = Execute,
    Use = Execute,
    isLoad = Read,
    isAdd = Create,
    isModify = Update,
    isDelete = Delete,
    InsertValue = Create,
    create = Create,
    // Names under which the Examination and ExaminationSetup pages ask for them.
    CreateRecord = Create,
    Creation = Create,
    CanCreate = Create,
    CreateNewEntity = Create,
    Deletion = Delete,
    DeleteDataInEditView = Delete,
    ModifyInformation = Update,
    EditDataInEditView = Update,
    /// <summary>
    /// Post and the other negative members get their own values from -101 to -106, so they never
    /// equal any of the base permissions 1 to 8.
    /// </summary>
    Post = -101,
    SuperUser = -102,
    DeleteSessionData = -103,
    Allow = Create,
    UpdateDelete = Update,
    DeleteDocument = Delete,
    CompareDignosis_List = Read,
    Viewable = Read,
    Editable = Update,
    Deletable = Delete,
    Creatable = Create,
    R = Read,
    D = Delete,
    Search = -104,
    AllowEdit = Update,
    Obsolete = Delete,
    Export = -105,
    CreatePermission = Create,
    Reopen = -106,
    AddNewData = Create,
    PrintData = Print,
    ModifyPermission = Update,
    InactivePermission = Delete,
    Views = Read,
}
/// <summary>
/// This enum and OCRExportType both start at 1, so a default value of 0 matches no member in
/// either.
/// </summary>
public enum LLMEnum
{
    OCRReader = 1,
    AiSuggestions = 2,
}

public enum OCRExportType
{
    OnlyExport = 1,
    ExpoerAndValidate = 2,
}

/// <summary>
/// Members without an explicit value count on from the one before. None is 2, so PDF is 3 and
/// Detail is 4, up to H at 11. Inserting a member among them renumbers every later one.
/// default(ReportType) is 0, which is Internal.
/// </summary>
public enum ReportType
{
    Internal = 0,
    External = 1,
    None = 2,
    PDF,
    Detail,
    Default,
    RDLC,
    Report,
    Print,
    PreprintedReport,
    Activity_Certificate,
    H,
    PmrGridViewer = -1,
    Crystal = -2,
    View = -5,
    Tabular = -7,
    /// <summary>
    /// pdf, Pdf and the later PDFReport all alias PDF, so each of them equals 3.
    /// </summary>
    pdf = PDF,
    Pdf = PDF,
    A4 = -21,
    HTML = -22,
    ReportCriteria = -23,
    System = -24,
    Examination = -25,
    OtherExaminationReports = -26,
    QlikView = -33,
    Matrix = -3,
    Standard = -4,
    DevExpress = -6,
    StockInwardRequst = -8,
    MaterialManagement = -9,
    Application = -27,
    PDFReport = PDF,
    Support = -28,
    /// <summary>
    /// ReportType.Landscape is -31 and is unrelated to ReportOrientation.Landscape, which is 1; the
    /// two cannot be compared without casts.
    /// </summary>
    Landscape = -31,
    Normal = -32,
    Document = -29,
    DocumentandAudit = -30,
}

/// <summary>
/// Every extra name maps to 0 or 1. None aliases Portrait, so an unset or default field reads as
/// Portrait and cannot be told apart from an explicit choice of Portrait.
/// </summary>
public enum ReportOrientation
{
    Portrait = 0,
    Landscape = 1,
    Vertical = Portrait,
    P = Portrait,
    Horizontal = Landscape,
    Portarait = Portrait,
    Potrait = Portrait,
    None = Portrait
}
