/*
 * Defines the inputs and rows for program attendance: a filter for viewing or exporting
 * attendance, a per-date request with its participant rows, a save request carrying a present flag
 * for each participant, and an output row for each employee.
 */
#nullable disable

using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class ProgramAttendanceIn
{
    public DateTime? ProgramDate { get; set; }
    /// <summary>
    /// ProgramId is a string here but an int in the other attendance requests.
    /// </summary>
    public string ProgramId { get; set; }
    public bool IsExport { get; set; }
    public string EmpCodeLike { get; set; }
    public bool ViewParameterDetails { get; set; }
}

public class ProgramAttendanceData
{
    public long ProgramParticipantId { get; set; }
    public string ParticipantCode { get; set; }
    public string ParticipantName { get; set; }
    public string DepartmentName { get; set; }
    public DateTime AttendanceDate { get; set; }
    public bool IsPresent { get; set; }
}

public class ProgramAttendanceRequest
{
    public int OrgId { get; set; }
    public int ProgramId { get; set; }
    public int LocationId { get; set; }
    public DateTime AttendanceDate { get; set; }
}

public class SaveProgramAttendanceRequest
{
    public int OrgId { get; set; }
    public int ProgramId { get; set; }
    public DateTime AttendanceDate { get; set; }
    public long UserId { get; set; }
    /// <summary>
    /// Not initialized, so it stays null until a caller assigns a list.
    /// </summary>
    public List<ProgramAttendanceItem> AttendanceList { get; set; }
}

public class ProgramAttendanceItem
{
    /// <summary>
    /// Uses the same key as ProgramAttendanceData.ProgramParticipantId, so a loaded row's id and
    /// IsPresent can be sent back unchanged.
    /// </summary>
    public long ProgramParticipantId { get; set; }
    public bool IsPresent { get; set; }
}

public class ProgramAttendanceOut
{
    public int ProgramAttendanceId { get; set; }
    public long ProgramId { get; set; }
    public long EmployeeId { get; set; }
    public string EmployeeName { get; set; }
    public string EmployeeCode { get; set; }
    public string ProgramName { get; set; }
    public bool HasAttended { get; set; }
    public bool IsChecked { get; set; }
    public DateTime? ProgramDate { get; set; }
}
