/*
 * Screen ids for shared masters: a CommonMaster group, the finance masters and a broad Master
 * enum, plus two int constants copied from Master values. Some names and numbers recur across
 * enums, so qualify members by their enum.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class CommonScreenId
    {
        public enum CommonMaster
        {
            //Super Admin

            CommonMaster = 5, // Basic Information Master
            /// <summary>
            /// ReasonMaster is 20 in both CommonMaster and Master, so the two members are equal as
            /// ints even though their enum types differ.
            /// </summary>
            ReasonMaster = 20,  // Basic Information Master
            DoctorActivityTypeMaster = 32,  // Basic Information Master
            OccupationMaster = 136,  // Basic Information Master
            MachineMaster = 297, // Basic Information Master
            FeeHeadMaster = 20020

        }
        public enum FinanceMaster
        {
            CurrencyMaster = 166,
            DenominationMaster = 167,
            CurrencyRateMaster = 168
        }
        public enum Master
        {
            /// <summary>
            /// Master values are not sorted; country, state and city are 7 to 9, while later
            /// members jump into the 9000 and 20000 ranges.
            /// </summary>
            CountryMaster = 7,
            StateMaster = 8,
            CityMaster = 9,
            HappyTohelp = 20446,
            CommanMasterList = 20425,
            AreaMaster = 10,
            EmployeeType = 14,
            /// <summary>
            /// CompanyMaster is 15 here, unlike HRScreenId.EmployeeManagement.CompanyMaster, which
            /// is 5001.
            /// </summary>
            CompanyMaster = 15,
            HolidayMaster = 16,
            ClinicalUOMMaster = 17,
            PrefixMaster = 18,
            ClinicMaster = 27,
            EntityMaster = 20430,
            EntityColorMaster = 20431,
            ReasonMaster = 20,
            FirstAidMaster = 33,
            PeriodicSetup = 106,
            OrganizationDepartmentMaster = 11,
            OrganizationDepartmentMapping = 320,
            AllergyTypeMaster = 58,
            LocationMaster = 413,
            TelephoneDirectory = 276,
            PrefixSetupMaster = 9013,
            AgeGroupMaster=9030,
            CompanyShiftMaster=20501,
            SubGroupForInWholeUnit=20445,
            BirthPlaceMaster = 20018,
            HealthCardReport=20259,
            LocationMainGroupMaster=20264,
            LocationSubGroupMaster=20265,
            RangeDetails=20452,
            RangeConfiguration=20467,
            VerticalWiseLocation=20510,
            /// <summary>
            /// ExpenseSubGroupMaster uses 20528, the same number as
            /// FinancialManagementScreenId.Accounting.ExpenseSubGroupMaster.
            /// </summary>
            ExpenseSubGroupMaster=20528,
            MasterSetup= 20541,
            FormParameterSetup=20559,
            ConsentForm=20634,
            /// <summary>
            /// BulkSubgroupAdd is -1, outside the screen ids, and
            /// Examination_HealthCardReportCriteria is an alias equal to HealthCardReport, 20259.
            /// </summary>
            BulkSubgroupAdd = -1,
            Examination_HealthCardReportCriteria = HealthCardReport
        }
        /// <summary>
        /// Master_Company_List is 15 and EntityColor is 20431, both fixed at compile time from
        /// Master.
        /// </summary>
        public const int Master_Company_List = (int)Master.CompanyMaster;
        public const int EntityColor = (int)Master.EntityColorMaster;

    }
}
