/*
 * Describes one expense entry with group and sub-group ids and names, amount, date, store location
 * and audit fields. The first twelve properties wrap explicit private fields with plain get and
 * set accessors, behaving just like the auto-properties after them; no accessor validates or
 * transforms a value.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class Expense
    {
        private int _Id;
        private string _Remark;
        private int _ExpenseGroupId;
        private string _ExpenseGroupName;
        private bool _IsObsolete;
        private long _CreatedBy;
        private DateTime _CreatedDate;
        private long _UpdatedBy;
        private DateTime _UpdatedDate;
        private int _OrgId;
        private int _ExpenseSubGroupId;
        private string _ExpenseSubGroupName;

        public int Id { get => _Id; set => _Id = value; }
        public string Remark { get => _Remark; set => _Remark = value; }
        public int ExpenseGroupId { get => _ExpenseGroupId; set => _ExpenseGroupId = value; }
        public string ExpenseGroupName { get => _ExpenseGroupName; set => _ExpenseGroupName = value; }
        public int ExpenseSubGroupId { get => _ExpenseSubGroupId; set => _ExpenseSubGroupId = value; }
        public string ExpenseSubGroupName { get => _ExpenseSubGroupName; set => _ExpenseSubGroupName = value;  }
        public bool IsObsolete { get => _IsObsolete; set => _IsObsolete = value; }
        public long CreatedBy { get => _CreatedBy; set => _CreatedBy = value; }
        /// <summary>
        /// CreatedDate and UpdatedDate are not nullable, so unset values read as DateTime.MinValue.
        /// </summary>
        public DateTime CreatedDate { get => _CreatedDate; set => _CreatedDate = value; }
        public long UpdatedBy { get => _UpdatedBy; set => _UpdatedBy = value; }
        public DateTime UpdatedDate { get => _UpdatedDate; set => _UpdatedDate = value; }
        public int OrgId { get => _OrgId; set => _OrgId = value; }
        public decimal Amount { get; set; }
        /// <summary>
        /// ExpenseDate is a nullable single date while FromDate and ToDate form a nullable range,
        /// so one object can carry both an entry date and a date window; nothing checks that
        /// FromDate precedes ToDate.
        /// </summary>
        public DateTime? ExpenseDate { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int StoreLocationId { get; set; }
    }
}
