/*
 * Wellness program type numbers; Program holds 1.
 */
namespace LordeFen.Web.Pages.Pages.Wellness
{
    public enum ProgramTypeIdentity
    {
        Program = 1
    }
}
