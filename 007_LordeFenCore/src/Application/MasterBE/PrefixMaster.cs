/*
 * Prefix record for one functionality within an organisation and store location: the prefix text,
 * the current prefix, an effective date, two length limits and audit stamps.
 */
using System;

namespace LordeFen.Core.Application.MasterBE;

public class PrefixMaster
{
    public int OrgId { get; set; }
    public string CurrentPrefix { get; set; }
    public int Id { get; set; }
    public int PrefixFunctionalityId { get; set; }
    public string PrefixFunctionality { get; set; }
    public string Prefix { get; set; }
    public long CreatedBy { get; set; }
    public DateTime EffectiveDate { get; set; }
    public DateTime CreatedDate { get; set; }
    public long UpdatedBy { get; set; }
    public DateTime UpdatedDate { get; set; }
    public bool IsObsolete { get; set; }
    /// <summary>
    /// MaxPrefixLength and SpecifiedPrefixLength are two separate ints; nothing here checks Prefix
    /// against either one.
    /// </summary>
    public int MaxPrefixLength { get; set; }
    public int SpecifiedPrefixLength { get; set; }
    public int StoreLocationId { get; set; }
}
