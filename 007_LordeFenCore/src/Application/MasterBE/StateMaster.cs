/*
 * State record under a country, with a read-only text form of its obsolete flag.
 */
namespace LordeFen.Core.Application.MasterBE;

public class StateMaster
{
    public int Id { get; set; }
    public int CountryId { get; set; }
    public string Title { get; set; }
    public bool IsShow { get; set; }
    public bool IsObsolete { get; set; }
    /// <summary>
    /// Computed on every read: returns "N" when IsObsolete is false and "Y" when true, so it always
    /// follows the current flag.
    /// </summary>
    public string ObsoleteText
    {
        get
        {
            return (IsObsolete == false) ? "N" : "Y";
        }
    }
    public string CountryTitle { get; set; }
    public int OrgId { get; set; }
}
