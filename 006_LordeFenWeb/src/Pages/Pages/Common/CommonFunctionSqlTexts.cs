namespace LordeFen.Web.Pages.Pages.Common
{
    /// <summary>
    /// Named SQL texts that CommonFunction.3 reads. Their text is not in this repository, so each holds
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
}
