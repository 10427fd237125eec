/*
 * Holds one stock freeze record for an item type, item main group and store location, with its
 * status and the users and times of freezing and unfreezing.
 */
using System;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class StockItemFreeze
    {
        public long Id { get; set; }
        public int StockItemTypeId { get; set; }
        public int ItemMainGroupId { get; set; }
        public int StoreLocationId { get; set; }
        public int StatusId { get; set; }
        /// <summary>
        /// These four fields are nullable, so each can stay null where no freeze or unfreeze has
        /// been recorded.
        /// </summary>
        public DateTime? FreezedDateTime { get; set; }
        public long? FreezedBy { get; set; }
        public DateTime? UnfreezedDateTime { get; set; }
        public int? UnfreezedBy { get; set; }
        public bool Isobsolute { get; set; }
        public string ItemType { get; set; }
        public string Departmentname { get; set; }    
        public int AllStatusId { get; set; }

    }
}
