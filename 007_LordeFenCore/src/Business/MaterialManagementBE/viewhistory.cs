/*
 * Holds a single int, TypeDropDownList, that defaults to 0.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class viewhistory
    {
        public int TypeDropDownList { get; set; }
    }
}
