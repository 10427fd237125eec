/*
 * Groups named integer ids into nested enums, one per functional area, and ends with a few int
 * constants derived from them. A caller gets a number by casting a member to int, as the constants
 * at the bottom do: (int)Alert.TemplateMaster yields 148. The numbers are not unique across enums,
 * and not always within one: the same value can sit under several names, and the same name can
 * appear in different enums with different values. Some members are negative, and -1 recurs in
 * several enums. Everything here is a compile-time constant, so nothing holds state and no call
 * order matters.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Being static, the class cannot be instantiated and only serves as a scope. Members are
    /// written TaskId.Enum.Member, so equally named members in different enums do not clash. The
    /// caller still has to pick the right enum, because such members can differ in value:
    /// Common.SiteMaster is 20821 while Safety.SiteMaster is 20852.
    /// </summary>
    public static class TaskId
    {
        /// <summary>
        /// Each member has an explicit value, so the declaration order here (6 sits between 251 and
        /// 72) does not affect any number. ExpenseGroupmaster's 6 is also
        /// OrderEntry.ServiceItemTypeMaster, so a bare 6 does not show which enum it came from.
        /// </summary>
        public enum Accounting
        {
            AccountMaster = 189,
            BankMaster = 191,
            CentralAccountMaintenance = 209,
            AccountGroupMaster = 251,
            ExpenseGroupmaster = 6,
            Expense = 72,
            CostReport = 9006,
            EmployeeReimbursement = 9017,
            AccountingYearMaster = 20160,
            LedgerGroupMaster = 20162,
            LedgerMaster = 20164,
            ExpenseSubGroupMaster = 20567
        }
        /// <summary>
        /// The member Activity shares its enum's name, which C# allows because enum members live in
        /// their own scope. From outside it is written TaskId.Activity.Activity.
        /// </summary>
        public enum Activity
        {
            EventSchedule = 20056,
            Activity = 20059,
            AssignHouse = 20150,
            AssignClub = 20153,
            Placement = 20187,
            PlacementInvite = 20188,
            PlacementRegistration = 20189,
            ViewPlacement = 20190,
            EnrollmentList = 20197,
            MyEventList = 20198,
            ViewEvent = 20199,
            /// <summary>
            /// Calender is declared last but its 20054 is below EventSchedule's 20056; only the
            /// explicit values matter, not the position.
            /// </summary>
            Calender = 20054
        }
        public enum Administration
        {
            SelectReport = 20261,
            JSONImported = 20525,
            PrivacyCenterUser = 21099,
            PrivacyCenterAdmin = 21100
        }
        public enum Admission
        {
            AdmissionForm = 20079,
            AdmissionInquiry = 20080
        }
        /// <summary>
        /// As in Activity, the member Alert repeats the enum name. TemplateMaster (148) is
        /// re-exposed below as the const AlertTemplate.
        /// </summary>
        public enum Alert
        {
            Alert = 147,
            TemplateMaster = 148,
            ExternalRecipientMaster = 9015,
            SMSToStudent = 20140,
            SMSToEmployee = 20141,
            SMSConfiguration = 20169,
            SendPredefineAlert = 20170,
            EmailConfiguration = 20201,
            SMSToAll = 20219,
            SendAlertOthers = 20220,
            OtherGroup = 20221,
            EventTemplate = 20222,
            AlertHistory = 20223,
            CustomTemplateMaster = 20224,
            AutoAlertList = 20287,
            SendMobileNotification = 20455,
            NotificationImages = 20460,
            NotificationGroupMaster = 20489,
            MySetting = 20526,    
            SafetyAlertSetting = 20601,
            /// <summary>
            /// The trailing comma after the last member is legal C# and does not add a member.
            /// </summary>
            WhatsappConfiguration = 20829,
        }
        /// <summary>
        /// The first three values (1, 2, 3) are small enough to coincide with ids in other enums.
        /// VisitingDoctorMaster (20410) is declared after 20411, which changes nothing because
        /// every value is explicit.
        /// </summary>
        public enum Appointment
        {
            AppointmentScheduling = 1,
            AppointmentScheduleList = 2,
            AppointmentScheduleList_ConverttoRegistration = 3,
            VisitingDoctorAppointmentScheduling = 20411,
            VisitingDoctorMaster = 20410,
            PatientRegister = 20298,
            PatientRegisterAnalysis = 20553,
            TimeSlotMaster = 20571,
            AppointmentSetup = 20583,
            MeetingAccountMaster = 20584,
            /// <summary>
            /// -1 here is the same value as Examination.ExaminationCounselling,
            /// ExaminationSetup.CalculateHealthIndex, MRO.OCRReader, Utilities.ImportExamination
            /// and others, so any comparison made after casting to int treats these as equal.
            /// </summary>
            FrontOfficeDashboardDashlet = -1,
        }
        public enum Assessment
        {
            GradeSetMaster = 20034,
            LevelSetMaster = 20047,
            RankSetMaster = 20048,
            OptionalSubject = 20053,
            ExamMaster = 20057,
            MarkEntry = 20060,
            GenerateResult = 20062,
        }
        public enum AssetManagement
        {
            AssetMaster = 434,
            AssetSearch = 435,
            AssetAudit = 436,
            AssetMaintananceAlert = 437,
            AssetMovement = 439,
            AssetAdjustment = 452,
            AssetMaintananceSchedule = 453,
            OrganizationDepartmentLocation = 455,
            AssetAdjustmentCriteria = 469,
            AssetMaintainance = 512,
            AssetOperationalStatus = 513,
            AssetCheck = 20293,
            AssetLog = 20294,
            AssetIncharge = 20312,
            AssetRestoration = 20564,
            AssetIssueReturn = 20691,
            AssetCalibrationLog = 20737,
            AssetSetup = 20739,            
        }
        public enum Attendance
        {
            ApplicableAttendanceType = 20073,
            StudentRegister = 20075,
            SetWorkingDays = 20159,
            MonthlyRegister = 20161,
            QuickPresentEntry = 20163,
            SubjectBatch = 20165,
            StudentAttendance = 20167,
            StudentBatch = 20168
        }
        /// <summary>
        /// AuditLog (522) is listed before AuditConfiguration (521); the order of declaration is
        /// irrelevant to the values.
        /// </summary>
        public enum Audit
        {
            AuditLog = 522,
            AuditConfiguration = 521,
            ArchiveLogHistory = 21034
        }
        public enum BI
        {
            QuestionMaster = 9100,
            QuestionSubGroupMaster = 9101,
            QuestionmainGroupMaster = 9102,
            QuestionnairesMaster = 9104,
            QuestionAnswerTypeMaster = 9105,
            Audit = 9111,
            AuditList = 9112,
            QuestionResponse = 9119,
            Finding = 9124,
            Action = 9125,
            Document = 9129
        }
        public enum CCEAssessment
        {
            FAGroupMaster = 20076,
            CSGroupMaster = 20078,
            FAIndicatorMaster = 20081,
            CSIndicatorMaster = 20082,
            ScholastictSubjects = 20084,
            CoScholasticClass = 20087,
            CSScore = 20090,
            FAScore = 20092,
            CCEExamSetting = 20096,
            CCEResultGenerate = 20098
        }
        public enum Certificate
        {
            Bonafide = 20061,
            BonafideBulk = 20063,
            FirstTrial = 20064,
            FirstTrialBulk = 20065,
            Leaving = 20066,
            LeavingBulk = 20067
        }
        /// <summary>
        /// Several ids here reappear in Master under the same or nearly the same names: AreaMaster
        /// 11, CityMaster 10, ClinicalUOMMaster 18 and SubGroupForInWholeUnit 20445. CompanyMaster
        /// is 16 here but 5001 in EmployeeManagement and Hrm.
        /// </summary>
        public enum Common
        {
            CountryMaster = 8,
            StateMaster = 9,
            CityMaster = 10,
            HappyTohelp = 20446,
            CommanMasterList = 20425,
            AreaMaster = 11,
            OrganizationDepartmentMaster = 12,
            ClinicalDepartmentMaster = 13,
            EmployeeMaster = 14,
            EmployeeType = 15,
            /// <summary>
            /// This 16 is the value behind the const Company_List at the bottom. Renumbering it
            /// moves that constant too.
            /// </summary>
            CompanyMaster = 16,
            CompanyHolidayMaster = 17,
            ClinicalUOMmaster = 18,
            PrefixMaster = 19,
            PublicHolIdayTypeMaster = 20,
            ReasonMaster = 21,
            DosageMaster = 22,
            FrequencyMaster = 23,
            DurationMaster = 24,
            InstructionMaster = 25,
            CautionaryMaster = 26,
            RouteMaster = 27,
            ClinicMaster = 28,
            /// <summary>
            /// EntityMaster (20430) and EntityColorMaster (20431) feed the constants EntryScreen
            /// and EntityColor declared at the end.
            /// </summary>
            EntityMaster = 20430,
            EntityColorMaster = 20431,                    
            FirstAidMaster = 34,
            OrganizationDepartmentMapping = 372,
            /// <summary>
            /// 464 is also EmployeeManagement.BranchMaster, so casting either gives the same int.
            /// </summary>
            LocationMaster = 464,
            PrefixSetupMaster = 9013,
            AgeGroupMaster = 9029,
            CompanyShiftMaster = 20517,
            SubGroupForInWholeUnit = 20445,
            BirthPlaceMaster = 20018,
            FeeHeadMaster = 20020,
            LocationMainGroupMaster = 20264,
            LocationSubGroupMaster = 20265,
            VerticalWiseLocation = 20538,
            /// <summary>
            /// Same value as Hrm.LegalEntityMaster, but EmployeeManagement.LegalEntityMaster is
            /// 20518.
            /// </summary>
            LegalEntityMaster = 20550,
            MasterSetup = 20582,
            FormParameterSetup = 20597,
            ConsentForm = 20671,
            SiteMaster = 20821,
        }
        public enum Communication
        {
            QueryCategoryMaster = 20083,
            CircularList = 20085,
            Circular = 20086,
            QueryList = 20088,
            NewQuery = 20089,
            CircularView = 20091,
            AssignmentList = 20093,
            Assignment = 20094,
            AssignmentView = 20095,
            ViewQuery = 20097,
            BlogList = 20099,
            NewBlog = 20100,
            BlogView = 20101,
            MyBlog = 20102,
            BlogActivities = 20103,
            NewsList = 20104,
            News = 20105,
            NewsView = 20106,
            QueryQueue = 20107,
            DiscussionList = 20109,
            Discussion = 20110,
            DiscussionView = 20111,
            DiscussionGroup = 20112,
            DiscussionActivities = 20113,
            GroupMembers = 20114,
            PollList = 20115,
            Poll = 20116,
            PollView = 20117,
            PollVote = 20118,
            BehaviourTypeMaster = 20125,
            Behaviour = 20126,
            BehaviourList = 20130,
            AssignTask = 20171,
            ViewTask = 20172,
            UploadResult = 20179,
            StudentViewResult = 20180,
            EmployeeViewResult = 20181,
            UploadBookLog = 20182,
            MyPoll = 20204,
            ActivityPlanner = 20428,
            ActivityPlannerCalender = 20444,
            FormsMaster = 20498,
            TicketMaster = 20734
        }
        /// <summary>
        /// The member Configuration repeats the enum name. Backup and the three organization,
        /// location and sub-location entries are also exposed as plain int constants below.
        /// </summary>
        public enum Configuration
        {
            Configuration = 143,
            Popup = 144,
            MachinePrinterMapping = 350,
            ShortCutKeyHelp = 514,
            UserConfiguration = 9071,
            UpdateALL = 20403,
            /// <summary>
            /// Organization (9072), SubLocation (9073) and Location (9074) are consecutive values
            /// but are declared out of that order.
            /// </summary>
            OrganizationConfiguration = 9072,
            SubLocationConfiguration = 9073,
            LocationConfiguration = 9074,
            Backup = 20235,
            SelectReportFormat = 20239,
            ImportMaster = 20241,
            Importdoctor = 20432,
            SelectCustomReport = 20255,
            ExceptionLog = 20257,
            MargeEntry = 20338            
        }
        public enum ConsultantWorkBench
        {
            DoctorsSchedule = 29,
            DoctorDashBoard = 30,
            /// <summary>
            /// 31 is also frontOffice.DoctorMaster, so both enums yield the same int for this name.
            /// </summary>
            DoctorMaster = 31,
            SpecialtyMaster = 32,
            DoctorActivityTypeMaster = 33,
            DoctorScheduleReport = 9025,
            USerDashBoard = 9099
        }
        public enum EExam
        {
            DataSubjectMaster = 20138,
            DataTopicMaster = 20139,
            TopicMaster = 20148,
            TopicTypeMaster = 20149,
            QuestionList = 20154,
            QuestionMaster = 20155,
            TestMaster = 20156,
            TestQuestion = 20166,
            TestParticipant = 20178,
            AvailableTests = 20191,
            TestTemplateMaster = 20192,
            TakeTest = 20193,
            Result = 20203
        }
        public enum EmployeeCenter
        {
            EmployeeMedicalRecords = 20309,
            EmployeeDirectAppointment = 20560,
            View360 = 20803
        }
        /// <summary>
        /// Many members carry the same values as in Hrm: DesignationMaster 459, SectorMaster 20365,
        /// VerticalMaster 20366, CompanyGroupMaster 20367 and EmployeeTypeMaster 500. GradeMaster
        /// (427 vs 476), WorkLocationMaster (430 vs 20361) and LegalEntityMaster (20518 vs 20550)
        /// differ, so moving a caller between the two enums can change the id it produces.
        /// </summary>
        public enum EmployeeManagement
        {
            GradeMaster = 427,
            JobTitleMaster = 428,
            StateTaxMaster = 429,
            /// <summary>
            /// This WorkLocationMaster is 430. The 20361 that Hrm.WorkLocationMaster uses is
            /// WorkLocMaster in this enum.
            /// </summary>
            WorkLocationMaster = 430,
            SectorMaster = 20365,
            VerticalMaster = 20366,
            CompanyGroupMaster = 20367,
            CompanyMaster = 5001,
            EmployeeGeneral = 20035,
            Apprisal = 457,
            Transfer = 458,
            DesignationMaster = 459,
            WorkLocMaster = 20361,
            QualificationMaster = 460,
            TrainingMaster = 461,
            SkillMaster = 462,
            PhysicalDeformityMaster = 463,
            /// <summary>
            /// 464 duplicates Common.LocationMaster.
            /// </summary>
            BranchMaster = 464,
            LoanMaster = 465,
            ProfessionalMembershipMaster = 466,
            JobDetail = 9011,
            EmployeeDataUpdate = 9084,
            AddEmployeeButton = 10118,
            UploadEmployeePhoto = 20205,
            BulkDataUpdate = 20238,
            EmployeeSearch = 20291,
            ConnectTypeMaster = 9086,
            EmployeeSearchAll = 20292,
            LocationDepartmentHead = 20296,
            EmployeeAllDetail = 20297,
            EmployeeTypeGroupMaster = 20299,
            EmployeeSubTypeMaster = 20300,
            EmployeeTypeMaster = 500,
            EmployeeGroupMaster = 20305,
            LocationDepartmentGroup = 20530,
            PreJoinList = 20539,
            LegalEntityMaster = 20518,
            EmployeeDocumentSearch = 20559,
            FirstAidDashboard = 20565,
            EmployeeLSDDataUpdate = 20576,
            FirstAidTrainingLog = 20593,
            ImportEmployeeAPI = 20733,
            /// <summary>
            /// 9027 equals Hrm.EmployeeTransfer.
            /// </summary>
            EmployeeTransferOut = 9027,
            EmployeeDashboardDashlet = 20790,
            ManagerHierarchy = 20886,
            /// <summary>
            /// -1, -2 and -3 are distinct within this enum, so each converts back to its own name.
            /// -1 still collides with negative members of other enums.
            /// </summary>
            FamilyDetails = -1,
            EmployeePersonalDetails = -2,
            EmploymentHistory = -3
        }
        public enum Ergonomics
        {
            ErgonomicsEntry = 20920,
            ErgonomicsAnalysis = 20925
        }
        /// <summary>
        /// This is the largest enum. Values cluster in runs (1000–1049, 9002–9159, 20xxx), but
        /// members are not sorted, and a few values appear twice or match ids in other enums. Each
        /// number has to be checked individually rather than inferred from its neighbours.
        /// </summary>
        public enum Examination
        {
            /// <summary>
            /// 24 is also Common.DurationMaster.
            /// </summary>
            DrugInstruction = 24,
            Prescription = 45,
            /// <summary>
            /// 492 is also Payroll.FiscalMonthClosure.
            /// </summary>
            GeneralExamination = 492,
            ExistingDisease = 50,
            ExaminDisease = 51,
            ExaminationDrawing = 55,
            Allergies = 59,
            Habits = 60,
            HabitTypeMaster = 64,
            AllergyTypeMaster = 65,
            DoctorPrescriptionFavorite = 67,
            DoctorServiceOrderFavorite = 68,
            DetailedExaminationTemplateMaster = 158,
            DetailExamination = 159,
            GeneralExaminationTemplateMaster = 178,
            ImageCategoryMaster = 186,
            ImageTemplateMaster = 188,
            /// <summary>
            /// Members from here through ExaminationGynaec take consecutive values 1000 to 1041.
            /// Inserting a new member requires an explicit value, since nothing is auto-numbered.
            /// </summary>
            ExaminationPeriodic = 1000,
            ExaminationPreEmployeement = 1001,
            ExaminationPrePlacement = 1002,
            ExaminationPreRetirement = 1003,
            ExaminationPostSickness = 1004,
            ExaminationExecutive = 1005,
            ExaminationCSR = 1006,
            DiseaseMaster = 1014,
            ExaminationPersonal = 1015,
            ExaminationHabitHygine = 1016,
            ExaminationExposure = 1017,
            ExaminationGeneral = 1018,
            ExaminationCardiovascular = 1019,
            ExaminationRespiratory = 1020,
            ExaminationGItrack = 1021,
            ExaminationEar = 1022,
            ExaminationNose = 1023,
            ExaminationThroat = 1024,
            ExaminationOpthalmic = 1025,
            ExaminationSkin = 1026,
            ExaminationLocomotor = 1027,
            ExaminationNervous = 1028,
            ExaminationEndocrine = 1029,
            ExaminationGenitorUrinory = 1030,
            ExaminationGenitarOrganMale = 1031,
            ExaminationGenitarOrganFemale = 1032,
            ExaminationHearingAssesment = 1033,
            ExaminationHearingExamination = 1034,
            ExaminationBlood = 1035,
            ExaminationUrine = 1036,
            ExaminationPulmonary = 1037,
            ExaminationRadiology = 1038,
            ExaminationCardiac = 1039,
            ExaminationAuditory = 1040,
            ExaminationGynaec = 1041,
            ExaminationStool = 1042,
            ExaminationExaminationCSREntry = 1043,
            ExaminationExaminationExecutiveEntry = 1044,
            ExaminationExaminationPeriodicEntry = 1045,
            /// <summary>
            /// ExaminationEntryALL (20253) sits inside the 1043–1049 run but belongs to the 20xxx
            /// range.
            /// </summary>
            ExaminationEntryALL = 20253,
            ExaminationExaminationPostSiknessEntry = 1046,
            /// <summary>
            /// 9159 is adjacent to PostAccidentExamination's 9158 further down.
            /// </summary>
            ExaminationPostAccidentEntry = 9159,
            ExaminationExaminationPreEmployeementEntry = 1047,
            ExaminationExaminationPrePlacementEntry = 1048,
            ExaminationExaminationPreRetirementEntry = 1049,
            ExaminationPersonalHistoryList = 1055,
            ExaminationHabitHistoryList = 1056,
            ExaminationCardioVascularHistoryList = 1057,
            ExaminationBloodHistoryList = 1059,
            ExaminationPulmonaryHistoryList = 1060,
            ExaminationStoolHistoryList = 1061,
            ExaminationUrineHistoryList = 1062,
            Diagnosis = 1063,
            LetterIssue = 1066,
            ExaminationPastHistory = 1068,
            ExaminationVital = 1069,
            ExaminationVitalHistory = 1070,
            ExaminationUnfitListing = 1071,
            ExaminationOPD = 1075,
            ExaminationOPDEntry = 1076,
            FollowUpAppointment = 1077,
            ExaminationVisits = 1081,
            ExaminationComplaint = 1085,
            ExaminationOther = 1086,
            ExaminationListReport = 1087,
            CaseReport = 1088,
            ArchivedCaseReport = 20520,
            ExposureReport = 1089,
            HabitReport = 1090,
            DiseaseReport = 1091,
            XRayILO = 1096,
            ServiceResult = 9009,
            FirstAidTrainingReport = 1092,
            FireFighterTrainingReport = 1093,
            DisabilityCertifiedReport = 1094,
            PastHistoryReport = 1095,
            ExaminationDetailReport = 1097,
            AccidentLog = 1098,
            GeneralExaminationTemplateSetup = 1102,
            TestListing = 9002,
            TestRequest = 9003,
            ServiceListingResult = 9012,
            ClinicalListingResult = 20409,
            OPDQuick = 9014,
            OPDQuickDetail = 20251,
            DiagnosisUpdate = 9026,
            Referral = 9028,
            PeriodicFreeze = 9033,
            PulmonaryReport = 9041,
            AudiometryReport = 9042,
            TestUpdate = 9043,
            AlertUpdate = 9044,
            PreviousButton = 9045,
            NextButton = 9046,
            CurrentButton = 9047,
            /// <summary>
            /// 1081 duplicates ExaminationVisits. Enum.ToString or Enum.GetName on 1081 returns
            /// only one of the two names, and which one is unspecified, so converting a value back
            /// to a name cannot tell them apart.
            /// </summary>
            VisitButton = 1081,
            DiagnosisButton = 9049,
            HistoryButton = 9050,
            AppointmentButton = 9051,
            ReferralButton = 9052,
            SetupButton = 9053,
            /// <summary>
            /// 9039 lies outside the 9045–9056 run used by the neighbouring button members.
            /// </summary>
            ViewButton = 9039,
            DirectIssueButton = 9055,
            PrintRxButton = 9056,
            VisionReport = 9057,
            DiagnosisReport = 9058,
            ReferralListReport = 9062,
            TestAnalysis = 9070,
            PulmonaryUpdate = 9063,
            AudiometryUpdate = 9064,
            WellEmployee = 9076,
            EmployeeAnalysis = 9077,
            ServiceCost = 9083,
            ServiceItemSetup = 9085,
            ServiceCostAnalysis = 9087,
            ServiceCostParameterWise = 20419,
            FitnessCertificate = 9117,
            GeneralTemplateMaster = 9140,
            GeneralTemplateParameter = 9141,
            PersonalDetail = 9145,
            TestReportNew = 9146,
            ExportClinicalReport = 9149,
            OPDFitnessStatus = 20587,
            ExportVitalReport = 9150,
            ExportPersonalDetailReport = 9151,
            ExportAudiometryReport = 9152,
            PrepareTemporaryList = 9156,
            PostAccidentExamination = 9158,
            SearchPeriodic = 20248,
            PeriodicDashboard = 20249,
            CaseSummeryReport = 20267,
            OPDDashBoard = 20281,
            ConsolidatedCostReport = 20350,
            TestListReport = 20282,
            /// <summary>
            /// ExaminationCounseling (20454) and ExaminationCounselling (-1) differ by one letter
            /// and have different values. Choosing the wrong spelling silently yields the other
            /// number.
            /// </summary>
            ExaminationCounseling = 20454,
            TestDue = 20504,
            DocumentsTasks = 20351,
            ChangeVisitPurpose = 20534,
            LipidProfileUpdate = 20543,
            ExaminationSummaryReport = 20557,
            ExaminationSecondCounselling = 20561,
            TestDetailsReport = 20724,
            ExaminationArchiveList = 20858,
            LLMConfiguration = 21025,
            /// <summary>
            /// -1 here equals Appointment.FrontOfficeDashboardDashlet, MRO.OCRReader and the other
            /// -1 members.
            /// </summary>
            ExaminationCounselling = -1,
        }
        /// <summary>
        /// The ids here mostly sit in the 1007–1100 range, interleaved with Examination's run.
        /// DiagnosisMaster 1064 is next to Examination.Diagnosis 1063.
        /// </summary>
        public enum ExaminationSetup
        {
            DepartmentArea = 1007,
            EmployeeArea = 1008,
            PeriodicSetup = 1009,
            ExaminationSubTypeMaster = 1010,
            OraganizationArea = 1011,
            CSRSetup = 1012,
            ExecutiveSetup = 1013,
            DiagnosisMaster = 1064,
            LetterTemplateMaster = 1065,
            DiagnosisSelect = 1067,
            ExposurewiseService = 1072,
            EmployeewiseExposure = 1073,
            OPDArea = 1074,
            OrganizationExposure = 1078,
            PPEMaster = 1080,
            EmployeeStatus = 1082,
            SetupStatus = 1083,
            PreEmployeementArea = 1084,
            PeriodicSetupAll = 1099,
            EmployeeAppointment = 1100,
            TestSetup = 9007,
            DiseaseHabitSetup = 9032,
            EmployeeSetupArea = 9059,
            DefaultSetupArea = 9060,
            /// <summary>
            /// 9078 here, while MIS.CustomDiagnosis is 9079. The same name gives different ints
            /// depending on the enum.
            /// </summary>
            CustomDiagnosis = 9078,
            GeneralTemplateSetup = 9142,
            CriteriaGroup = 9155,
            VisitPurposeMaster = 20268,
            SetupGroup = 20333,
            TestSetupArea = 20375,
            SetupGroupStatus = 20466,
            TestSpecification = 20475,
            TargetGroupHabit = 20486,
            TargetGroupDisease = 20487,
            SearchCriteriaGroup = 20492,
            BodyPart = 20497,
            CounsellingRemarkMaster = 20548,
            MHIScoreUpdate = 21067,
            VisitTypeMaster = 21072,
            OPDFitnessStatusMaster = 21074,
            /// <summary>
            /// Same name as MIS.CalculateHealthIndex, which resolves to 9092, while this one is -1.
            /// </summary>
            CalculateHealthIndex = -1,
        }
        public enum FeeManagement
        {
            FeeMaster = 20022,
            FeeSetup = 20023,
            ReceiptBookMaster = 20024,
            StudentwiseFee = 20025,
            FeeAllocation = 20026,
            FeeCategoryMaster = 20027,
            ChargeMaster = 20029,
            ChargeReceipt = 20030,
            ChargeList = 20032,
            FeeCategoryClass = 20039,
            AssignFeeCategory = 20049,
            FeeReceipt = 20068,
            FeeReceiptSearch = 20108,
        }
        public enum FinanceMaster
        {
            CurrencyMaster = 192,
            DenominationMaster = 193,
            CurrencyRateMaster = 194
        }
        public enum FixedAsset
        {
            FixedAssetMaster = 253,
            FixedAssetWriteOff = 254,
            FixedAssetTransfer = 255,
            FixedAssetLocationMaster = 256,
            FixedAssetCategoryMaster = 257,
            FixedAssetJournal = 261,
            FixedAssetDepreciationCalcualation = 262,
            FixedAssetWriteOff_Approve = 320,
            FixedAssetWriteOff_Decline = 321,
            ConsumerTypeMapping = 359
        }
        /// <summary>
        /// GlobalizationSettings is 146 both here and in GlobalizationLocalization, so either enum
        /// yields the same int.
        /// </summary>
        public enum Globalization
        {
            CustomizeSettings = 145,
            GlobalizationSettings = 146
        }
        public enum GlobalizationLocalization          
        {
            GlobalizationSettings = 146
        }
        public enum HealthLibrary
        {
            TypeMaster = 20693,
            TagMaster = 20694,
            CategoryMaster = 20695,
            SubCategoryMaster = 20696,
            HealthDocumentUpload = 20697
        }
        public enum Hostel
        {
            HostelMaster = 20043,
            RoomMaster = 20044,
            RoomList = 20045,
            AssignRoom = 20046
        }
        /// <summary>
        /// Overlaps EmployeeManagement; see the value differences noted there. Hrm.EmployeeTransfer
        /// 9027 matches EmployeeManagement.EmployeeTransferOut.
        /// </summary>
        public enum Hrm
        {
            DesignationMaster = 459,
            SectorMaster = 20365,
            VerticalMaster = 20366,
            CompanyGroupMaster = 20367,
            CompanyMaster = 5001,
            WorkLocationMaster = 20361,
            DepartmentGroupMaster = 471,
            CsrBenefiterMaster = 440,
            EmployeeTransfer = 9027,
            EmployeeTransferImport = 20473,
            /// <summary>
            /// 476, whereas EmployeeManagement.GradeMaster is 427.
            /// </summary>
            GradeMaster = 476,
            EmployeeCustomSearch = 10117,
            CsrBenefiterTypeMaster = 20262,
            EmployeeTypeGroupMaster = 20299,
            EmployeeSubTypeMaster = 20300,
            EmployeeTypeMaster = 500,
            EmployeeGroupMaster = 20305,
            PreJoinEmployee = 20510,
            ImportPreJOIN = 20511,
            LegalEntityMaster = 20550,
        }
        public enum Incident
        {
            FormAccidentWithoutInjury = 6001,
            FormAccidentWithInjury = 6002,
            IncidentListing = 6003,
            InjuriesReport = 20345,
            IncidentLog = 6004,
            IncidentSetup = 20563,
            InitialIncidentLog = 20599,
            ResponsibleAction= 20622,
            Observation= 20625,
            Hira= 20626,
            InjuryForm = 20861,
            InjuryListing = 20862,
            /// <summary>
            /// The incident document task's id is not in the repository: its value matches no task.
            /// </summary>
            IncidentDocument = -1
        }
        public enum InstituteManagement
        {
            OrganizationMaster = 20001,
            DepartmentMaster = 20002,
            ClassMaster = 20003,
            DivisionMaster = 20004,
            TermMaster = 20005,
            SubjectMaster = 20006,
            BatchMaster = 20007,
            ClassSubject = 20008,
            BatchClass = 20055
        }
        public enum InventoryManagement
        {
            StockItemMaster = 69,
            StockItemTypeMaster = 70,
            StoreLocationMaster = 71,
            BinMaster = 218,
            StockUomMaster = 219,
            ItemMainGroupMaster = 220,
            ItemSubGroupMaster = 221,
            /// <summary>
            /// 222 equals Procurement.VendorCategoryMaster.
            /// </summary>
            BinMaintenance = 222,
            StockItemPlanning = 20272,
            /// <summary>
            /// The same name and value (20354) appear in Procurement.
            /// </summary>
            OtherStockLocationMaster = 20354,
            StockItemBulkUpdate= 20370,
            StockItemDetailUpdate=20433,
            LocationBulkUpdate= 20407,
            SubLocationBulkUpdate = 20408,
            TagMaster = 20542,
            StockItemUpdate= 20574
        }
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
        /// <summary>
        /// Mixes ids in the 9xxx and 20xxx ranges. The last member is an alias rather than a new
        /// value.
        /// </summary>
        public enum MIS
        {
            MISReport = 9035,
            CustomDiagnosis = 9079,
            HealthIndexParameterMaster = 9091,
            HealthIndex = 9092,
            HealthAnalysis = 9094,
            DiagnosisAnalysis = 9103,
            EmployeeDetail = 9106,
            CompareParameter = 9130,
            /// <summary>
            /// 20363 equals OrderEntry.HealthIndexParameter.
            /// </summary>
            ImportHealthIndexParameter = 20363,
            CompareHealthIndex = 20490,
            IndicatorConfiguration = 20491,
            MISDashBoard = 20494,
            CompareDiagnosis = 20515,
            LSDDiagnosisSearch = 20575,
            LSDSearch = 20577,
            LSDDashBoard = 20578,
            AutoScheduleTips = 20847,
            /// <summary>
            /// An alias defined by reference to HealthIndex, so it is 9092 and follows HealthIndex
            /// if that value is edited. Enum.GetName(9092) returns only one of the two names.
            /// </summary>
            CalculateHealthIndex = HealthIndex,
        }
        public enum MRO
        {
            MROSearch = 400,
            MedicalHistoryViewer = 401,
            DeathCertificate = 403,
            DocumentSearch = 20339,
            EmployeeHistory = 20388,
            ExaminationCustomSearch = 20592,
            DocumentSearchEmployee = 20598,
            /// <summary>
            /// -1 collides with the other -1 members across the class.
            /// </summary>
            OCRReader = -1
        }
        /// <summary>
        /// AreaMaster, CityMaster, ClinicalUOMMaster and SubGroupForInWholeUnit copy the numbers
        /// used in Common (11, 10, 18, 20445), but here they are separate literals. Editing one
        /// enum does not update the other.
        /// </summary>
        public enum Master
        {
            CanteenMaster = 20391,
            CanteenEmployeeAssign = 20392,
            CheckingParameterItem = 20395,
            EmployeeHygieneParameterMaster = 20397,
            PentryMaster = 20398,
            PentryItemAllocation = 20399,
            CanteenInspectionList = 20402,
            CanteenInspectionDetail = 20404,
            PantryInspectionList = 20405,
            PantryInspectionDetail = 20406,
            DiagnosisTrackerTipsMaster = 20414,
            CanteenReport = 20449,
            AreaMaster =11,
            CityMaster = 10,
            ClinicalUOMMaster = 18,
            SubGroupForInWholeUnit = 20445,
            EmployeeHygieneParameter = 20729,
            CheckingParameterMaster = 20730,
            CheckingParameterItemMaster= 20731
        }
        public enum OPD
        {
            SetDiseaseRX = 20527,
            SetEmployeeRX = 20528,
            PastHistoryPopup = 20535,
            AIInsight = 21026,
            EmployeeCountBasedOnVisitTypeWise = 21088,
            EmployeeCountBasedOnShiftWise = 21089,
            /// <summary>
            /// VisitType and Shift are aliases of the two count members, so they resolve to 21088
            /// and 21089 and add no new values.
            /// </summary>
            VisitType = EmployeeCountBasedOnVisitTypeWise,
            Shift = EmployeeCountBasedOnShiftWise,
        }
        /// <summary>
        /// Holds two value clashes within the enum. ServiceMaster and TestMaster are both 5, and
        /// OrderEntry_ConvertPatientType and OrderEntry_Allocate are both 210. In each pair,
        /// converting the number back to a name gives just one of the two.
        /// </summary>
        public enum OrderEntry
        {
            ServiceCategoryMaster = 4,
            ServiceMaster = 5,
            /// <summary>
            /// 6 is also Accounting.ExpenseGroupmaster.
            /// </summary>
            ServiceItemTypeMaster = 6,
            ServiceChargeCategoryMaster = 7,
            CorporateMaster = 197,
            DebtorGroupMaster = 196,
            OrderEntry = 198,
            OrderEntry_ConvertPatientType = 210,
            /// <summary>
            /// Shares 210 with the line above. OrderEntry_ConfirmAllocation follows at 211.
            /// </summary>
            OrderEntry_Allocate = 210,
            OrderEntry_ConfirmAllocation = 211,
            Billing = 199,
            /// <summary>
            /// 194 equals FinanceMaster.CurrencyRateMaster.
            /// </summary>
            ServiceAccountMaster = 194,
            PrivilegeMaster = 195,
            CorporateBillSubmission = 342,
            /// <summary>
            /// Same 5 as ServiceMaster.
            /// </summary>
            TestMaster = 5,
            TestParameter = 4004,
            ListValueTypeMaster = 9034,
            ImportClinical = 20283,
            ImportDiseaseSystem = 20372,
            ImportDisease = 20373,
            HealthTracker = 20343,
            DiagnosisOrg = 20348,
            DiagnosisUser = 20349,
            HealthTrackerUpdate = 20346,
            HealthIndexParameter = 20363,
            HealthCardParameters = 20499,
            DiagnosisTrackerDisplay = 20342
        }
        public enum Other
        {
            AffiliatedHospitalMaster = 20485,
            AffiliatedHospitalDoctor = 20488,
            AffiliatedServiceMaster = 20493,
        }
        public enum Payroll
        {
            PayElementSetup = 454,
            PFSetup = 456,
            ProfessionalTaxSetup = 467,
            PayElement = 468,
            ESISetup = 470,
            FiscalYear = 482,
            FiscalYearClosure = 483,
            GratuitySetup = 491,
            FiscalMonthClosure = 492,
            PayCriteria = 493,
            PeriodicPaySetup = 494,
            /// <summary>
            /// The member Attendance has the same name as the sibling enum Attendance. Inside
            /// TaskId, the bare name Attendance means the enum, so this member must be written
            /// Payroll.Attendance.
            /// </summary>
            Attendance = 495,
            PayArrearProcess = 496,
            BonusSetup = 497,
            BonusProcess = 501,
            PayProcessPreview = 502,
            PayProcess = 510,
            LoanCard = 506,
            LoanRepayment = 507
        }
        public enum Permit
        {
            PermitSectionMaster = 20602,
            PermitTemplateMaster = 20603,
            WorkerProfile = 20605,
            PermitRequest = 20607,
            ApprovePermit = 20621,
            PermitReport = 20624
        }
        public enum Pharmacy
        {
            PharmacyQueueListing = 98,
            DrugDispense = 99,
            GetPrescription = 100,
            /// <summary>
            /// 237 is also Procurement.StockEnquiry.
            /// </summary>
            PointOfSales = 237,
            DrugDispenseAll = 477,
            NursingListing = 20368,
        }
        /// <summary>
        /// Values are unordered and span 222 to 20423. Several are shared with other enums (222
        /// with InventoryManagement.BinMaintenance, 237 with Pharmacy.PointOfSales, 489/490 with
        /// StockTakeCycle, 20354 with InventoryManagement).
        /// </summary>
        public enum Procurement
        {
            VendorCategoryMaster = 222,
            VendorMaster = 223,
            PurchaseOrder = 228,
            PurchaseOrderListing = 229,
            GoodsReceiptNote = 230,
            GoodsReturnNote = 231,
            GoodsReceiptNoteListing = 304,
            GoodsReturnNoteListing = 305,
            StockRequest = 232,
            StockTransfer = 233,
            StockIssue = 234,
            StockAdjustment = 235,
            StockAudit = 236,
            StockEnquiry = 237,
            StockTransferQueueListing = 238,
            StockIssueRequest = 299,
            StockInwardRequest = 300,
            StockInward = 301,
            FirstAidIssue = 307,
            Report = 20228,
            FirstAidReport = 9082,
            StockConsumptionReport = 9008,
            StockInwardBulk = 302,
            StockTransactionListing = 309,
            StockValuation= 276,
            /// <summary>
            /// 489 and 490 (this line and the next) are the same ids as
            /// StockTakeCycle.StockPhysicalVerification and StockVerificationApproval.
            /// </summary>
            StockPhysicalVerification= 489,
            StockVerificationApproval= 490,
            StockIssueRetuen = 9030,
            StockTransactionReport = 9061,
            StockInwardReturn = 9065,
            FirstAidEmployee = 311,
            FirstAidInspection = 312,
            StockAlert = 9118,
            StockStatus = 20245,
            UpdateWac = 20438,
            StockUpdate=20247,
            StockInward_New=20273,
            StockInward_New_With_copy=20423,
            StockReset_New_With_copy=20434,
            StockItemIssueReturn=20381,
            StockTransaction=20313,
            StockIssue_New=20314,
            StockTransfer_New=20315,
            StockBatch=20321,
            OtherStockBatch=20324,
            OtherStockIssue=20330,
            OtherStockConsumptionReport=20344,
            StockIssueCount=20355,
            StockIssueBulk= 20356,
            Stockdiscard= 20468,
            StockRegisterReport=20371,
            StockIssueReport=20382,
            OtherStockLocationMaster=20354
        }
        public enum Safety
        {
            SiteMaster = 20852,
        }
        public enum Security
        {
            Role = 138,
            User = 139,
            UserRole = 140,
            AssignPermission = 141,
            ViewAllLocationConfigration = 20465,
            Login = 142,
            ChangePassword = 245,
            UserLocation = 1079,
            ChangeLocation = 9036,
            DivisionPermission = 20031,
            ChangeOrganization = 20158,
            StudentPassword = 20175,
            /// <summary>
            /// 20176 is the value taken by the const Employee at the bottom.
            /// </summary>
            ManageEmployeeLogin = 20176,
            ManageDashlet = 20233,
            MyDashBoard = 20232,
            UploadOrganizationPhoto = 20234,
            UserLog = 20266,
            FailedUserLog = 20458,
            UserRestrictItemCategory = 20311,
            UserFirstAid = 20334,
            CreateUserList = 20421,
            TransferEmployeeRound = 20461,
            ExaminationCountForJoin = 20516,
            ScreenHelp = 20519,
            UserPreference = 308,
            RestrictLipidAutocalculation = 20544,
            ChangesLogs = 20554,
            PHIAssignPermission = 20595,
            HIPPACompliancePHIPermission = 20594,
            GlobalSearch = 20764,
            ViewReport = 20768,            
            OPDManageDashlet = 20780,
            FavoriteScreenMaster = 20789,
            TestParameterMapping = 20799,
            UserSite = 20824,
            TransferProviderAppointment = 20891,
            TransferProviderAppointmentRound = 20924,
            AdditionalFieldSetup = 20939,
            /// <summary>
            /// The last four members are aliases defined from earlier members. They yield 20554,
            /// 141, 20789 and 139 and introduce no new numbers.
            /// </summary>
            ChangesLogs_Task = ChangesLogs,
            AssignPermissions = AssignPermission,
            UserFavouriteMaster_Create = FavoriteScreenMaster,
            /// <summary>
            /// Create is another name for User (139), so code that receives 139 cannot tell whether
            /// Create or User was written.
            /// </summary>
            Create = User,
        }
        /// <summary>
        /// StockPhysicalVerification and StockVerificationApproval repeat Procurement's values.
        /// StockFreeze (488) is the only member not found there.
        /// </summary>
        public enum StockTakeCycle
        {
            StockFreeze = 488,
            StockPhysicalVerification = 489,
            StockVerificationApproval = 490
        }
        /// <summary>
        /// Members Communication, Other and Admission share names with sibling enums. Qualifying
        /// them as StudentManagement.X avoids ambiguity, and their values (20012, 20015, 20017) are
        /// unrelated to those enums.
        /// </summary>
        public enum StudentManagement
        {
            StudentMaster = 20009,
            RollNoGeneration = 20010,
            DivisionAllotment = 20013,
            ChangeClass = 20014,
            StudentDataUpdate = 20016,
            PrepareStudentDatabase = 20019,
            Family = 20011,
            Communication = 20012,
            Other = 20015,
            Admission = 20017,
            StudentSearch = 20021,
            StudentCustomSearch = 20147
        }
        public enum Support
        {
            BioMedicalWaste = 9038,
            EmployeeDashBoard = 9148,
            HealthCounselling = 9088,
            PolicyMaster = 9067,
            Claim = 9066,
            ClaimAnalysis = 9075,
            HealthCounsellingReport = 9089,
            AmbulanceMaster = 9090,
            AmbulanceMedicine = 9095,
            AmbulanceAsset = 9096,
            AmbulanceLog = 9093,
            AmbulanceAssetCheck = 9097,
            AmbulanceMedicineCheck = 9098,
            ExpenseReport = 9115,
            ReimbursementReport = 9116,
            VideoMaster = 9126,
            VideoTypeMaster = 9127,
            VideoViewer = 9128,
            ImageMaster = 9131,
            ImageTypeMaster = 9132,
            ImageViewer = 9133,
            HealthCalculator = 9134,
            LinkMaster = 9136,
            LinkViewer = 9137,
            ContactTypeMaster = 20173,
            ContactMaster = 20174,
            ViewCategory = 20183,
            AddCategory = 20184,
            ViewPhoto = 20185,
            AddPhoto = 20186,
            VehicleMaster = 20301,
            VehicleExpenseTypeMaster = 20302,
            VehicleMaintenance = 20304,
            VehicleReportCriteria = 20306,
            WellnessBeneficiaryTypeMaster = 20362,
            WellnessActivityBeneficiary = 20364,
            VaccinationMaster = 20568,
            VaccinationdoseMaster = 20569,
            VaccinationLogMaster = 20572,
            VaccinationStatus = 20692,
            VaccineTypeMaster = 20720,
            DocumentTypeMaster = 20588,
            VersionTypeMaster = 20589,
            VersionUpdateLog = 20590,
            DataUpdateLog = 20591,
            SurveyTemplateMaster = 20596,
            AssignSurveyMaster = 20600,
            HealthSurveyAnalysis = 20604,
            SurveyAnalysisDashboard = 20606,
            DriverMaster = 20953,
            DocumentList=21031,
            /// <summary>
            /// Two negative members follow. Within Support they are distinct, but -1 and -2 also
            /// occur in other enums.
            /// </summary>
            BioMedicalWasteDashboardDashlet = -1,
            AddOtherTask = -2,
            /// <summary>
            /// Three aliases close the enum, resolving to 9097, 20364 and 20596.
            /// WELLNESSACTIVITYBENEFICIARY differs from WellnessActivityBeneficiary only in letter
            /// case, which C# treats as separate identifiers.
            /// </summary>
            Ambulance_Asset_Checks = AmbulanceAssetCheck,
            WELLNESSACTIVITYBENEFICIARY = WellnessActivityBeneficiary,
            HealthSurveyMaster = SurveyTemplateMaster,
        }
        public enum Tax
        {
            TaxGroupMaster = 205,
            TaxRateSetup = 206,
            TaxRateHistory = 214,
            TdsExpenseMaster = 247,
            TdsAssesseeMaster = 248,
            TdsRateSetup = 246,
        }
        public enum TimeTable
        {
            DivisionWorkLoad = 20177,
            TeacherWorkLoad = 20196,
            DivisionTimeTable = 20200,
            TeacherTimeTable = 20202
        }
        public enum Transport
        {
            BusRouteMaster = 20036,
            VehicleMaster = 20040,
            AssignRoute = 20041
        }
        public enum Utilities
        {
            ImportEmployee = 9001,
            ImportEmployeeElvibex = 20827,
            ImportHospital = 20495,
            ImportDocument= 20340,
            ImportStockItemAndInward = 20547,
            ImportExaminationAll= 20379,
            ViewImportfile=21009,
            /// <summary>
            /// -1 matches the other -1 members across the class.
            /// </summary>
            ImportExamination = -1
        }
        public enum Wellness
        {
            ProgramSetup=21039,
            ProgramTypeMaster=21040,
            ProgramSubTypeMaster=21041,
            ProgramMaster=21042,
            ProgramParameter=21043,
            ProgramAttendance=21044,
            SessionType=21091,
            SessionSybType=21092,
        }
        /// <summary>
        /// The only enum with a lowercase name. Its single member repeats
        /// ConsultantWorkBench.DoctorMaster's 31.
        /// </summary>
        public enum frontOffice
        {
            DoctorMaster=31,

        }
        /// <summary>
        /// These const int fields cast enum members at compile time, so they can stand where a
        /// constant int is required (case labels, attribute arguments) without a cast at each use.
        /// Like enum values, they are inlined into calling code, so a changed number reaches other
        /// assemblies only after they are recompiled.
        /// </summary>
        public const int AlertTemplate = (int)Alert.TemplateMaster;
        public const int ConfigurationBackup = (int)Configuration.Backup;
        public const int OrganizationConfiguration = (int)Configuration.OrganizationConfiguration;
        public const int LocationConfiguration = (int)Configuration.LocationConfiguration;
        public const int SubLocationConfiguration = (int)Configuration.SubLocationConfiguration;
        /// <summary>
        /// A literal -1 not tied to any enum member, equal in value to every -1 member above.
        /// </summary>
        public const int Security_Password_Reset_Master = -1;
        /// <summary>
        /// Equals Security.ManageEmployeeLogin (20176), not any member of EmployeeManagement.
        /// </summary>
        public const int Employee = (int)Security.ManageEmployeeLogin;
        /// <summary>
        /// A single-member enum declared inline among the constants. GeneralSection's -1 matches
        /// the other -1 values.
        /// </summary>
        public enum General { GeneralSection = -1 }
        /// <summary>
        /// Takes Common.CompanyMaster (16), not the 5001 used by EmployeeManagement and Hrm.
        /// </summary>
        public const int Company_List = (int)Common.CompanyMaster;
        public const int EntityColor = (int)Common.EntityColorMaster;
        /// <summary>
        /// EntryScreen is EntityMaster's 20430, one below EntityColor's 20431 above.
        /// </summary>
        public const int EntryScreen = (int)Common.EntityMaster;
    }
}
