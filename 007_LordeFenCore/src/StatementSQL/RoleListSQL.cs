namespace LordeFen.Core.StatementSQL
{
    // The user lists of the user first-aid screen (by role, by location, by code set); their texts are
    // not in this repository. Callers append the user-type id list and the order.
    public static class RoleListSQL
    {
        public static string GetListSQL() => "";
        public static string GetListSQLEmployeeLogin() => "";
        public static string GetListSQLWithLocationEmployeeLogin() => "";
    }

    public static class UserFirstAidCodeSetDetailsListSQL
    {
        public static string GetListSQL() => "";
    }
}
