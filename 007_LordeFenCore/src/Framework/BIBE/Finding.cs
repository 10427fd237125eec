/*
 * Holds one finding record with its date, detail, nullable type and severity ids with their text,
 * and a source type and id pair.
 */
using System;

namespace LordeFen.Core.Framework.BIBE
{
  public class Finding
  {
    public long Id { get; set; }
    public string Number { get; set; }
    public long DocumentSourceTypeId { get; set; }
    public long DocumentSourceId { get; set; }
    public DateTime FindingDate { get; set; }
    public string FindingDetail { get; set; }
    public int? FindingTypeId { get; set; }
    public string FindingType { get; set; }
    public int? SeverityId { get; set; }
    public string Severity { get; set; }
    public long CreatedUserId { get; set; }
    public int StoreLocationId { get; set; }
    public int OrgId { get; set; }
    /// <summary>
    /// Defaults to false.
    /// </summary>
    public bool IsView { get; set; }
  }
}
