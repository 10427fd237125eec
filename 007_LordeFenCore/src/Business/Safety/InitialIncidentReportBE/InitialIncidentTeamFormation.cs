/*
 * Describes the team formed for an incident: the leader, expert details, escalation point,
 * department, company and location, and head and supervisor user ids. It holds two child lists,
 * one for member rows and one for reviewer rows.
 */
using System;
using System.Collections.Generic;
namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
public class InitialIncidentTeamFormation
{
    public int Id { get; set; }
    public int IncidentId { get; set; }
    public string IncidentNo { get; set; }
    /// <summary>
    /// This is a long, matching the employee ids elsewhere. The leader's code and name are stored
    /// beside it for display.
    /// </summary>
    public long TeamLeaderId { get; set; }
    public string ExpertDetails { get; set; }
    public string LeaderCode { get; set; }
    public string LeaderName { get; set; }
    public string EscalationPoint { get; set; }
    public long EmployeeId { get; set; }
    public int DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public int CompanyId { get; set; }
    public int LocationId { get; set; }
    public int DocID { get; set; }
    public int OrgId { get; set; }
    public int StoreLocationId { get; set; }
    public bool IsObsolete { get; set; }
    public long CreatedUserId { get; set; }
    public System.DateTime CreatedDateTime { get; set; }
    public long UpdatedUserId { get; set; }
    public System.DateTime UpdatedDateTime { get; set; }
    public long HeadUserId { get; set; }
    public long SupervisorId { get; set; }

    /// <summary>
    /// Neither list is created by the class, so both are null until assigned. Check them before
    /// adding rows or looping over them.
    /// </summary>
    public List<InitialTeamFormationDetail> InitialTeamFormationDetailsList { get; set; }

    public List<InitialTeamFormationReviewer> InitialTeamFormationReviewerList { get; set; }
}
}
