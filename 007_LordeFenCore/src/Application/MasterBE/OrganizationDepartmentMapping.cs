/*
 * Links one organisation department to a department group by their int ids, with creation and
 * update audit stamps.
 */
using System;

namespace LordeFen.Core.Application.MasterBE;

public class OrganizationDepartmentMapping
{
    public int Id { get; set; }
    public int OrganizationDepartmentGroupId { get; set; }
    public int OrganizationDepartmentId { get; set; }
    public bool IsObsolete { get; set; }
    public long CreatedUserId { get; set; }
    public DateTime CreatedDateTime { get; set; }
    public long UpdatedUserId { get; set; }
    public DateTime UpdatedDateTime { get; set; }

    /// <summary>
    /// These three strings carry display text for the two linked ids; they sit beside the link's
    /// own keys and are not checked against them.
    /// </summary>
    public string OrganizationDepartmentTitle { get; set; }
    public string OrganizationDepartmentGroupTitle { get; set; }
    public string OrganizationDepartmentCode { get; set; }
}
