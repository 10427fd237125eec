/*
 * Declares integer codes for tables, screens, report groups, source documents and small fixed
 * lookups as plain enums, with no behaviour of their own. TableEnum holds table ids. It also has
 * alias members that name another member, so several names resolve to one number, and negative
 * members that form their own run downward from -1. WACDocumentSource takes every value from
 * SourceTypeMasterEnums by cast, so the two stay in step at compile time. The enums are separate
 * types even where numbers or names coincide, so comparing across them needs an explicit cast
 * through int.
 */
using System;

namespace LordeFen.Core.Framework.DatabaseBE
{
    /// <summary>
    /// Starts at 1, so default(GenderMasterEnum), the value of any unassigned field of this type,
    /// is 0 and matches no member. Enum.IsDefined returns false for it, though casting 0 or any
    /// other int to this type still succeeds.
    /// </summary>
    public enum GenderMasterEnum
    {
        Male = 1,
        Female = 2
    }

    /// <summary>
    /// Four contiguous values 1 to 4. As with GenderMasterEnum, 0 and anything above 4 cast without
    /// error but name no member.
    /// </summary>
    public enum MaritalStatusMasterEnum
    {
        Single = 1,
        Married = 2,
        Divorced = 3,
        Widowed = 4
    }

    /// <summary>
    /// Maps table names to numeric ids, in no numeric order. A member written as another member's
    /// name takes that member's number, and several literal entries also share a number. Members
    /// with one number are the same value at runtime: == holds between them, a switch cannot list
    /// both as separate cases, and ToString or Enum.GetName on that value returns one of the names
    /// with no documented choice. Code that turns a value back into a name therefore cannot rely on
    /// which name it gets.
    /// </summary>
    public enum TableEnum
    {
        sHrm_tCsrBenefiterTypeMaster = 20380,
        tEmployeeTypeGroupMaster = 20377,
        tEmployeeSubTypeMaster = 20378,
        sCommon_tClinicMaster = 106,
        sSecurity_tRole = 442,
        Tax_TaxGroupMaster = 453,
        sPayroll_tPayElement = 484,
        /// <summary>
        /// Same value, 482, as sAssetManagement_tDepartmentLocation further down, so the two names
        /// are one enum value.
        /// </summary>
        AssetManagement_tDepartmentLocation = 482,
        Dbt_BedTypeMaster = 176,
        Dbt_WardMaster = 190,
        Dbt_RoomMaster = 189,
        Laboratory_SpecimenMaster = 342,
        Laboratory_ReultFormatValueDecriptionMaster = 333,
        Laboratory_ReultFormatMaster = 332,
        Laboratory_ProfileTetMaster = 329,
        Laboratory_ExternalLaboratoryMaster = 321,
        Radiology_RadiologyTypeMaster = 425,
        Radiology_ProcedureMaster = 424,
        Examination_HabitTypeMaster = 239,
        Examination_AllergyTypeMaster = 216,
        Examination_DiseaseMaster = 3004,
        Common_FrequencyMaster = 121,
        Common_DurationMaster = 113,
        Common_IntructionMaster = 124,
        Common_CautionaryMaster = 101,
        Common_RouteMaster = 146,
        Cwb_SpecialityMaster = 173,
        Ip_StockItemTypeMaster = 261,
        Ip_BinMaster = 255,
        Ip_ItemMainGroupMaster = 257,
        Ip_ItemubGroupMaster = 258,
        Ip_TagMaster = 822,
        Procurement_VendorCategoryMaster = 420,
        Procurement_VendorMaster = 421,
        OrderEntry_ServiceItemTypeMaster = 370,
        OrderEntry_ServiceCategoryMaster = 369,
        OrderEntry_ServiceMaster = 371,
        OrderEntry_ServiceAccountMaster = 368,
        OrderEntry_DebtorGroupMaster = 356,
        /// <summary>
        /// The smallest positive ids are here, at 1 and 2. No member is 0, so default(TableEnum)
        /// matches no member.
        /// </summary>
        Accounting_AccountGroupMaster = 1,
        Accounting_AccountMaster = 2,
        FinanceCommon_CreditCardTypeMaster = 193,
        FinanceCommon_CurrencyMaster = 194,
        AccountProceing_AccountLevelTwo = 14,
        AccountProceing_AccountLevelOne = 12,
        FixedAet_CategoryMaster = 203,
        FixedAet_LocationMaster = 209,
        Tax_AeeeMaster = 450,
        Common_CountryMaster = 109,
        Common_StateMaster = 153,
        Common_CityMaster = 102,
        Common_AreaMaster = 98,
        Common_BirthPlaceMaster = 20018,
        Common_OrganizationDepartmentMaster = 130,
        Common_ClinicalDepartmentMaster = 103,
        Common_EmployeeMaster = 118,
        Common_PublicHolidayTypeMaster = 135,
        Common_ClinicalUomMaster = 104,
        sFinanceCommon_tStockUomMaster = 202,
        Ip_tStockItemMaster = 259,
        Procurement_tPurchaseOrderDetail = 404,
        FixedAsset_tTypeMaster=464,
        Hk_tCommonAreaMaster=465,
        sDiet_tFoodItemMaster=466,
        sHrm_tEmployeeDesignationMaster=469,
        sHrm_tQualificationMaster=470,
        sHrm_tDesignatedPositionMaster=20371,
        /// <summary>
        /// Shares 3010 with sHrm_tCompanyMaster further down.
        /// </summary>
        sHrm_tEmployeeCompanyMaster=3010,
        /// <summary>
        /// Shares 9086 with sSupport_tHealthCounsellingTypeMaster.
        /// </summary>
        sHrm_tEmployeeConnectTypeMaster=9086,
        sHrm_tTargetGroupMaster=3019,
        sHrm_tTrainingMaster=471,
        sHrm_tSkillMaster=472,
        sHrm_tPhysicalDeformityMaster = 473,
        sHrm_tStateTaxMaster = 474,
        sHrm_tLoanMaster = 475,
        sHrm_tProfessionalMembershipMaster = 476,
        /// <summary>
        /// 483 is also the value of sHrm_GradeMaster.
        /// </summary>
        sHrm_tEmployeeGradeMaster = 483,
        /// <summary>
        /// 479 is also the value of sHk_tShiftMaster, so those two names are one value.
        /// </summary>
        sHrm_tEmployeeStateTaxMaster = 479,
        sHrm_tEmployeeJobTitleMaster = 480,
        sHrm_tEmployeeTypeMaster = 478,
        Consignment_tItemMaster = 487,
        sCssd_tSetDefinitionMaster = 467,
        sCssd_tSetDetail = 477,
        /// <summary>
        /// Same 482 as AssetManagement_tDepartmentLocation above.
        /// </summary>
        sAssetManagement_tDepartmentLocation = 482,
        sOt_tOperationTheaterMaster = 383,
        sCssd_tSetMaster = 485,
        /// <summary>
        /// Same 479 as sHrm_tEmployeeStateTaxMaster.
        /// </summary>
        sHk_tShiftMaster = 479,
        FixedAsset_tFixedAssetMaster = 206,
        sCommon_tOrganizationDepartmentMapping = 486,
        sCommon_tReasonMaster=138,
        sCommon_tFirstAidMaster=3012,
        sHrm_tEmployeeLocationMaster = 488,
        Ip_StockItemCategoryMaster = 3001,
        Ip_StoreLocationMaster = 3002,
        sCommon_tFunctionMaster = 1002,
        sExamination_GeneralExaminationTemplateMaster = 236,
        sExamination_tSubTypeMaster = 1003,
        sOrderEntry_tTestMaster = 3007,
        sOrderEntry_tServiceMainGroupMaster = 3009,
        sHrm_tCsrBenefiterMaster = 3011,
        sExamination_tSetupMaster=3014,

        sConfig_tMachineMaster = 463,
        sConfig_tPrinterMaster = 462,
        /// <summary>
        /// Same 483 as sHrm_tEmployeeGradeMaster.
        /// </summary>
        sHrm_GradeMaster = 483,
        sExamination_tDrugInstructionMaster = 24,
        sExamination_tExaminationTemplate = 231,
        sCommon_tLocationMaster = 3013,
        sAccounting_tExpenseGroupMaster = 3008,
        sAccounting_tExpenseSubGroupMaster=20370,
        sCommon_tDepartmentGroupMaster=1001,
        sCwb_tDoctorActivityTypeMaster=169,
        sOrderEntry_tServiceSubGroupMaster = 3017,
        sBi_tAudit = 9111,
        sAlert_tExternalRecipientMaster = 9015,
        sAccounting_tReimbursementTypeMaster = 9016,
        sSafety_tBodyPartMaster = 9018,
        sSafety_tCauseMaster = 9025,
        sSafety_tIncidentTypeMaster = 9020,
        sSafety_tTransportationToOhcMaster = 9021,
        sSafety_tShiftMaster = 9022,
        sSafety_tLegalPointMaster = 9023,
        sSafety_tFurtherActionMaster = 9024,
        sOrderEntry_tListValueTypeMaster = 9026,
        sSupport_tBioMedicalVendorMaster = 9027,
        sSupport_tClaimHospitalMaster = 9028,
        sSupport_tClaimAilmentMaster = 9029,
        sExamination_tAccidentLog = 9030,
        sIncident_tAccident = 9031,
        /// <summary>
        /// Same 9086 as sHrm_tEmployeeConnectTypeMaster.
        /// </summary>
        sSupport_tHealthCounsellingTypeMaster = 9086,
        sBi_tQuestionAnswerTypeMaster = 9105,
        sBi_tAuditTypeMaster = 9114,
        sBi_tAuditReasonMaster = 9113,
        sBi_tFinding = 9115,
        sExamination_tPPEMaster = 3003,
        sSupport_tPolicyMaster =9120,
        sBi_tQuestionnairesMaster=9100,
        sBi_tQuestionMainGroupMaster=9002,
        sBi_tQuestionSubGroupMaster=9001,
        sBi_tQuestionMaster=9103,
        sSupport_tAmbulanceMaster=9090,
        /// <summary>
        /// 20366 is also the value of sHrm_tVerticalMaster.
        /// </summary>
        sSupport_tVehicleMaster=20366,
        sBi_tFindingTypeMaster=9116,
        sBi_tSeverityMaster=9117,
        sBi_tActionTypeMaster=9118,
        sBi_tActionStatusMaster=9119,
        sSupport_tVideoTypeMaster=9121,
        sSupport_tImageTypeMaster=9122,
        sBi_tDocumentTypeMaster=9123,
        sBi_tAuditStatusMaster=9124,
        sSetup_tOrganizationMaster=20001,
        sSetup_tDepartmentMaster=20002,
        sSetup_tClassMaster=20003,
        sSetup_tDivisionMaster=20004,
        sSetup_tTermMaster=20005,
        sSetup_tSubjectMaster=20006,
        sSetup_tBatchMaster=20007,
        sStudent_tStudentMaster=20009,
        sStudent_tAcademic=20010,
        sStudent_tStudentFamily=20011,
        sFee_tFeeHeadMaster=20020,
        sFee_tChargeCategoryMaster=20028,
        sFee_tChargeMaster=20029,
        sFee_tChargeReceipt=20030,
        sFee_tChargeReceiptDetail=20031,
        sCommon_tMotherTongueMaster=20037,
        sCommon_tNationalityMaster=20038,
        /// <summary>
        /// 20036, like the 20040 of sTransport_tVehicleMaster, equals a member of
        /// TransportScreenId.Transport (BusRouteMaster and VehicleMaster). The enums are distinct
        /// types, so matching one against the other takes a cast through int, e.g.
        /// (int)TableEnum.sTransport_tBusRouteMaster ==
        /// (int)TransportScreenId.Transport.BusRouteMaster.
        /// </summary>
        sTransport_tBusRouteMaster=20036,
        sTransport_tBusRouteDestinationMaster=20035,
        sAssessment_tGradeSetMaster=20034,
        sAssessment_tLevelSetMaster=20047,
        sAssessment_tRankSetMaster=20048,
        sTransport_tVehicleMaster=20040,
        sHostel_tHostelMaster=20043,
        sHostel_tRoomMaster=20044,
        sActivity_tEventSchedule=20056,
        sActivity_tActivityTypeMaster=20058,
        sActivity_tActivity=20059,
        sCertificate_tBonafide=20061,
        sCertificate_tFirstTrial=20064,
        sCertificate_tLeaving=20066,
        sCertificate_tLeavingRemarkMaster=20069,
        sCertificate_tLeavingProgressMaster=20070,
        sCertificate_tLeavingConductMaster=20071,
        sCertificate_tLeavingReasonMaster=20072,
        sAttendance_tAbsentReasonMaster=20074,
        sAssessment_tFAGroupMaster=20076,
        sAssessment_tCSGroupMaster=20078,
        sAssessment_tCCEFAIndicator=20081,
        sAdmission_tAdmissionForm=20079,
        sAdmission_tAdmissionInquiry=20080,
        sAssessment_tCCECSIndicator=20082,
        sAssessment_tCCEFASubject=20084,
        sCommunication_tCircular=20086,
        sAssessment_tCCECSClass=20087,
        sAssessment_tCCECSScore=20090,
        sCommunication_tCircularView=20091,
        sAssessment_tCCEFAScore=20092,
        sCommunication_tAssignment=20094,
        sCommunication_tAssignmentView=20095,

        sCommunication_tBlogComment=20099,
        sCommunication_tBlog=20100,
        sFee_tFeeMaster=20101,
        sFee_tReceiptBookMaster=20102,
        sFee_tFeeCategoryMaster = 20103,
        sCommunication_tBehaviourTypeMaster=20104,
        sCommunication_tQueryCategoryMaster=20105,
        sCommunication_tNewsComment=20106,
        sCommunication_tNews=20107,
        sCommunication_tDiscussionComment=20111,
        sCommunication_tDiscussionGroup=20112,
        sCommunication_tPoll=20115,
        sLibrary_tBookMaster=20119,
        sLibrary_tBookLanguageMaster=20131,
        sLibrary_tBookSubjectMaster=20132,
        sLibrary_tBookSupplierMaster=20133,
        sLibrary_tBookTagMaster=20134,
        sExamination_tGeneralTemplateMaster=9125,
        sExamination_tGeneralTemplateParameter=9126,
        sLibrary_tBookAuthorMaster=20135,
        sLibrary_tBookPublisherMaster=20136,
        sLibrary_tBookAgeGroupMaster=20137,
        sCommon_tHobbyMaster=20142,
        sCommon_tHostelMaster=20143,
        sCommon_tOccupationMaster=20144,
        sFinanceCommon_tBankMaster=20145,
        sCommon_tReligionMaster=20146,
        sStudent_tStudentCustomSearch=20147,
        sHrm_tEmployeeCustomSearch=10117,
        sActivity_tHouseMaster=20151,
        sActivity_tClubMaster=20152,
        sEExam_tDataSubjectMaster=20153,
        sEExam_tDataTopicMaster=20154,
        sCommon_tPreviousSchoolMaster=20157,
        sEExam_tTestMaster=20158,
        sAccounting_tLedgerGroupMaster=20159,
        sAccounting_tAccountingYearMaster=20160,
        sAttendance_tSubjectBatch=20162,
        sSupport_tContactTypeMaster=20163,
        sActivity_tPlacement=20164,
        sAlert_tCustomTemplateMaster=20165,
        sExamination_tDiseaseMaster=20166,
        sCommon_tLocationMainGroupMaster=20167,
        sCommon_tLocationSubGroupMaster=20375,
        sProcurement_tOtherStockLocationMaster=20354,
        sHrm_tWorkLocationMaster=20376,
        sHrm_tSectorMaster=20365,
        /// <summary>
        /// Same 20366 as sSupport_tVehicleMaster.
        /// </summary>
        sHrm_tVerticalMaster=20366,
        sHrm_tCompanyGroupMaster=20367,
        sHrm_tCompanyMaster=3010,
        sSupport_tWellnessBeneficiaryTypeMaster=20362,
        sSupport_tWellnessActivityBeneficiary=20364,
        sExamination_tDiseaseSystemMaster = 20413,
        sHrm_tEmployeeLegalEntitymaster = 20369,
        sAppointment_tTimeSlotMaster = 20372,
        sSupport_tVaccineLog = 20373,
        sAppointment_tTimeSlotSetup = 20374,
        sHrm_tEmployeeTypeGroupMaster=20379,
        sProcurement_tSstockIssueTypeMaster=20411,
        sSupport_tDocumentTypeMaster=20381,
        sSupport_tVersionTypeMaster=20382,
        sSupport_tHealthSurveyMaster=20383,
        sPermit_tPermitSectionMaster=20385,
        sPermit_tPermitTemplateMaster=20386,
        sSupport_tFoodGroupMaster=20387,
        sSupport_tMealMaster=20388,
        sSupport_tDietPlannerMaster=20389,
        sSupport_tCheckItemMaster=20391,
        sSupport_tCheckItemGroupMaster=20390,
        sHealth_tHealthLibraryTypeMaster=20394,
        sHealth_tHealthLibraryTagMaster=20395,
        sHealth_tHealthLibraryCategoryMaster=20396,
        sHealth_tHealthLibrarySubCategoryMaster=20397,
        sCanteen_tEmployeeHygieneParameterMaster = 20400,
        sCanteen_tCheckingParameterMaster = 20401,
        sCanteen_tCheckingParameterItemMaster = 20402,
        sAssetManagement_tAssetMaster = 20404,
        sSupport_tProviderTypeMaster = 20405,
        sSupport_tProviderMaster = 20406,
        sSupport_tHealthPackageTypeMaster = 20407,
        sSupport_tFeedbackMaster = 20408,
        sAlert_tNotificationGroupMaster = 20409,
        sHrm_tCsrBenefiterSubGroupMaster=20412,




        sHrm_tNationalityMaster = 20419,
        sSupport_tAmbulanceAssetCategory = 20420,
        /// <summary>
        /// Values jump here to the 24xxx range, while the entries further down return to
        /// 20414–20418 before reaching 24031–24033. Order in the list carries no meaning; only the
        /// assigned numbers do.
        /// </summary>
        sSafety_tHiraInjuryType = 24022,
        sSafety_tCheckItemMaster = 24024,
        sSafety_tIncidentSubTypeMaster=24025,
        sSupport_tCalenderEventTypeMaster=24026,
        sSupport_tCalenderEventMaster=24027,
        sSupport_tGroupEmployeeMaster=24028,
        sHealth_tMediclaimCardManagement=24029,
        sExamination_tCustomIncident=24030,
        
        sSafety_tHiraClassificationsMaster = 20414,
        sSafety_tHiraSubClassificationsMaster = 20415,
        sBi_vAuditLocation = 20416,
        sHrm_tTrainingTypeMaster = 20417,
        sSafety_tIncidentReportTypeMaster = 20418,
        sSupport_tTripType=24031,
        sSupport_tDriverMaster=24032,
        sSupport_tValidationRequestTypeMaster=24033,

         /// <summary>
         /// These four values, 24035 to 24038, are what the wellness aliases below resolve to; for
         /// example, mstWellnessVisitPurpose and tWellnessVisitPurposeMaster both give 24038.
         /// </summary>
         sWellness_tWellnessActivityCategoryMaster = 24035,
         sWellness_tWellnessActivityTaskMaster = 24036,
         sWellness_tWellnessActivityMaster = 24037,
         sWellness_tWellnessVisitPurposeMaster = 24038,
        // Names under which 005 reads tables listed above.
        AmbulaceAssetCategory = sSupport_tAmbulanceAssetCategory,
        /// <summary>
        /// An alias written as another member's name is a compile-time copy of that value, so
        /// CheckItemMaster and tCheckItemMaster both become 20391. Renumbering the target moves
        /// every alias with it, while rewriting an alias as a literal would detach it.
        /// </summary>
        CheckItemMaster = sSupport_tCheckItemMaster,
        tCheckItemMaster = sSupport_tCheckItemMaster,
        DriverMaster = sSupport_tDriverMaster,
        HealthPackageTypeMaster = sSupport_tHealthPackageTypeMaster,
        IncidentSubTypeMasterId = sSafety_tIncidentSubTypeMaster,
        Med_FeedbackMaster = sSupport_tFeedbackMaster,
        ProviderTypeMaster = sSupport_tProviderTypeMaster,
        TProviderMaster = sSupport_tProviderMaster,
        /// <summary>
        /// Truck resolves to 24031, the value of sSupport_tTripType.
        /// </summary>
        Truck = sSupport_tTripType,
        ValidationRequestTypeMaster = sSupport_tValidationRequestTypeMaster,
        mstWellnessVisitPurpose = sWellness_tWellnessVisitPurposeMaster,
        tWellnessVisitPurposeMaster = sWellness_tWellnessVisitPurposeMaster,
        tClassificationMaster = sSafety_tHiraClassificationsMaster,
        /// <summary>
        /// Resolves to 20412 through sHrm_tCsrBenefiterSubGroupMaster.
        /// </summary>
        tCsrBenifitSubGroupMaster = sHrm_tCsrBenefiterSubGroupMaster,
        tGroupEmployeeMaster = sSupport_tGroupEmployeeMaster,
        tNationalityMaster = sHrm_tNationalityMaster,
        tTrainingTypeMaster = sHrm_tTrainingTypeMaster,
        thiraSubClassification = sSafety_tHiraSubClassificationsMaster,
        // The ids of these tables are not in this repository: values below 0 match no table.
        mstWellnessVisitSubPurpose = -1,
        sLordeFen_Daily = -2,
        WellnessRoleMaster = -3,
        Fdf_FoodMacroNutrients = -4,
        /// <summary>
        /// Resolves to -1 through mstWellnessVisitSubPurpose, so the two names are one value and a
        /// comparison against either matches both.
        /// </summary>
        WellnessVisitSubPurposeMaster = mstWellnessVisitSubPurpose,
        /// <summary>
        /// The aliases from here also point at the early Common_ entries: tCityMaster is 102,
        /// Countries 109 and tStateMaster 153.
        /// </summary>
        tCityMaster = Common_CityMaster,
        Countries = Common_CountryMaster,
        /// <summary>
        /// A third name for 20406, alongside sSupport_tProviderMaster and TProviderMaster.
        /// </summary>
        select_providermaster = sSupport_tProviderMaster,
        RoleSchemaObject = sSecurity_tRole,
        LocationMainGroupMaster = sCommon_tLocationMainGroupMaster,
        OrganizationDepartmentMaster = Common_OrganizationDepartmentMaster,
        ReasonMaster_REASON = sCommon_tReasonMaster,
        TableEnumValue_Master_tLocationMaster = sCommon_tLocationMaster,
        tStateMaster = Common_StateMaster,
        sCommonAreaMaster = Common_AreaMaster,
        LocationSubGroupMaster = sCommon_tLocationSubGroupMaster,
        tLocationMaster = sCommon_tLocationMaster,
        /// <summary>
        /// DoctorDetail resolves to 106, the value of sCommon_tClinicMaster.
        /// </summary>
        DoctorDetail = sCommon_tClinicMaster,
        // Names under which the Examination pages read tables listed above.
        DiseaseMaster = sExamination_tDiseaseMaster,
        GeneralTemplateMaster = sExamination_tGeneralTemplateMaster,
        SubTypeMaster = sExamination_tSubTypeMaster,
        /// <summary>
        /// Continues the negative run from -4. The negatives are -1 to -4 above, -5 to -7 in this
        /// block and -8 to -88 below, each used once, so a new member that must stay distinct from
        /// all others needs -89 or lower.
        /// </summary>
        sSupport_tAffiliatedDoctorMaster = -5,
        sAccounting_tExpense = -6,
        WellnessActivityMaster = sWellness_tWellnessActivityMaster,
        sHrm_tEmployeeGroupMaster = -7,
        // Tables that the navigation masters check; their ids are not in this repository.
        Age_Calculation = -8,
        ClaimAidMaster = -9,
        ClaimAidMedicalEquipment = -10,
        ClaimAidRequest = -11,
        ClaimAidSpectacleMaster = -12,
        CommunicationType = -13,
        CorrectivePreviousActionMaster = -14,
        CorrectivePreviousOffense = -15,
        Culture = -16,
        DBT_Module = -17,
        Department = -18,
        EncounterType = -19,
        Ethnicity = -20,
        /// <summary>
        /// Gender here is -21, and MaritalStatus below is -51. They are TableEnum members with no
        /// link to GenderMasterEnum or MaritalStatusMasterEnum, whose values start at 1.
        /// </summary>
        Gender = -21,
        Globalization = -22,
        HACSBenefitsSpectacleGroup = -23,
        HACSBusinessUnit = -24,
        HACSClaimHospitalMaster = -25,
        HACSDSLookupTransportType = -26,
        HACSDSRiskCriteria = -27,
        HACSHPMRegistrationReasonMaster = -28,
        HACSLookUpImmunisation = -29,
        HACSLookUpRadiology = -30,
        HACSProPersonMedSubSpecialtyMaster = -31,
        HACSRefTransportOutsource = -32,
        IJB_AvailabilityTypeMaint = -33,
        IMSAuditReasons = -34,
        IMSEvaluationResult = -35,
        IMSFillInTypeMenu = -36,
        IMSFillInTypes = -37,
        IMSRefAuditTemplets = -38,
        IMSRefClaimLimitCFKey = -39,
        IndustryCodes = -40,
        Institution = -41,
        ItemClassMaster = -42,
        JAHEmploymentType = -43,
        JabAirCraftZone = -44,
        JabAirCrewMissionCriteria = -45,
        JabExposureLighting = -46,
        JabIndustryExposure = -47,
        JabJobTitleMaster = -48,
        JabJobTypeMaster = -49,
        ManualReportsAutomation = -50,
        MaritalStatus = -51,
        MenOphthalVisionQuestionMaster = -52,
        MergeSource = -53,
        Module = -54,
        NotificationAction = -55,
        OPMProviderAvailability = -56,
        OPMRefSystemMessage = -57,
        OPSExpenseClaimAidType = -58,
        Organization = -59,
        OutcomeMaster = -60,
        ProApplicant = -61,
        Race = -62,
        RegApplicantLabTestFlag = -63,
        RegApplicantLabTestResult = -64,
        RegHazardMasterMat = -65,
        RegInclusionExclusionCriteriaMaster = -66,
        RegInclusionExclusionCriteriaMat = -67,
        RegIndustryExposure = -68,
        RegReferralInvestClsrConclusion = -69,
        RegReferralInvestClsrCriteria = -70,
        RegReferralOutcome = -71,
        RegReferralStatus = -72,
        RegReportingFormatType = -73,
        RegReportingHOD = -74,
        RegReportingReportType = -75,
        RegReportingTempleteAspNet = -76,
        RegReportingTempleteSubAspNet = -77,
        RegSpEntrySheetSubType = -78,
        RegSpEntrySheetType = -79,
        RegSpiroFunctionGrading = -80,
        Religion = -81,
        SourceType = -82,
        SourceTypeMaster = -83,
        StudyMasterCategoryType = -84,
        StudyMasterType = -85,
        TimeZone = -86,
        VisitTypeMaster = -87,
        VisitorAccompaniedby = -88,
        /// <summary>
        /// The closing aliases resolve to 20383, 20404 and 9103 through the members they name. C#
        /// allows the trailing comma after the last member.
        /// </summary>
        tHealthSurveyTemplateMaster = sSupport_tHealthSurveyMaster,
        em_AssetMaster = sAssetManagement_tAssetMaster,
        QuestionMaster = sBi_tQuestionMaster,
    }

    /// <summary>
    /// Small screen ids, listed out of numeric order; EmployeeJobTitleMaster and
    /// sHrmtEmployeeJobTitleMaster are both 377 and so one value. Most numbers match
    /// CommonMasterActiveInActive members with similar names: Reason 20, Dosage 21 through Route
    /// 26, the departments 11 and 12, 19, Diagnosis 59 and 449. The two enums are separate types,
    /// so using one where the other is expected needs (CommonMasterActiveInActive)(int)value.
    /// </summary>
    public enum ScreenMasterEnum
    {   
        Reason=20,
        ImageCategory=162,
        Dosage=21,
        Frequency=22,
        Duration=23,
        Instruction=24,   
    	Cautionary=25,
        Route=26,
        OrganizationDepartmentMaster=11,
        ClinicalDepartmentMaster=12,
        PublicHolidayTypeMaster=19,
        DiagnosisMaster = 59,
        DesignationMaster = 408,
        QualificationMaster = 409,
        BranchMaster = 413,
        EmployeeJobTitleMaster = 377,
        sHkEmployeeTypeMaster = 449,
        sHrmtEmployeeJobTitleMaster = 377,
    }

    /// <summary>
    /// Report group numbers run 1 to 30, then 34 to 41; 31 to 33 are unassigned. Casting one of
    /// those ints gives a value that Enum.IsDefined rejects and that ToString prints as the bare
    /// number.
    /// </summary>
    public enum ReportGroup
    {
        TestReport=1,
        PersonalDetailReport=2,
        ClinicalExaminationReport=3,
        ComplainceReport=4,
        PulmonaryReport=5,
        HearingReport=6,
        VisionReport=7,
        DiagnosisReport=8,
        ExaminationStatusReport=9,
        CaseReport=10,
        CsrReport=11,
        ReferralList=12,
        DoctorScheduleReport=13,
        StockReport=14,
        StockTransactionReport=15,
        StockCosumptionReport=16,
        PurchaseOrderListing=17,
        GoodsReceiptNoteListing=18,
        GoodsReturnNoteListing=19,
        CostReport=20,
        AssetManagementReport=21,
        EmployeeList=22,
        MISReport=23,
        ClaimAnalysis=24,
        ExaminationAnalysis=25,
        FirstAidReport=26,
        ServiceCostAnalysis=27,
        HealthCounselling=28,
        Expense=29,    
        Reimbursement=30,
        OtherStockConsumptionReport=34,
        StockRegisterReport=35,
        StockIssueReport=36,
        CanteenReport=37,
        EmployeeListLocationWise=38,
        ArchivedCaseReports=39,
        TestList=40,
        InjuriesReports=41,
    }
    /// <summary>
    /// Repeats ReportGroup name for name and number for number, but as a distinct type, so a
    /// ReportGroup cannot be assigned to it directly. Converting goes through int and lands on the
    /// matching member; for example, (ReporGroup)(int)ReportGroup.CanteenReport is
    /// ReporGroup.CanteenReport, 37. A member added to one enum but not the other breaks that
    /// one-to-one match.
    /// </summary>
    public enum ReporGroup
    {
        TestReport = 1,
        PersonalDetailReport = 2,
        ClinicalExaminationReport = 3,
        ComplainceReport = 4,
        PulmonaryReport = 5,
        HearingReport = 6,
        VisionReport = 7,
        DiagnosisReport = 8,
        ExaminationStatusReport = 9,
        CaseReport = 10,
        CsrReport = 11,
        ReferralList = 12,
        DoctorScheduleReport = 13,
        StockReport = 14,
        StockTransactionReport = 15,
        StockCosumptionReport = 16,
        PurchaseOrderListing = 17,
        GoodsReceiptNoteListing = 18,
        GoodsReturnNoteListing = 19,
        CostReport = 20,
        AssetManagementReport = 21,
        EmployeeList = 22,
        MISReport = 23,
        ClaimAnalysis = 24,
        ExaminationAnalysis = 25,
        FirstAidReport = 26,
        ServiceCostAnalysis = 27,
        HealthCounselling = 28,
        Expense = 29,
        Reimbursement = 30,
        OtherStockConsumptionReport = 34,
        StockRegisterReport = 35,
        StockIssueReport = 36,
        CanteenReport = 37,
        EmployeeListLocationWise = 38,
        ArchivedCaseReports = 39,
        TestList = 40,
        InjuriesReports = 41,
    }

    /// <summary>
    /// Numbered 1 to 12 in calendar order, the numbering DateTime.Month uses, so
    /// (MonthMasterEnum)date.Month names the month of a DateTime. 0 and 13 cast without error but
    /// match no member.
    /// </summary>
    public enum MonthMasterEnum
    {
        January = 1,
        February = 2,
        March = 3,
        April = 4,
        May = 5,
        June = 6,
        July = 7,
        August = 8,
        September = 9,
        October = 10,
        November = 11,
        December = 12
    }

    /// <summary>
    /// Two values, 1 and 2; the default 0 matches neither.
    /// </summary>
    public enum RateTypeEnum
    {
        Fixed=1,
        Variable=2
    }
    
    /// <summary>
    /// Five contiguous values, 1 to 5, numbered independently of StatusTypeMasterEnum below, whose
    /// sole member is also 1.
    /// </summary>
    public enum StatusMasterEnum
    {
        Active = 1,
        Suspended = 2,
        Resign = 3,
        Retired = 4,
        Expired = 5
    }
    public enum StatusTypeMasterEnum
    {
        EmployeeStatus = 1
    }
    /// <summary>
    /// Uses 531 to 533, and ParticipantTestStatus below uses 543 to 545. The ranges do not overlap,
    /// and neither enum has a member for 0, so their default value is unnamed.
    /// </summary>
    public enum EExamAnswer
    {
        Attempted = 531,
        NotAttempted = 532,
        Skipped = 533
    }

    public enum ParticipantTestStatus
    {
        NotStarted = 543,
        Started = 544,
        Completed = 545
    }

    /// <summary>
    /// Five values, 1 to 5, so the unassigned default 0 is not a member.
    /// </summary>
    public enum RelationshipMasterEnum
    {
        Father=1,
        Mother=2,
        Son=3,
        Daughter=4,
        Spouse=5
    }

    /// <summary>
    /// Unlike most enums here, 0 is a named member, Default, so an unassigned field of this type
    /// already reads as Default. Values run 1 to 92 without gaps, skip 93 and 94, and continue 95
    /// to 109. They then jump to a 1001–1021 block with 1009 and 1017 unused, a few 2xxx values and
    /// 20241. Names that also appear in TableEnum carry different numbers here: sBi_tAudit is 1018
    /// here but 9111 there, and sCommon_tLocationMaster is 1015 against 3013. A name match across
    /// the two enums therefore says nothing about equal values.
    /// </summary>
    public enum SourceTypeMasterEnums
    {
        Default = 0,
        sRegistration_tPatientMaster = 1,
        sAppointment_tUnregisteredPatient = 2,
        sCommon_tEmployeeMaster = 3,
        sLaboratory_tShortTestMaster = 4,
        sLaboratory_tLongTestMaster = 5,
        sLaboratory_tProfiletMaster = 6,
        sCommon_tRadiologyMaster = 7,
        sCommon_tClinicMaster = 8,
        sCommon_tLaboratoryMaster = 9,
        sIp_tStockItemTypeMaster = 10,
        sHedp_tDiagnosis = 11,
        sHedp_tDiagnosisMaster = 12,
        sHedp_tDiagnosisIcd = 13,
        sHedp_tRadiologyFutureOrder = 14,
        sHedp_tLaboratoryFutureOrder = 15,
        sAppointment_tAppointment = 16,
        sHedp_tIcdMaster = 17,
        sHedp_tSubIcdMaster = 18,
        sRadiology_tOrderDetail = 19,
        sLaboratory_tOrderDetail = 20,
        sOrderEntry_tCorporateMaster = 21,
        sCollection_tCollection = 22,
        sNotes_tCreditNote = 23,
        sOrderEntry_tServiceItemTypeMaster = 24,
        sOrderEntry_tServiceMaster = 25,
        sOrderEntry_tOrderEntry = 26,
        sCollection_tRefund = 27,
        sRegistration_tRegistration = 28,
        sNotes_tDebitNote = 29,
        sOrderEntry_tBilling = 30,
        sNotes_tCreditNoteDetail = 31,
        sNotes_tDebitNoteDetail = 32,
        sOrderEntry_tBillingDetail = 33,
        sIp_tStockItemMaster = 34,
        sIp_tItemMainGroupMaster = 35,
        sPharmacy_tPointOfSale = 36,
        sPharmacy_tPointOfSaleDetail = 37,
        sPharmacy_tDispense = 38,
        sProcurement_tVendorMaster = 39,
        sAccountsPayable_tPurchaseInvoiceItem = 40,
        sAccountsPayable_tPurchaseInvoiceService = 41,
        sAccountsPayable_tPurchaseDebitNoteService = 42,
        sAccountsPayable_tFixedAssetInvoice = 43,
        sAccountsPayable_tFixedAssetDebitNote = 44,
        sTax_tTdsExpenseMaster = 45,
        sProcurement_tGoodsReceiptNoteBatch = 46,
        sProcurement_tGoodsReceiptNoteReturnBatch = 47,
        sPharmacy_tDispenseBatch = 48,
        sPharmacy_tPointOfSaleBatch = 49,
        sProcurement_tStockAdjustmentDetail = 50,
        sProcurement_tStockIssueBatch = 51,
        sProcurement_tStockTransferBatch = 52,
        sAccountsPayable_tPurchaseCreditNoteService = 53,
        sAccountsPayable_tFixedAssetCreditNote = 54,
        sAccountsPayable_tPurchaseCreditNoteItem = 55,
        sAccountsPayable_tFixedAssetInvoiceDetail = 56,
        sAccountsPayable_tFixedAssetDebitNoteDetail = 57,
        sAccountsPayable_tFixedAssetCreditNoteDetail = 58,
        sFixedAsset_tWriteOffDetail = 59,
        sFixedAsset_tJournalVoucherDetail = 60,
        sFixedAsset_tJournalVoucher = 61,
        sProcurement_tGoodsReceiptNoteDetail = 62,
        sProcurement_tGoodsReceiptNoteReturnDetail = 63,
        sProcurement_tStockIssueDetail = 64,
        sOrderEntry_tOrderEntryBatch = 65,
        sAccountsPayable_tPurchaseCreditNoteItemDetail = 66,
        sCash_tDeposit = 67,
        sCash_tDepositByChequeDetail = 68,
        sCash_tPaymentVoucher = 69,
        sCash_tPaymentVoucherDetail = 70,
        sAccountsPayable_tPurchaseDebitNoteServiceDetail = 71,
        sAccountsPayable_tPurchaseCreditNoteServiceDetail = 72,
        sFixedAsset_tWriteOff = 73,
        sCash_tJournalVoucherDetail = 74,
        sAccountsPayable_tPurchaseInvoiceServiceDetail = 75,
        sCash_tReceiptVoucher = 76,
        sCash_tReceiptVoucherDetail = 77,
        sFixedAsset_tFixedAssetDepreciation = 78,
        sAccountProcessing_tFinanceYear = 79,
        sAccountsPayable_tPurchaseInvoiceItemDetail = 80,
        sFixedAsset_tFixedAssetMaster = 81,
        sFixedAsset_tTypeMaster = 82,
        sCssd_tSetMaster = 83,
        sOrderEntry_tDailyAutomaticOrderEntry = 84,
        sCssd_tSetDefinitionMaster = 85,
        sCssd_tRequest = 86,
        sCssd_tDispatch = 87,
        sProcurement_tStockBatch = 88,
        sConsignment_tconsignmentbatch = 89,
        sConsignment_tItemMaster = 90,
        sCwb_tDoctorMaster = 91,
        sCwb_tDoctorGroupMaster = 92,
        sHrm_tEmployeeMaster = 95,
        sHrm_tEmployeeGradeMaster = 96,
        sProcurement_tPurchaseOrder = 97,
        sConsignment_tPurchaseOrder = 98,
        sConsignment_tGoodsReceiptNoteDetail = 99,
        sPayroll_tPayCriteriaElement = 100,
        sPayroll_tPFSetup = 101,
        sHedp_tDiagnosisSubIcd = 102,
        sPayroll_tEsiSetup = 103,
        sProcurement_tStockFreezeAdjustmentDetail = 104,
        sPayroll_tProfessionalTaxSetup = 105,
        sPayroll_tBonusSetup = 106,
        sPayroll_tLoanCard = 107,
        sCwb_tDoctorFeeVendorPosting = 108,
        sAccounting_tGeneralLedger = 109,
        sHrm_tEmployeeFamilyDetails = 1001,
        sExamination_tExamination = 1002,
        sAppointment_tRegistration = 1003,
        sExamination_tServiceRequest = 1004,
        sRadiology_tTestRequest = 1005,
        sExamination_tParticipantArea = 1006,
        sExamination_tAreaMaser = 1007,
        sLaboratory_tShortTestRequest = 1008,
        sProcurement_tStockInwardBatch = 1010,
        sExamination_tLetterIssue = 1011,
        sOrderEntry_tIssueReturn = 1012,
        sProcurement_tStockInwardReturn = 1013,
        /// <summary>
        /// 20381 lies outside the 1001–1021 run around it.
        /// </summary>
        sProcurement_tStockIssueReturn = 20381,
        sIp_tStoreLocationMaster = 1014,
        sCommon_tLocationMaster = 1015,
        sCommon_tOrganizationMaster = 1016,
        sSecurity_tUser = 1019,
        sBi_tAudit = 1018,
        sBi_tFinding = 1020,
        sExamination_tEmployeeDocs = 1021,
        sCommunication_tCircular = 2006,
        sCommunication_tAssignment = 2007,
        sLibrary_tBookMaster = 2009,
        sStudent_tAcademic = 2001,
        /// <summary>
        /// 20241 here, while the TableEnum member of the same name is 20413.
        /// </summary>
        sExamination_tDiseaseSystemMaster = 20241,
    }

    /// <summary>
    /// Each member is the int value of a SourceTypeMasterEnums member, cast at compile time, so
    /// renumbering a source member changes the matching member here. A value converts back with
    /// (SourceTypeMasterEnums)(int)x and lands on the member it was built from; for example,
    /// StockIssue is 51, which is sProcurement_tStockIssueBatch. The twelve members take 46–52, 65,
    /// 104, 1010, 1012 and 1013, all distinct.
    /// </summary>
    public enum WACDocumentSource
    {
        GoodsReceiptNote = (int)SourceTypeMasterEnums.sProcurement_tGoodsReceiptNoteBatch,
        GoodsReceiptNoteReturn = (int)SourceTypeMasterEnums.sProcurement_tGoodsReceiptNoteReturnBatch,
        Dispense = (int)SourceTypeMasterEnums.sPharmacy_tDispenseBatch,
        PointOfSale = (int)SourceTypeMasterEnums.sPharmacy_tPointOfSaleBatch,
        StockAdjustment = (int)SourceTypeMasterEnums.sProcurement_tStockAdjustmentDetail,
        StockIssue = (int)SourceTypeMasterEnums.sProcurement_tStockIssueBatch,
        StockTransfer = (int)SourceTypeMasterEnums.sProcurement_tStockTransferBatch,
        OrderEntry = (int)SourceTypeMasterEnums.sOrderEntry_tOrderEntryBatch,
        StockFreezAdjustment = (int)SourceTypeMasterEnums.sProcurement_tStockFreezeAdjustmentDetail,
        StockInward = (int)SourceTypeMasterEnums.sProcurement_tStockInwardBatch,
        /// <summary>
        /// Resolves to 1012 through sOrderEntry_tIssueReturn, so converting it back gives that
        /// member.
        /// </summary>
        StockIssueReturn = (int)SourceTypeMasterEnums.sOrderEntry_tIssueReturn,
        StockInwardReturn = (int)SourceTypeMasterEnums.sProcurement_tStockInwardReturn,

    }
}
