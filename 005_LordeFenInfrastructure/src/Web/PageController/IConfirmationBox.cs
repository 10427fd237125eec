using System;

namespace LordeFen.Infrastructure.Web.PageController
{
    /// <summary>
    /// This Interface is Callable in Aspx page
    /// Event only can be used for Passing data to Referrence Page/ Object
    /// Visible, Show and Hide should only be Used to unable control visibility on demand
    /// Please try to use Event based situations as much as possible.
    /// </summary>
    public interface IConfirmationBox
    {
        void Show(string message);

        /// <summary>
        /// The sender passed here lets the page know which action the confirmation belongs to.
        /// </summary>
        void Show(string message, object sender);

        void Hide();

        /// <summary>
        /// The page acts on OkClick; CancelClick lets it undo or ignore the pending action.
        /// </summary>
        event EventHandler OkClick;
        event EventHandler CancelClick;
    }
}
