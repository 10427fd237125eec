/*
 * Data holder for an expense sub-group record: its code and title, the parent expense group's id
 * and title, an obsolete flag, and creation and update audit stamps.
 */
using System;

namespace LordeFen.Core.Application.MasterBE;

public class ExpenseSubGroupMaster
{
    public DateTime CreatedDateTime { get; set; }
    public DateTime UpdatedDateTime { get; set; }
    public int Id { get; set; }
    public long ExpenseGroupId { get; set; }
    public string ExpenseGroupTitle { get; set; }
    public int OrgId { get; set; }
    public string Code { get; set; }
    public string Title { get; set; }
    public bool IsObsolete { get; set; }
    public long CreatedUserId { get; set; }
    public long UpdateduserId { get; set; }
}
