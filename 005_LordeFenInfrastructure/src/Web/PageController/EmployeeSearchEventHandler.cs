/*
 * Defines the delegate type for IEmployeeSearch's ItemSelect event, passing
 * EmployeeSearchEventArgs.
 */
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Infrastructure.Web.PageController;

public static class EmployeeSearchEventHandler
{
    public delegate void OnItemSelect(EmployeeSearchEventArgs e);
}
