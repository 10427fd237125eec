using System;
using LordeFen.Infrastructure.Web.PageController;

namespace LordeFen.Infrastructure.Web.PageController
{
    /// <summary>
    /// This Interface is Callable in Aspx page
    /// Event only can be used for Passing data to Referrence Page/ Object
    /// Visible, Show and Hide should only be Used to unable control visibility on demand
    /// Please try to use Event based situations as much as possible.
    /// </summary>
    public interface PopupAlertBox
    {
        /// <summary>
        /// Text entered in the alert box, read or preset by the page.
        /// </summary>
        string AlertRemark { get; set; }

        string AlertRemarkBox();

        void Show();
        void Hide();

        /// <summary>
        /// Pages listen for OK and Cancel to act on the remark.
        /// </summary>
        event EventHandler OkClick;
        event EventHandler CancelClick;
    }
}
