/*
 * Event arguments that carry a PatientSearch object to event handlers.
 */
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Infrastructure.Web.PageController
{
    public class PatientSearchEventArgs : EventArgs
    {
        public PatientSearch PatientSearchData { get; set; }
    }
}
