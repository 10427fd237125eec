/*
 * Holds one screen entry: icon path, page path, title and screen group id.
 */
namespace LordeFen.Core.Framework.UtilityBE
{
    public class ScreenGroupData
    {
        public string IconPath { get; set; }
        public int Id { get; set; }
        public string PagePath { get; set; }
        public int ScrenGroupId { get; set; }
        public string Title { get; set; }
    }
}
