using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.BaseFramework
{
    // Names the BaseFramework screens hand to the audit log and their lists; ids that are not in the
    // repository carry negative placeholders.
    public enum AuditType { Update = -1 }
    public enum AuditAction { Add = -1 }
    public enum AuditLogType { Create = -1 }
    public enum BaseFrameworkActivity { Create = -1 }
    public enum BaseFrameworkScreen { Security = -1 }
    public enum Screens { ImportFirtAidMaster = BaseframeworkScreenId.Utilities.ImportFirstAid }
    public enum DropDown { Yes = -1, No = -2 }
    public enum FilterMainType { Participant = -1 }
    public enum IdType { Examination = -1 }
    public enum ExaminationTypeStatic { PreEmployment = -1 }
    public enum SearchEntityStatusTypesEnum { ProviderAppointment = -1 }

    // The levels the configuration screen saves at (1 organisation, 2 location, 3 sub-location, 4 user).
    public enum ConfigurationLevelMaster { Organization = 1, Location = 2, SubLocation = 3, User = 4 }
    public enum PossibleTask { User = -1, Sublocation = -2, Organization = -3, Location = -4 }

    public enum ParticipantSourceType
    {
        Employee = ParticipantSourceTypeEnum.Employee,
        Dependant = ParticipantSourceTypeEnum.Dependent,
        Other = ParticipantSourceTypeEnum.Other
    }

    public static class CommonBE
    {
        public enum AuditType { Compliance = -1 }
    }

    public static class BaseFrameworkConstants
    {
        public static class CommonStatus
        {
            public const string Import = "Import";
        }
    }

    // The company row that the sign-in reads for an organisation (its title and logo date).
    internal static class Websetup
    {
        internal static string GetCompanyDetail => QueryMasterRepository.AvgqQueryMasterRepository.s;
    }
}
