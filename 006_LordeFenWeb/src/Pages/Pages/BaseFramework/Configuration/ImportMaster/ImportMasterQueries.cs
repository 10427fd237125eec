/*
 * Declares the master kinds the import screen lists, the table codes handed to the import
 * procedures, and one SelectQuery constant per master class under Sql.Common and Sql.IIasSess. The
 * two enums number the same masters differently: Country is 1 in ImportMasterData but iCountry is
 * -6 in iGeneriCodes. So an ImportMasterData value cast to iGeneriCodes lands on an undefined
 * member instead of the matching table code.
 */
namespace LordeFen.Web.Pages.Pages.BaseFramework.Configuration.ImportMaster
{
    // The master kinds of the screen's list (its values); Oil is not in the list: a negative placeholder.
    public enum ImportMasterData
    {
        Country = 1,
        State = 2,
        City = 3,
        Area = 4,
        /// <summary>
        /// No member has 5, so the numbers step from Area 4 to Designation 6, and a cast of 5 gives
        /// an unnamed value.
        /// </summary>
        Designation = 6,
        Qualification = 7,
        Target_Group = 8,
        Grade = 9,
        Company = 10,
        Disease_System = 11,
        Stock_Category = 12,
        StockSub_Group = 13,
        LegalEntity = 14,
        Function_Master = 15,
        CompanyGroup = 16,
        DepartmentGroup = 17,
        Department = 18,
        Business = 19,
        Sub_Business = 20,
        Employee_Group = 21,
        Employee_Type = 22,
        Employee_Sub_Type = 23,
        /// <summary>
        /// Oil is the only member below 1, so a positive-value check excludes it.
        /// </summary>
        Oil = -1
    }

    // The table ids the import procedures are handed; they are not in this repository: negative placeholders.
    public static class iGenericEnums
    {
        /// <summary>
        /// Every member carries an explicit value, so reordering or adding members leaves existing
        /// codes unchanged.
        /// </summary>
        public enum iGeneriCodes
        {
            iArea = -1,
            iBusiness = -2,
            iCity = -3,
            iCompany = -4,
            iCompanyGroup = -5,
            iCountry = -6,
            iDepartment = -7,
            iDepartmentGroup = -8,
            iDesignation = -9,
            iDiseaseSystem = -10,
            iEmployeeGroup = -11,
            iEmployeeSubType = -12,
            iEmployeeType = -13,
            iFunctionMaster = -14,
            iGrade = -15,
            iLegalEntity = -16,
            iQualification = -17,
            iSc = -18,
            iState = -19,
            iStockCategory = -20,
            iStockSubGroup = -21,
            iSubBusiness = -22,
            iTargetGroup = -23
        }
    }

    // The column lists of each master's sheet; their texts are not in this repository.
    public static class Sql
    {
        /// <summary>
        /// Eleven master classes each hold one SelectQuery, reached as
        /// Sql.Common.iCityMaster.SelectQuery and so on.
        /// </summary>
        public static class Common
        {
            public static class iCityMaster
            {
                /// <summary>
                /// A const is copied into each calling assembly at compile time, so changing it
                /// requires those callers to be rebuilt.
                /// </summary>
                public const string SelectQuery = "";
            }

            public static class iCompanyGroupMaster
            {
                public const string SelectQuery = "";
            }

            public static class iCountryMaster
            {
                public const string SelectQuery = "";
            }

            public static class iDepartment
            {
                public const string SelectQuery = "";
            }

            public static class iDepartmentGroupMaster
            {
                public const string SelectQuery = "";
            }

            public static class iEmployeeType
            {
                public const string SelectQuery = "";
            }

            public static class iGenericDataMaster
            {
                public const string SelectQuery = "";
            }

            public static class iGradeMaster
            {
                public const string SelectQuery = "";
            }

            public static class iQualification
            {
                public const string SelectQuery = "";
            }

            public static class iStockSubGroupMaster
            {
                public const string SelectQuery = "";
            }

            public static class iSubBusinessMaster
            {
                public const string SelectQuery = "";
            }
        }
        /// <summary>
        /// Holds a second set of SelectQuery constants, for city, country and state, under
        /// v-prefixed class names.
        /// </summary>
        public static class IIasSess
        {
            public static class vCity
            {
                public const string SelectQuery = "";
            }

            public static class vCountry
            {
                public const string SelectQuery = "";
            }

            public static class vState
            {
                public const string SelectQuery = "";
            }
        }
    }
}
