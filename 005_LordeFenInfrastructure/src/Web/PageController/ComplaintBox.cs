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
    public interface ComplaintBox
    {
        /// <summary>
        /// Text entered in the complaint box, read or preset by the page.
        /// </summary>
        string ComplaintRemark { get; set; }

        string ComplaintRemarkBox();
        void ComplaintExtenderShow();
        void ComplaintExtenderHide();

        /// <summary>
        /// Pages listen for OK and Cancel to act on the remark instead of polling the control.
        /// </summary>
        event EventHandler OkClick;
        event EventHandler CancelClick;
    }
}
