/*
 * Holds one program's date range, location and coach name, plus the request that selects it by
 * organization and program id.
 */
#nullable disable

using System;

namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class ProgramDetails
{
    public int ProgramId { get; set; }
    public string ProgramName { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Non-nullable, so unset dates read DateTime.MinValue.
    /// </summary>
    public DateTime FromDate { get; set; }
    public DateTime ToDate { get; set; }
    public long LocationId { get; set; }
    public string LocationName { get; set; }
    public string Coach { get; set; }
}

public class ProgramDetailsRequest
{
    public int OrgId { get; set; }
    public int ProgramId { get; set; }
}
