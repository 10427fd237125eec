/*
 * SetupMaster holds a main type id with organisation, store location and closed and obsolete
 * flags; MasterEntity is an id and title tied to a main type and a store location.
 */
namespace LordeFen.Core.Application.MasterBE;

public class SetupMaster
{
    public int MainTypeId { get; set; }
    public int OrgId { get; set; }
    public int StoreLocationId { get; set; }
    public bool IsClosed { get; set; }
    public bool IsObsolete { get; set; }
}

public class MasterEntity
{
    public int Id { get; set; }
    public string Title { get; set; }
    public int MainTypeId { get; set; }
    public int StoreLocationId { get; set; }
}
