/*
 * Holds the UTGetDocumentTypes SQL text as a const visible only inside this assembly.
 */
namespace LordeFen.Web.Infrastructure.Resources
{
    internal static class queries
    {
        internal const string UTGetDocumentTypes = "";
    }
}
