namespace LordeFen.Core.Framework.UtilityBE
{
 /// <summary>
 /// Common master ids. EmployeeType and EmployeeTypeMaster are both 449, so converting 449 back
 /// yields a single name. Values are explicit and not in order.
 /// </summary>
 public enum CommonMasterActiveInActive
    {
        ServiceItemType =5,
        OrganizationDepartment=11,
        ClinicalDepartment=12,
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
        FunctionMaster = 470
    }
}
