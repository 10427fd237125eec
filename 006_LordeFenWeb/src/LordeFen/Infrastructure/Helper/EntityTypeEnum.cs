/*
 * Declares entity type ids; OHLog, its only member, is -1.
 */
namespace LordeFen.Infrastructure.Helper.Common
{
    public enum EntityTypeEnum
    {
        OHLog = -1
    }
}
