namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class BaseframeworkScreenId
    {
        public enum Administration
        {
            SelectReport = 20261,
            PrivacyCenterUser = 20946,
            PrivacyCenterAdmin = 20947
        }

        /// <summary>
        /// ImportMaster, Importdoctor and MargeEntry have the same values as the members of the
        /// same name in Utilities. A permission given to one of them therefore covers the other.
        /// </summary>
        public enum Configuration
        {
            Configuration = 126,
            UpdateALL = 20403,
            PopUps = 127,
            MachinePrinterMapping = 298,
            ShortCutKeyHelp = 463,
            Backup = 20235,
            SelectReportFormat = 20239,
            ImportMaster = 20240,
            Importdoctor = 20432,
            SelectCustomReport = 20255,
            ExceptionLog = 20257,
            /// <summary>
            /// This is the safety counterpart of ExceptionLog.
            /// </summary>
            ExceptionLogSafety = 20923,
            MargeEntry = 20338,

        }

        public enum DashBoard
        {
            MasterDashBoard = 9080,
            ReportDashBoard = 9081,
        }

        /// <summary>
        /// These two screens set up internationalization and localization.
        /// </summary>
        public enum GlobalizationLocalization
        { // Internationalization & Localization
            CustomizeSettings = 128,
            GlobalizationSettings = 129
        }

        /// <summary>
        /// A change to any of these numbers would cut off the access already granted to that
        /// screen.
        /// </summary>
        public enum Security
        {
            CreateRole = 121,
            CreateUser = 122,
            CreateUserList = 20421,
            UserRole = 123,
            AssignPermissions = 124,
            Login = 125,
            ChangePassword = 216,
            UserLocation = 1079,
            UserPreference = 278,
            ChangeLocation = 9036,
            DivisionPermission = 20031,
            ChangeOrganization = 20158,
            StudentPassword = 20175,
            ManageEmployeeLogin = 20176,
            MyDashBoard = 20232,
            UploadOrganizationPhoto = 20234,
            UserLog = 20266,
            FailedUserLog = 20458,
            UserRestrictItemCategory = 20310,
            UserFirstAid = 20334,
            TransferEmployeeRound = 20461,
            ExaminationCountForJoin = 20500,
            ScreenHelp = 20502,
            HRAdmin = 20479,
            RestrictLipidAutocalculation = 20515,
            ChangesLogs = 20520,
            PHIAssignPermission = 20557,
            ViewReport = 20686,
            FavoriteScreenMaster = 20699,
            AdditionalFieldSetup = 20822,
            GlobalSearch = 20892,
            UserFavouriteMaster = FavoriteScreenMaster,
            PHIPermissions = PHIAssignPermission,
            User = CreateUser
        }

        public enum Utilities
        {
            ImportEmployeeDynamic = 20456,
            ImportEmployee = 9001,
            ImportEmployeeElvibex = 20728,
            ImportContractEmployee = 20435,
            ImportAllLocationContract = 20509,
            ImportExamination = 9010,
            ImportExaminationAll = 20379,
            ImportDocument = 20340,
            ImportOPD = 20469,
            ImportStockItem = 9040,
            ImportStockItemResticate = 20374,
            ImportTestUpdate = 20236,
            ImportDependent = 20295,
            ImportBulkEmployee = 20688,
            ImportEmployeementHistory = 20512,

            ImportCanteen = 20415,
            ImportOtherMaster = 20439,
            ImportPantry = 20418,
            ImportLocation = 20320,
            ImportUsers = 20335,
            ImportMaster = 20240,
            Importdoctor = 20432,
            MargeEntry = 20338,
            ImportAsset = 20352,
            ImportFirstAid = 20337,
            ImportStockItemDynamic = 20470,
            ImportHospital = 20490,
            ImportStockItemAndInward = 20516,
            FileTransferToAzure = 20752,
            CloudStorage = 20761,
            UploadFilesToAzure = FileTransferToAzure

        }
        /// <summary>
        /// The lowercase name is part of the identifier, so code refers to it as audit.
        /// </summary>
        public enum audit
        {
            AuditLog = 469,
            Configuration = 468,
        }
        public const int ImportDoctor = (int)Utilities.Importdoctor;
        public const int Employee = (int)Security.ManageEmployeeLogin;
    }
}
