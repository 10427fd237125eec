/*
 * Dropdown data for a search panel: status and test options as id/title pairs and employees as
 * id/name pairs. Each list stays null until it is assigned.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class SearchPanelDropDownLists
    {
        public List<CommonIDTitle<int, string>> StatusList { get; set; }

        public List<EmployeeList> Employees { get; set; }
        public List<CommonIDTitle<int, string>> TestList { get; set; }
    }
    public class EmployeeList
    {
        public long EmployeeId { get; set; }
        public string Name { get; set; }
    }
}
