using System;

namespace LordeFen.Infrastructure.Web.PageController
{
    /// <summary>
    /// This Interface is Callable in Aspx page
    /// Event only can be used for Passing data to Referrence Page/ Object
    /// Visible, Show and Hide should only be Used to unable control visibility on demand
    /// Please try to use Event based situations as much as possible.
    /// </summary>
    public interface linkButton
    {

        // Event to notify when the button is clicked
        event EventHandler LinkButtonClick;
    }
}
