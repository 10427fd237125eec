
/*
 * Holds one indicator setting: code, title, label, color code and an obsolete flag.
 */
namespace LordeFen.Core.Framework.UtilityBE
{
    public class IndicatorConfiguration
    {
        public int Id { get; set; }


        public string Code { get; set; }


        public string Title { get; set; }


        public string IndicatorLabel { get; set; }


        public string ColorCode { get; set; }


        public bool IsObsolete { get; set; }
    }
}
