using LordeFen.Core.Application.SearchBE;
using System;

namespace LordeFen.Infrastructure.Web.PageController;

/// <summary>
/// This Interface is Callable in Aspx page
/// Event only can be used for Passing data to Referrence Page/ Object
/// Visible, Show and Hide should only be Used to unable control visibility on demand
/// Please try to use Event based situations as much as possible.
/// </summary>
public interface IPatientSearch
{
    /// <summary>
    /// Opens the search using the given criteria; the choice comes back through ItemSelect.
    /// </summary>
    void Show(PatientSearch PatientSearchData);
    void Hide();

    event PatientSearchEventHandler.OnItemSelect ItemSelect;
    /// <summary>
    /// Raised when the user closes the search without picking a row.
    /// </summary>
    event EventHandler Cancel;
}
