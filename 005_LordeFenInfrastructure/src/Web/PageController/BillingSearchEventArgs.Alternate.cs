/*
 * Event arguments that carry a BillingSearch object to event handlers.
 */
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Infrastructure.Web.PageController
{
    public class BillingSearchEventArgs : EventArgs
    {
        public BillingSearch BillingSearchData { get; set; }
    }
}
