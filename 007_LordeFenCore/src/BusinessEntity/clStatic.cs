/*
 * Groups two enums with one member each, both valued -1; as separate types, they compare only
 * after a cast.
 */
namespace LordeFen.Core.BusinessEntity
{
    public static class clStatic
    {
        public enum eCategory
        {
            Vendor = -1
        }

        public enum ePortalStatus
        {
            PEACommitted = -1
        }
    }
}
