/*
 * Integer codes and small value structs shared by search and master-data screens. One enum names
 * column types and textual type names, and three enums tie master-list names to numeric ids. Three
 * structs carry a search hit, a sort instruction and a column heading. Nothing here holds state or
 * runs code; callers pass these values around and cast the enums to and from int. The same master
 * name can carry different numbers in different enums (DosageMaster is 1 in MasterScreen but 21 in
 * CommonMasterInActivePermissionCriteria), so a number taken from one enum does not in general
 * identify the same master in another.
 */
namespace LordeFen.Core.Framework.UtilityBE
{
    /// <summary>
    /// Numbering starts at 1, so default(DataTypeEnum), which is 0, is not a named member and
    /// Enum.IsDefined returns false for it.
    /// </summary>
    public enum DataTypeEnum
    {
        /// <summary>
        /// Members 1 to 25 mostly follow SQL Server column type names, but the numbers carry no
        /// grouping by type family: IntDataType is 10 while BigIntDataType is 3, so a range check
        /// on the value cannot pick out the integer types.
        /// </summary>
        DateTimeDataType = 1,
        nVarcharDataType = 2,
        BigIntDataType = 3,
        BinaryDataType = 4,
        BitDataType = 5,
        CharDataType = 6,
        DecimalDataType = 7,
        FloatDataType = 8,
        ImageDataType = 9,
        IntDataType = 10,
        MoneyDataType = 11,
        NCharDataType = 12,
        NTextDataType = 13,
        RealDataType = 14,
        UniqueIdentifierDataType = 15,
        SmallIntDataType = 16,
        SmallMoneyDataType = 17,
        TextDataType = 18,
        TimestampDataType = 19,
        TinyIntDataType = 20,
        VarBinaryDataType = 21,
        VarCharDataType = 22,
        VariantDataType = 23,
        BlobDataType = 24,
        XmlDataType = 25,
        // Data type names that CommonSearchDB writes into search definitions.
        STRING_DATETIME = 26,
        STRING_CURRENCYIMPLICIT = 27,
        STRING_VARCHAR = 28,
        STRING_INT32 = 29,
        STRING_FLOAT = 30,
        STRING_BOOLEAN = 31,
        STRING_CURRENCYEXPLICIT = 32,
        STRING_TIME = 33,
        STRING_INT16 = 34,
        STRING_XML = 35,
        STRING_INT8 = 36,
        STRING_BLOB = 37,
        STRING_STR255 = 38,
        /// <summary>
        /// STRING_TEXT is the highest code; any int above 39 or below 1 still casts to this enum
        /// without error but matches no member.
        /// </summary>
        STRING_TEXT = 39
    }

    /// <summary>
    /// Numbers 1 to 23 run without gaps, then FATypeMaster jumps to 33, so a value from 24 to 32
    /// cast to MasterScreen names nothing.
    /// </summary>
    public enum MasterScreen
    {
        /// <summary>
        /// Same-named members of the other master enums use different numbers, so a MasterScreen
        /// value cast to int cannot be handed to them as is.
        /// </summary>
        DosageMaster = 1,
        CautionaryMaster = 2,
        DurationMaster = 3,
        InstructionMaster = 4,
        FrequencyMaster = 5,
        RadiologyTypeMaster = 6,
        RouteMaster = 7,
        ClinicalDepartmentMaster = 8,
        OrganizationDepartmentMaster = 9,
        DoctorActivityTypeMaster = 10,
        AllergyTypeMaster = 11,
        DiagnosisMaster = 12,
        StockItemTypeMaster = 13,
        CodeBlueBolusMaster = 14,
        CodeBlueInfusionMaster = 15,
        ReasonMaster = 16,
        OperationTheaterMaster = 17,
        ServiceItemTypeMaster = 18,
        PublicHolidayTypeMaster = 19,
        MLConversionMaster = 20,
        ResultFormatValueDescriptionMaster = 21,
        SpecimenMaster = 22,
        EmployeeTypeMaster = 23,
        FATypeMaster = 33
    }

    public enum RecordSortOrder
    {
        Ascending = 1,
        /// <summary>
        /// Descending takes 2 implicitly, one past Ascending; an unset field of this type holds 0,
        /// which is neither member.
        /// </summary>
        Descending
    }

    /// <summary>
    /// Value is typed object, so a number or date stored in it is boxed and must be unboxed to its
    /// exact type when read; an int stored there cannot be unboxed straight to long. A default
    /// SearchResult has both names and Value null.
    /// </summary>
    public struct SearchResult
    {
        public string ResultFieldName;
        public string FieldName;
        public object Value;
    }

    /// <summary>
    /// A default SortCriteria has FieldName null and SortBy 0, which is outside RecordSortOrder's
    /// members, so both fields need setting before use.
    /// </summary>
    public struct SortCriteria
    {
        public string FieldName;
        public RecordSortOrder SortBy;
    }

    /// <summary>
    /// Being a struct, each copy taken from a list or variable is independent, so changing a copy's
    /// DisplayName leaves the stored entry unchanged.
    /// </summary>
    public struct CommonSearchHeaderList
    {
        public string ColumnName;
        public string DisplayName;
    }

    /// <summary>
    /// Values are not in numeric order and ranges interleave: HabitTypeMaster 57 comes after
    /// StockItemTypeMaster 63. Checking membership therefore needs Enum.IsDefined or the names, not
    /// bounds.
    /// </summary>
    public enum CommonMasterInActivePermissionCriteria
    {

        ServiceItemTypeMaster = 4,
        ServiceMainGroupMaster = 5,
        OrganizationDepartmentMaster=11,
        ClinicalDepartmentMaster = 12,
        PublicHolidayTypeMaster = 19,
        ReasonMaster = 20,
        DosageMaster = 21,
        FrequencyMaster = 22,
        DurationMaster = 23,
        InstructionMaster = 24,
        CautionaryMaster = 25,
        RouteMaster = 26,
        DoctorActivityTypeMaster = 32,
        AllergyTypeMaster = 58,
        DiagnosisMaster = 59,
        StockItemTypeMaster = 63,
        HabitTypeMaster = 57,
        CodeBlueBolusMaster = 80,
        CodeBlueInfusionMaster=81,
        OperationTheater = 87,
        RadiologyTypeMaster = 93,
        SpecimenMaster=107,
        ResultFormatValueDescriptionMaster = 110,
        MLConversionMaster=133,
        ImageCategoryMaster = 162,
        StoreLocation=188,
        BinMaster=189,
        StockUOMMaster = 190,
        ItemMainGroupMaster=191,
        /// <summary>
        /// The validation enum names this same 227 FALocationMaster, so a cast between the two
        /// enums changes the name.
        /// </summary>
        AssetManagement_tDepartmentLocation=227,
        FATypeMaster=306,
        HousekeepingLocationMaster=353,
        EmployeeJobTitleMaster = 377,
        DesignationMaster = 408,
        QualificationMaster = 409,
        DesignatedPositionMaster = 20531,
        TrainingMaster = 410,
        SkillMaster = 411,
        PhysicalDeformityMaster = 412,
        BranchMaster = 413,
        LoanMaster = 414,
        ProfessionalMembershipMaster = 415,
        EmployeeTypeMaster=449,
        AwardMaster = 457,
        ShiftMaster = 458,
        StockItemCategoryMaster=3001,
        /// <summary>
        /// FACategoryMaster is 228 here but 3002 in CommonMasterValidationCriteria, where 228 is
        /// named AssetCategoryMaster.
        /// </summary>
        FACategoryMaster = 228,
        FunctionMaster = 470,
        GradeMaster = 472,
        CompanyMaster=5001,
        TargetGroupMaster=5002,
        /// <summary>
        /// LocationMaster and BranchMaster both equal 413. Enum.GetName or ToString on 413 yields
        /// only one of the two names, and a switch over this enum cannot list both as separate
        /// cases.
        /// </summary>
        LocationMaster = 413,

        /// <summary>
        /// ExpenseGroupMaster sits among ids in the thousands but is 6, next to
        /// ServiceMainGroupMaster 5 in value.
        /// </summary>
        ExpenseGroupMaster=6,
        ReimbursementTypeMaster=9016,
        BodyPartMaster=9018,
        TreatmentTypeMaster=20246,
        CauseMaster=9019,
        IncidentTypeMaster=9020,
        TransportationFromOhcMaster=9021,
        Safety_ShiftMaster=9022,
        LegalPointMaster=9023,
        FurtherActionMaster=9024,
        BioMedicalVendorMaster=9037,
        ClaimHospitalMaster=9067,
        ClaimAilmentMaster=9068,
        HealthCounsellingTypeMaster = 9086,
        AuditTypeMaster = 9114,
        AuditReasonMaster = 9113,
        PPEMaster = 1080,
        PolicyMaster = 9066,
        FindingTypeMaster = 9120,
        SeverityMaster = 9121,
        ActionTypeMaster = 9122,
        ActionStatusMaster = 9123,
        VideoTypeMaster=9127,
        ImageTypeMaster=9132,
        DocumentTypeMaster=9138,
        AuditStatusMaster=9139,

        FeeHeadMaster=20020,
        MotherTongueMaster=20037,
        NationalityMaster=20038,
        ActivityTypeMaster=20058,
        LeavingRemarkMaster=20069,
        LeavingProgressMaster=20070,
        LeavingConductMaster=20071,
        LeavingReasonMaster=20072,
        AbsentReasonMaster=20074,
        BookLanguageMaster=20131,
        BookSubjectMaster=20132,
        BookSupplierMaster=20133,
        BookTagMaster=20134,
        BookAuthorMaster=20135,
        BookPublisherMaster=20136,
        BookAgeGroupMaster=20137,
        PrinterMaster=296,
        MachineMaster=297,
        HobbyMaster=20142,
        HostelMaster=20143,
        OccupationMaster=20144,
        BankMaster=20145,
        ReligionMaster=20146,
        HouseMaster=20151,
        ClubMaster=20152,
        PreviousSchoolMaster = 20157,
        DiseaseSystemMaster = 20241,

        /// <summary>
        /// StockIssueType is the last positive id; everything after it is negative.
        /// </summary>
        StockIssueType = 20369,
        // The ids of these navigation-master lists are not in this repository: values below 0 match no menu.
        AerospaceAircrew = -1,
        Age_Calculation = -2,
        AircraftZone = -3,
        AuditTask = -4,
        AvibilityType = -5,
        BUT = -6,
        BusinessUnit = -7,
        ClaimAidMaster = -8,
        ClaimAidMedicalEquipment = -9,
        ClaimAidRequest = -10,
        ClaimAidSpectacleMaster = -11,
        Clinical_Document_Type = -12,
        Communication_Reason = -13,
        Communication_Type = -14,
        CorrectivePreviousAction = -15,
        CorrectivePreviousOffense = -16,
        Culture = -17,
        CurrentOutSource = -18,
        DBT_Module = -19,
        Department = -20,
        DraftType = -21,
        DraftTypeAspNetMenu = -22,
        DraftTypeAspNetSubMenu = -23,
        DraftTypeMenu = -24,
        DraftTypeMenus = -25,
        DraftTypeSubMenu = -26,
        EmployeeTitle = -27,
        EncounterType = -28,
        EstablishmentClaimLimitCFKey = -29,
        Ethinicity = -30,
        EvaluationResult = -31,
        ExpenseClaimAidType = -32,
        FillInType = -33,
        FillInTypeMenu = -34,
        Gender = -35,
        Globalization = -36,
        HACSHPMRegistrationReasonMaster = -37,
        HazardMasterMat = -38,
        IJB_AvalablityCode = -39,
        InclusionExclusionCriteriaMaster = -40,
        InclusionExclusionCriteriaMat = -41,
        IndustryCodes = -42,
        IndustryExposure = -43,
        Institution = -44,
        ItemClass = -45,
        JAHEmploymentType = -46,
        JabIndustryExposure = -47,
        JobDemand = -48,
        JobTitleMaster = -49,
        JobTypeMaster = -50,
        Marital_Status = -51,
        MergeSource = -52,
        Module = -53,
        NotificationAction = -54,
        OphthalQuestionMaster = -55,
        Organisation = -56,
        Outcome = -57,
        ProtectiveDevicesMaster = -58,
        Race = -59,
        RadioGraphs = -60,
        ReferralClosureConclusion = -61,
        ReferralClosureCriteria = -62,
        ReferralInvestigationClosure = -63,
        ReferralLabResults = -64,
        ReferralLabTestFlag = -65,
        ReferralOutcome = -66,
        ReferralStatus = -67,
        Religion = -68,
        ReportFormatType = -69,
        ReportName = -70,
        RiskCriteria = -71,
        SourceType = -72,
        SpectacleGroup = -73,
        StudyMasterCategoryType = -74,
        StudyMasterType = -75,
        SubSpeciality = -76,
        SystemMessage = -77,
        TimeZone = -78,
        TransportType = -79,
        /// <summary>
        /// VisitorAccompaniedby at -80 is the lowest value in the enum.
        /// </summary>
        VisitorAccompaniedby = -80
    }

    /// <summary>
    /// Shares most numbers with CommonMasterInActivePermissionCriteria under the same or shorter
    /// names (Reason here and ReasonMaster there are both 20). A cast between the two keeps the
    /// number and picks up this enum's name. There is no member for 4, so ServiceItemTypeMaster
    /// cast to this enum names nothing.
    /// </summary>
    public enum CommonMasterValidationCriteria
    {

        OrganizationDepartmentMaster=11,
        ClinicalDepartmentMaster = 12,
        PublicHolidayTypeMaster = 19,
        Reason = 20,
        Dosage = 21,
        Frequency = 22,
        Duration = 23,
        Instruction = 24,
        Cautionary = 25,
        Route = 26,
        DoctorActivityTypeMaster = 32,
        AllergyType = 58,
        DiagnosisMaster = 59,
        StockItemTypeMaster = 63,
        HabitTypeMaster = 57,
        CodeBlueBolus = 80,
        CodeBlueInfusion = 81,
        OperationTheater = 87,
        RadiologyTypeMaster = 93,
        SpecimenMaster=107,
        ResultFormatValue=110,
        ImageCategory = 162,
        StoreLocationMaster=188,
        BinMaster=189,
        StoreUOMMaster=190,
        ItemMainGroup=191,
        FALocationMaster=227,
        AssetCategoryMaster=228,
        FATypeMaster=306,
        EmployeeJobTitleMaster=377,
        /// <summary>
        /// This repeats 377 from EmployeeJobTitleMaster, just as StockUOMMaster repeats 190 from
        /// StoreUOMMaster. For each pair Enum.GetName returns one name only, and a switch cannot
        /// case both.
        /// </summary>
        sHrmtEmployeeJobTitleMaster=377,
        DesignationMaster = 408,
        QualificationMaster = 409,
        TrainingMaster = 410,
        SkillMaster = 411,
        PhysicalDeformityMaster = 412,
        BranchMaster = 413,
        LoanMaster = 414,
        ProfessionalMembershipMaster = 415,
        EmployeeTypeMaster=449,
        AwardMaster = 457,
        ShiftMaster = 458,
        StockItemCategoryMaster=3001,
        /// <summary>
        /// FACategoryMaster here takes 3002, next to StockItemCategoryMaster 3001, while 228
        /// belongs to AssetCategoryMaster.
        /// </summary>
        FACategoryMaster=3002,
        FunctionMaster = 470,
        GradeMaster = 472,
        CompanyMaster=5001,
        TargetGroupMaster=5002,
        ExpenseGroupMaster=6,
        ReimbursementTypeMaster=9016,
        BodyPartMaster=9018,
        TreatmentTypeMaster=20246,
        CauseMaster=9019,
        IncidentTypeMaster=9020,
        TransportationFromOhcMaster=9021,
        Safety_ShiftMaster=9022,
        LegalPointMaster=9023,
        FurtherActionMaster=9024,
        BioMedicalVendorMaster=9037,
        PPEMaster=1080,
        ClaimHospitalMaster=9067,
        /// <summary>
        /// KnowledgeHubGroup has no counterpart in CommonMasterInActivePermissionCriteria, so 20504
        /// cast to that enum is an unnamed value.
        /// </summary>
        KnowledgeHubGroup = 20504,
        ClaimAilmentMaster =9068,
        HealthCounsellingTypeMaster=9086,
        AuditTypeMaster = 9114,
        AuditReasonMaster = 9113,
        FindingTypeMaster = 9120,
        SeverityMaster = 9121,
        ActionTypeMaster = 9122,
        ActionStatusMaster = 9123,
        VideoTypeMaster=9127,
        ImageTypeMaster=9132,
        DocumentTypeMaster=9138,
        AuditStatusMaster=9139,

        FeeHeadMaster=20020,
        MotherTongueMaster=20037,
        NationalityMaster=20038,
        ActivityTypeMaster=20058,
        LeavingRemarkMaster=20069,
        LeavingProgressMaster=20070,
        LeavingConductMaster=20071,
        LeavingReasonMaster=20072,
        AbsentReasonMaster=20074,
        BookLanguageMaster=20131,
        BookSubjectMaster=20132,
        BookSupplierMaster=20133,
        BookTagMaster=20134,
        BookAuthorMaster=20135,
        BookPublisherMaster=20136,
        BookAgeGroupMaster=20137,
        PrinterMaster=296,
        MachineMaster=297,
        ServiceMainGroupMaster=5,
        StockUOMMaster=190,
        HobbyMaster=20142,
        HostelMaster=20143,
        OccupationMaster=20144,
        BankMaster=20145,
        ReligionMaster=20146,
        HouseMaster =20151,
        ClubMaster=20152,
        PreviousSchoolMaster=20157,
        DiseaseSystemMaster=20241,
        /// <summary>
        /// DesignatedPositionMaster keeps 20531, the same as in the permission enum, one of the
        /// pairs where both name and number match.
        /// </summary>
        DesignatedPositionMaster=20531,
    }
}
