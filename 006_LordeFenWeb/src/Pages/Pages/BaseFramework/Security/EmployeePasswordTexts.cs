using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    // The employee login screen's department, password-setting and location lists; their texts are
    // not in this repository.
    public static class SQLHelper
    {
        public static class BasicFramework
        {
            public static class Security
            {
                public const string LoadUserDepartment = "";
            }

            public static class AdminToolSettings
            {
                public const string SelectLocation = "";
            }
        }

        public static class GeneralSetting
        {
            public static class Configuration
            {
                public const string SelectPassWordSetting = "";
            }
        }
    }

    // The message for a mobile number that is taken; its text is not in this repository.
    public static class Constants
    {
        public const string MOBILENUMBERERRORMSG = "";
    }

    public partial class EmployeePasswordModel
    {
        // The rows whose passwords the reset handler resets, as posted with the request.
        [BindProperty(SupportsGet = true)]
        public string DataList { get; set; }
    }
}
