namespace LordeFen.Core.Common
{
    public partial class Common
    {
        /// <summary>
        /// Page asked for by a grid; the first page when no page or no page size is given.
        /// </summary>
        public static int GetPageNumber(int? page, int? rows)
        {
            return page > 0 && rows > 0 ? page.Value : 1;
        }
    }
}
