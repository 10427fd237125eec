/*
 * Minimal record of id, title and obsolete flag, with an extra Item string.
 */
namespace LordeFen.Core.Application.MasterBE;

public class MainTypeList
{
    public int Id { get; set; }
    public string Title { get; set; }
    public bool IsObsolete { get; set; }
    public string Item { get; set; }
}
