/*
 * Holds a location's id with its Name and Title. AssetMovement uses this class for both its from
 * and to locations.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AssetLocation
    {
        public Int32 Id { get; set; }
        public String Name { get; set; }
        public String Title { get; set; }
    }
}
