/*
 * Compile-time SQL text constants for the test parameter master drop-downs, sub groups and test
 * list, each reached by name through SqlHelper.
 */
namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestParameterMasterOther
{
    internal static class SqlHelper
    {
        internal const string TestParameterMasterOther_FillParameterValueTypeDropdown = "";
        internal const string TestParameterMasterOther_FillListValueTypeDropDown = "";
        internal const string TestParameterMasterOther_FillServiceMainGroupDropdown = "";
        internal const string FillServiceMainGroupDropdownTest = "";
        internal const string TestParameterMasterOther_FillNoramalRangeDropdown = "";
        internal const string OrderEntry_FillSubGroupMasterDropdown = "";
        internal const string TestMasterOther_FillTestMasterDropDown = "";
    }
}
