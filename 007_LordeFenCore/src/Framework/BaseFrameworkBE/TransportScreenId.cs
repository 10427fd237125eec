/*
 * Groups three transport screen ids in a nested enum, used as TransportScreenId.Transport.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class TransportScreenId
    {
        public enum Transport
        {
            BusRouteMaster = 20036,
            VehicleMaster = 20040,
            AssignRoute = 20041
        }
    }
}
