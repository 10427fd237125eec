namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class ClinicalInformationScreenId
    {
        public enum Diagnostic
        {
            /// <summary>
            /// TestMaster is 4. That is a very low number compared with the others in this enum.
            /// </summary>
            TestMaster = 4,
            TestParameter = 4004,
            TestListing = 9002,
            ListValueTypeMaster = 9034,
            TestAnalysis = 9069,
            USerDashBoard = 9099,
            TestParameterMaster = 9135,
            TestParameterUpdate = 20256,
            TestMasterUpdate = 20258,
            ImportTest = 20260,
            ImportClinical = 20276,
            ImportDiseaseMaster = 20373,
            ImportDiseaseSystem = 20372,
            TestReport = 20357,
            ImportHabitHygine = 20396

        }
        /// <summary>
        /// The values are not unique. History has the same value as IncidentListing, and
        /// ExaminationMaster has the same value as DetailedExaminationTemplateMaster. Enum.GetName
        /// and ToString on a duplicated value may return either name.
        /// </summary>
        public enum Examination
        {
            ImageTemplateMaster = 163,
            DoctorServiceFavorite = 61,
            DoctorPrescriptionFavorite = 60,
            CaseReport = 1088,
            DrugInstruction = 24,
            PeriodicExamination = 1000,
            PreEmployeementExamination = 1001,
            PrePlacementExamination = 1002,
            PreRetirementExamination = 1003,
            PostSicknessExamination = 1004,
            ExecutiveExamination = 1005,
            CSRExamination = 1006,
            DiseaseMasater = 1014,
            Personal = 1015,
            HabitHygine = 1016,
            Exposure = 1017,
            General = 1018,
            Cardiovascular = 1019,
            Respiratory = 1031,
            GITrack = 1032,
            Ear = 1033,
            Nose = 1034,
            Throat = 1035,
            Opthalmic = 1025,
            Skin = 1026,
            /// <summary>
            /// Locomotor covers the musculoskeletal system.
            /// </summary>
            Locomotor = 1027, // Musculoskeletal system
            Norvous = 1028,
            Endocrine = 1029,
            GenitorUrinary = 1030,
            GenitalOrganMale = 1036,
            GenitalOrganFemale = 1037,
            HearingAssesment = 1038,
            HearingExamination = 1039,
            Blood = 1040,
            Urine = 1041,
            Pulmonary = 1042,
            Radiology = 1043,
            Cardiac = 1044,

            /// <summary>
            /// Auditory covers hearing and is a different screen from HearingAssesment and
            /// HearingExamination.
            /// </summary>
            Auditory = 1045, // Hearing
            Gynaec = 1046,
            Stool = 1047,
            ExaminationCSREntry = 1048,
            ExaminationExecutiveEntry = 1049,
            ExaminationPeriodicEntry = 1050,
            ExaminationPostSiknessEntry = 1051,
            ExaminationPostAccidentEntry = 9159,
            ExaminationPreEmployeementEntry = 1052,
            ExaminationPrePlacementEntry = 1053,
            ExaminationPreRetirementEntry = 1054,
            /// <summary>
            /// Members marked Advance Search are the history list screens that advanced search
            /// uses.
            /// </summary>
            PersonalHistoryList = 1055, // Advance Search
            HabitHistoryList = 1056, // Advance Search
            CardioVascularHistoryList = 1057, // Advance Search
            RespiratoryHistoryList = 1058, // Advance Search
            BloodHistoryList = 1059, // Advance Search
            PulmonaryHistoryList = 1060, // Advance Search
            StoolHistoryList = 1061, // Advance Search
            UrineHistoryList = 1062, // Advance Search
            Diagnosis = 1063,
            LetterIssue = 1066,
            ExistingDisease = 43,
            Prescription = 42,
            Disease = 44,
            PastHistory = 1068,
            Vital = 1069,
            Unfitlisting = 1071,
            OPD = 1075,
            VitalHistoryList = 1070,
            ExaminationAll = 20252,
            ExaminationMaintenance = 20459,
            ArchiveData = 20471,
            JSONImported = 20505,
            CancelOPD = 20472,
            AutoEmployee = 20495,

            ExaminationEntryALL = 20253,
            OPDEntry = 1076,
            FollowUpAppointment = 1077,
            Visits = 1081,
            Complaint = 1085,
            Other = 1086,
            /// <summary>
            /// Members marked Reports are report screens.
            /// </summary>
            ExaminationListReport = 1087, // Reports
            ExaminationDetailReport = 1097, // Reports
            XRayILO = 1096,
            RadiologyDiagnosisServiceRequest = 45,
            GeneralExamination = 492,
            GeneralExaminationTemplateSetup = 1102,
            GeneralTemplateReport = 1103, // Reports
            TestReport = 1104, // Reports
            CSRList = 1105, // Reports
            ComplianceReport = 1106, // Reports
            Referral = 49,
            ReferralList = 50,
            Allergies = 52,
            ChiefComplaint = 55,
            HEDPMain = 56,
            DetailedExamination = 139,
            DetailedExaminationTemplateMaster = 138,
            Drawing = 48,
            AccidentLog = 1098,
            TestRequest = 9003,
            ServiceResult = 9009,
            ServiceListingResult = 9012,
            ClinicalListingResult = 20409,
            OPDQuick = 9014,
            OPDQuickDetail = 20251,
            DiagnosisUpdate = 9027,
            Referrals = 9029,
            PeriodicFreeze = 9033,
            FullView = 9039,
            PulmonaryReport = 9041,
            AudiometryReport = 9042,
            TestUpdate = 9043,
            VisionReport = 9045,
            DiagnosisReport = 9046,
            ReferralListReport = 9050,
            PulmonaryUpdate = 9063,
            AudiometryUpdate = 9064,
            IncidentListing = 9071,
            /// <summary>
            /// History is 9071, the same as IncidentListing, so a permission given to one also
            /// covers the other.
            /// </summary>
            History = 9071,
            WellEmployee = 9076,
            MisDashboard = 20389,
            MISExaminationDashboard = 20401,
            EmployeeAnalysis = 9077,
            ServiceCost = 9083,
            ServiceCostParameterWise = 20419,
            ServiceItemSetup = 9085,
            ServiceCostAnalysis = 9087,
            FitnessCertificate = 9117,
            GeneralTemplateMaster = 9140,
            GeneralTemplateParameter = 9141,
            PersonalDetail = 9145,
            TestReportNew = 9146,
            ExportClinicalReport = 9149,
            ExportVitalReport = 9150,
            ExportPersonalDetailReport = 9151,
            ExportAudiometryReport = 9152,
            PrepareTemporaryList= 9156,
            ExaminationRequest = 20244,
            PostAccidentExamination=9158,
            SearchPeriodic=20248,
            PeriodicDashboard=20249,
            CaseSummeryReport=20267,
            OPDDashBoard = 20274,
            ConsolidatedCostReport= 20350,
            TestListReport = 20275,
            GeneralExaminationUpdate = 20377,
            VitalBulkUpdate = 20383,
            DepartmentFreeze = 9153,
            ExportExaminationAllData = 20427,
            PeriodicFreezeAllList = 20440,
            ExportReports=20453,
            /// <summary>
            /// ExaminationMaster is 138, the same value as DetailedExaminationTemplateMaster.
            /// </summary>
            ExaminationMaster = 138,
            GeneralTemplateExamination = 9143,
            NewlyDiagnosed = 20475,
            ViewGraph = 20478,
            TestDue = 20496,
            ArchivedCaseReport = 20503,
            ChangeVisitPurpose = 20508,
            LipidProfileUpdate = 20514,
            ExaminationSummaryReport = 20521,
            ExaminationSecondCounselling = 20524,
            OPDFitnessStatus = 20550,
            TestDetailsReport = 20651,
            OCRReader = 20700,
            OCRNew = 20741,
            TestParameterMapping = 20706,
            LLMConfiguration = 20886
        }
        /// <summary>
        /// ExaminationSetup.Diagnosis is 1067, but Examination.Diagnosis is 1063. The shared name
        /// does not mean the two have the same ID.
        /// </summary>
        public enum ExaminationSetup
        {
            ExaminationSubTypeMaster = 1010,
            OrganizationArea = 1011,
            CSRSetup = 1012,
            ExecutiveSetup = 1013,
            DiagnosisMaster = 1064,
            LetterTemplateMaster = 1065,
            Diagnosis = 1067,
            ExposurewiseService = 1072,
            EmployeewiseExposure = 1073,
            OPDArea = 1074,
            OrganizationExposure = 1078,
            EmployeeStatus = 1082,
            SetupStatus = 1083,
            PreEmployeementArea = 1084,
            PeriodicSetupAll = 1099,
            EmployeeAppointment = 1100,
            DepartmentArea = 1007,
            EmployeeArea = 1008,
            PeriodicSetup = 1009,
            TestSetup = 9007,
            DiseaseHabitSetup = 9032,
            AlertUpdate = 9044,
            EmployeeSetupArea = 9047,
            DefaultSetupArea = 9048,
            CustomDiagnosis = 9078,
            GeneralTemplateSetup = 9142,
            CriteriaGroup = 9155,
            VisitPurposeMaster = 20268,
            SetupGroup = 20333,
            TestSetupArea = 20375,
            ExaminationBulkSetup = 20385,
            TargetGroupTemplate = 20447,
            TestSpecification = 20474,
            TargetGroupHabit = 20481,
            TargetGroupDisease = 20482,
            SearchCriteriaGroup = 20487,
            BodyPart = 20491,
            CounsellingRemarkMaster = 20517,
            DataEntryTemplate = 20760,
            VisitTypeMaster = 20924,
            OPDFitnessStatusMaster = 20925,
            TargetGroupSetup = -1
        }
        /// <summary>
        /// These are medical records screens.
        /// </summary>
        public enum MRO
        {
            MROSearch = 348,
            MedicalHistoryViewer = 349,
            DeathCertificate = 351,
            EmployeeHistory = 20388,
            DocumentSearch = 20339,
            ExaminationCustomSearch = 20555,
            DocumentSearchEmployee = 20560
        }
    }
}
