namespace LordeFen.Core
{
    /// <summary>
    /// Named SQL texts of the shared look-ups. Their text is not in this repository, so each holds
    /// none.
    /// </summary>
    public static class StoreProcedures
    {
        public static readonly string UP_INSERT_REPORT_DETAIL_DATA = string.Empty;
        public static readonly string UP_GET_DEPARTMENT_DROPDOWN_LIST = string.Empty;
        public static readonly string UP_GET_VEHICLE_DROPDOWN = string.Empty;
        public static readonly string UP_GET_GROUP_DISIPLENE_MASTER_DROPDOWNS = string.Empty;
        public static readonly string UP_GET_CANTEEN_DROPDOWN = string.Empty;
        public static readonly string UP_GET_FOOD_ESTABLISHMENT_INSPECTION_DROPDOWN = string.Empty;
        public static readonly string UP_GET_PANTRY_DROPDOWN = string.Empty;
        public static readonly string UP_GET_AMBULENCE_DROPDOWNS = string.Empty;
        public static readonly string UP_GET_ASSET_CATEGORY_DROPDOWN = string.Empty;
        public static readonly string UP_GET_QUESTION_MAIN_GROUP_DROPDOWN = string.Empty;
        public static readonly string UP_SEARCH_ASSET_TAG_SEARCH_BOX = string.Empty;
        public static readonly string UP_SEARCH_ASSET_INCHARGE_TAG_SEARCH_BOX_WHERE = string.Empty;
        public static readonly string UP_SEARCH_ASSET_CODE_TAG_SEARCH_BOX_WHERE = string.Empty;
        public static readonly string UP_GET_HEALTH_CONNECT_TYPE_DROPDOWN = string.Empty;
        public static readonly string UP_GET_OCCUPATIONAL_PLANCODEDROPDOWN = string.Empty;

        public static class Masters
        {
            public static readonly string pEmployeeGroupMasterGet = string.Empty;
            public static readonly string pDepartmentGroupMasterGet = string.Empty;
            public static readonly string pEmployeeJobTitleMasterGet = string.Empty;
            public static readonly string pEmployeeCompanyMasterGet = string.Empty;
            public static readonly string pCompanyStatusTypeGet = string.Empty;
            public static readonly string pEmployeeTypeGroupMasterGet = string.Empty;
            public static readonly string pGeneralTemplateGroupGet = string.Empty;
            public static readonly string pTargetGroupMasterGet = string.Empty;
            public static readonly string pProcessTypeMasterGet = string.Empty;
            public static readonly string pMedicalAgencyMasterGet = string.Empty;
            public static readonly string pBusinessMasterGet = string.Empty;
            public static readonly string pLookupStatusMasterGet = string.Empty;
            public static readonly string pAppleCauseMasterGet = string.Empty;
            public static readonly string pVisitTypeMasterGet = string.Empty;
            public static readonly string pShiftMasterGet = string.Empty;
        }
    }
}
