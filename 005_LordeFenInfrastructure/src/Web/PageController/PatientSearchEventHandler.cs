/*
 * Defines the delegate type for IPatientSearch's ItemSelect event, passing PatientSearchEventArgs.
 */
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Infrastructure.Web.PageController;

public static class PatientSearchEventHandler
{
    public delegate void OnItemSelect(PatientSearchEventArgs e);
}
