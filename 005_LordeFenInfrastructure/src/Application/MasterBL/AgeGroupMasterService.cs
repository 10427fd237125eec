/*
 * Holds an empty class with only a parameterless constructor and no behavior.
 */
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class AgeGroupMasterService
    {
        public AgeGroupMasterService() { }
    }
}
