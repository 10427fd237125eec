/*
 * Numeric ids for common master screens: positive ones in no particular order, plus a run of
 * negative members from -1 to -18. Many numbers equal ScreenMasterEnum values, but the types
 * differ, so the two need a cast through int to compare.
 */
namespace LordeFen.Core.Framework.UtilityBE
{
 public enum CommonMasterActiveInActive
    {
        ServiceItemType =5,
        OrganizationDepartment=11,
        ClinicalDepartment=12,
        /// <summary>
        /// 449 here and EmployeeTypeMaster below are one value, so == treats them as equal and
        /// ToString on 449 may return either name.
        /// </summary>
        EmployeeType=449,
        PublicHolidayType=19,
        Reason=20,
        Dosage=21,
        Frequency=22,
        Duration=23,
        Instruction=24,
        Cautionary=25,
        Route=26,
        DoctorActivityType = 32,
        AllergyType = 58,
        Diagnosis = 59,
        StockItemType = 63,
        HabitTypeMaster=64,
        Specimen=107,
        OperationTheater = 87,
        EmployeeTypeMaster = 449,
        StockItemCategoryMaster = 3001,
        FACategoryMaster = 228,
        FunctionMaster = 470,
        // The menu ids of these screens are not in this repository: values below 0 match no menu.
        HealthHazardList_ListItem = -1,
        HealthHazardsList = -2,
        ListOfOccupationalActivities = -3,
        ListOfOccupationalActivities_ListItem = -4,
        OrderItemMapping = -5,
        OrderItemMapping_ListItem = -6,
        OrderTypeAndService = -7,
        OrderTypeAndService_ListItem = -8,
        ParameterList = -9,
        ParameterGroup = -10,
        ParameterGroup_ParameterList = -11,
        ParameterList_ListItem = -12,
        ParameterList_Reference_RangeandUnit = -13,
        ParameterGroup_ListItem = -14,
        ScreeningType = -15,
        ScreeningType_MappingListItem = -16,
        ServiceList_List = -17,
        /// <summary>
        /// The negatives run from -1 to -18 without gaps, so a further distinct member needs -19 or
        /// lower.
        /// </summary>
        ServiceList_ListItem = -18
    }
}
