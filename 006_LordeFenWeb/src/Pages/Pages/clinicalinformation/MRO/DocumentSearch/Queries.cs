/*
 * Wraps each named SQL text in a LocalisedSql. Callers get the text through GetLocalisedSql by
 * passing the request's HttpContext, and the page model exposes that context as _context. Every
 * instance here is built once as a static readonly field.
 */
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.DocumentSearch
{
    /// <summary>
    /// A named SQL text read for the request's language. The texts are not in this repository, so each holds none.
    /// </summary>
    public sealed class LocalisedSql
    {
        private readonly string text;

        public LocalisedSql(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Returns the text given to the constructor for any context, so every request gets the
        /// same text and the context is not read.
        /// </summary>
        public string GetLocalisedSql(HttpContext context) => text;
    }

    public static class Ocdoc_Query
    {
        public static readonly LocalisedSql GetOrganisationDWDepartments = new LocalisedSql(string.Empty);
    }

    public static class LordeFen_Query
    {
        public static readonly LocalisedSql GetRoundGroupHeader = new LocalisedSql(string.Empty);
        public static readonly LocalisedSql GetRoundHeaderForTOCByMainTypeId = new LocalisedSql(string.Empty);
        public static readonly LocalisedSql GetRoundHeaderForTOCByMainTypeIdVaccination = new LocalisedSql(string.Empty);
        public static readonly LocalisedSql GetRoundGroupByMainTypeId = new LocalisedSql(string.Empty);
    }

    public partial class IndexModel
    {
        /// <summary>
        /// Forwards to the page's HttpContext property, reading it again on each access.
        /// </summary>
        private HttpContext _context => HttpContext;
    }
}
