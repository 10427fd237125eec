/*
 * Defines the delegate type for IBillingSearch's ItemSelect event, passing BillingSearchEventArgs.
 */
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Infrastructure.Web.PageController;

public static class BillingSearchEventHandler
{
    public delegate void OnItemSelect(BillingSearchEventArgs e);
}
