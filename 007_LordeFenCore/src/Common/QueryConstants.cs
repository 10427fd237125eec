/*
 * Holds named query texts, grouped in QueryConstants and in small classes named after the loaders
 * that use them, together with two status enums.
 */
namespace LordeFen.Core.Common
{
    // Query and message texts the screens read by name. Their text is not in this repository.
    public static class QueryConstants
    {
        /// <summary>
        /// These are static readonly rather than const, so callers read the value at run time and a
        /// change needs no recompile of dependent assemblies.
        /// </summary>
        public static readonly string checkOPDNumber = "";
        public static readonly string check_Only_OPD = "";
        public static readonly string strgenSql_Query002 = "";
        public static readonly string strgenSql_Query003 = "";
        public static readonly string strgenSql_Query004 = "";
        public static readonly string strgenSql_Query007 = "";
        public static readonly string strgenSql_Query008 = "";
        public static readonly string strgenSql_Query009 = "";
        public static readonly string strgenSql_Query014 = "";
        public static readonly string strgenSql_Query017 = "";
        public static readonly string strgenSql_Query049 = "";
        public static readonly string strgenSql_Query059 = "";
        public static readonly string strgenSql_Query064 = "";
        public static readonly string strgenSql_Query074 = "";
        public static readonly string strgenSql_Query125 = "";
        public static readonly string strgenSql_Query134 = "";
    }

    public static class clStore
    {
        public static readonly string LoadLocationMaster = "";
    }

    public static class clTripTypeMaster
    {
        public static readonly string LoadTriptypeMaster = "";
    }

    public static class clBodyPartsStageClassification
    {
        public static readonly string LoadBPStageClassificationDropDown = "";
    }

    public enum Org1
    {
        Employee_management_365_mobility = -1
    }

    public enum StatusType
    {
        /// <summary>
        /// Success is the only positive member (1); the other five are distinct negatives, so each
        /// casts to a different int and none can be mistaken for success.
        /// </summary>
        Success = 1,
        Info = -1,
        Warning = -2,
        Error = -3,
        Active = -4,
        EmployeeType = -5
    }
}
