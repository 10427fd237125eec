using System;

namespace LordeFen.Infrastructure.Web.PageController
{
    /// <summary>
    /// This Interface is Callable in Aspx page
    /// Event only can be used for Passing data to Referrence Page/ Object
    /// Visible, Show and Hide should only be Used to unable control visibility on demand
    /// Please try to use Event based situations as much as possible.
    /// </summary>
    public interface VitalSearch
    {
        /// <summary>
        /// Declared with no arguments and no return value, so any result has to reach the page
        /// through the control's own state.
        /// </summary>
        void GetVitalNumber();
    }
}
