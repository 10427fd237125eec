namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.UserRestrictItemCategory
{
    // Ids the screen names that are not in the repository (placeholders).
    public enum UserType { User = -1, Admin = -2 }
    public enum UserRestrictItemCategorySourceType { Other = -1, Worker = -2 }
    public enum AuditLogActionType { Save = -1 }
}
