namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    // Audit-log arguments of the ambulance asset checks. 9097 is the id this screen logs under
    // elsewhere; the other ids are not in this repository (placeholders below 0).
    public static class ActivityLogging
    {
        public static class ActivityLogActivities
        {
            public const int AmbulanceAssetCheck = 9097;
        }

        public static class ActivityLogPageGroup
        {
            public const int Support = -1;
        }
    }

    public static class LogEntityNames
    {
        public const string Asset = "Asset";
    }

    public enum AuditActivityType { SaveUpdateDelete = -1 }

    public enum SecusrityModuleEnum { DeleteAmbulanceAsset = -1 }

    public enum ActivityType { Edit = -1 }

    public enum ModuleEnum { LordeFenPlus = -1 }

    public partial class IndexModel
    {
        // Rows of the asset, parameter and medicine look-ups, handed on to the page as JSON; the
        // procedures' columns are not in this repository.
        public class GetAssetList
        {
        }

        public class GetAssetParametersList
        {
        }

        public class GetAssetMedicineList
        {
        }
    }
}

namespace LordeFen.Web.Infrastructure
{
    // Audit module and feature ids; not in this repository (placeholders below 0).
    public static class Constants
    {
        public enum Module { PatientRecords = -1 }

        public enum Feature { Fitness = -1 }
    }
}
