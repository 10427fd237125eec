/*
 * Event arguments that carry an EmployeeSearch object to event handlers.
 */
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Infrastructure.Web.PageController
{
    public class EmployeeSearchEventArgs : EventArgs
    {
        public EmployeeSearch EmployeeSearchData { get; set; }
    }
}
