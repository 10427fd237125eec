/*
 * Declares an empty static class with no members or behavior.
 */
using LordeFen.Portal;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Infrastructure
{
    public static class CompanySheduleRunner
    {
        
    }
}
