/*
 * Pairs a long status id with its display text.
 */
namespace LordeFen.Core.Framework.UtilityBE
{
    public class StatusInfo
    {
        public long StatusId { get; set; }
        public string StatusText { get; set; }
    }
}
