namespace LordeFen.Web.Pages.Pages.ExaminationSetup.EmployeeStatus
{
    // Names the employee status screen reads. Values below 0 are placeholders: the ids are not in
    // this repository. The procedure names GenericSP spells are not in it either.
    public enum GenericSP { clcx, Getgd, Clcm, Getso, Getomuo, Getomu }

    public enum StoreLocationType { SubLocation = 2 }

    public enum SetupType { Periodic = 1, Clinical = -1, PostMedical = -2 }

    public enum ActivityType { Update }

    public enum MasterModuleId { ExaminationSetup = -1 }

    public static class MasterDetailID
    {
        public enum EmployeeExaminationStatus { InProgress = -1, Approved = -2, Completed = -3, Pending = -4, Close = -5 }
    }
}
