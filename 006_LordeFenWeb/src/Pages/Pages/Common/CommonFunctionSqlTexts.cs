namespace LordeFen.Web.Pages.Pages.Common
{
    /// <summary>
    /// Named SQL texts that CommonFunction reads. Their text is not in this repository, so each holds
    /// none.
    /// </summary>
    public static class MastersResource
    {
        public static class BloodGroupChart
        {
            public static readonly string sResourceString = string.Empty;
        }

        public static class BloodGroupList
        {
            public static readonly string sResourceString = string.Empty;
        }

        public static class BloodGroupSummary
        {
            public static readonly string sResourceString = string.Empty;
        }

        public static class EmployeeDependantList
        {
            public static readonly string sResourceString = string.Empty;
        }

        public static class GenderList
        {
            public static readonly string sResourceString = string.Empty;
        }

        public static class MaritalStatusList
        {
            public static readonly string sResourceString = string.Empty;
        }

        public static class MaritalStatusSummary
        {
            public static readonly string sResourceString = string.Empty;
        }

        public static class ProcessWiseList
        {
            public static readonly string sResourceString = string.Empty;
        }

        public static class ProcessWiseSummary
        {
            public static readonly string sResourceString = string.Empty;
        }
    }

    public static class QueryConstants
    {
        public static readonly string strgenSql_Query002 = string.Empty;
        public static readonly string strgenSql_Query003 = string.Empty;
        public static readonly string strgenSql_Query004 = string.Empty;
        public static readonly string strgenSql_Query007 = string.Empty;
        public static readonly string strgenSql_Query008 = string.Empty;
        public static readonly string strgenSql_Query009 = string.Empty;
        public static readonly string strgenSql_Query014 = string.Empty;
        public static readonly string strgenSql_Query017 = string.Empty;
        public static readonly string strgenSql_Query049 = string.Empty;
        public static readonly string strgenSql_Query059 = string.Empty;
        public static readonly string strgenSql_Query064 = string.Empty;
        public static readonly string strgenSql_Query074 = string.Empty;
        public static readonly string strgenSql_Query125 = string.Empty;
        public static readonly string strgenSql_Query134 = string.Empty;
    }

    public static class clConstants
    {
        public static readonly string gfn_query_DepartmentGroupLists = string.Empty;
        public static readonly string gfn_query_getAllLocationCommonList = string.Empty;
        public static readonly string gfn_query_getAllLocationCommonListALL = string.Empty;
        public static readonly string gfn_query_spEvSetupTestAppointStatus = string.Empty;
        public static readonly string gfn_query_spEvSetupTests = string.Empty;
        public static readonly string queryGetDoctorList = string.Empty;
        public static readonly string queryWithoutReplaceStoreLocationId = string.Empty;
        public static readonly string query_get_DepartmentLists = string.Empty;
        public static readonly string query_vStatusMaster = string.Empty;
    }

    public static class clStore
    {
        public static readonly string LoadLocationMaster = string.Empty;
    }

    public static class clTripTypeMaster
    {
        public static readonly string LoadTriptypeMaster = string.Empty;
    }

    public static class clBodyPartsStageClassification
    {
        public static readonly string LoadBPStageClassificationDropDown = string.Empty;
    }
}
