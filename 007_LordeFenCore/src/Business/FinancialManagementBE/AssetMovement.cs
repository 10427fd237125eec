/*
 * Models an asset movement as a header with from and to AssetLocation objects, department ids, an
 * owner and a date. It also holds a set of AssetMovementDetail entries, each wrapping an
 * AssetMaster.
 */
using System;
using System.Collections.Generic;


namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AssetMovement
    {
        public Int32 OrgId { get; set; }
        public Int32 Id { get; set; }
        public String Number { get; set; }
        public DateTime MovementDate { get; set; }
        public String Remark { get; set; }
        public AssetLocation FromLocation { get; set; }
        public AssetLocation ToLocation { get; set; }
        public Int32 FromDepartmentId { get; set; }
        public Int32 ToDepartmentId { get; set; }
        public Int64 OwnerId { get; set; }
        public String OwnerName { get; set; }
        /// <summary>
        /// A dictionary keyed by int, so each key holds at most one detail, and Dictionary.Add
        /// throws on a repeated key. It is null until assigned.
        /// </summary>
        public Dictionary<int, AssetMovementDetail> AssetMovementDetailList { get; set; }
        public Int64 CreatedUserId { get; set; }
        public Int32 StoreLocationId { get; set; }
        
        public String MovedBy { get; set; }

    }

    public class AssetMovementDetail
    {        
        public Int32 Id { get; set; }
        public AssetMaster AssetMaster { get; set; }

    }

}
