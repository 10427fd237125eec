/*
 * Requests store locations for a program's session attendance, and the deletion of one attendance
 * entry by id within a program.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class SessionAttendanceStoreLocationRequest
{
    public int ProgramId { get; set; }
    public long UserId { get; set; }
    public short OrgId { get; set; }
}

public class DeleteProgramSessionAttendaceRequest
{
    public int Id { get; set; }
    public int ProgramId { get; set; }
}
