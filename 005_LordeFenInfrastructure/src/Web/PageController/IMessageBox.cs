using System;
using System.Collections.Generic;

namespace LordeFen.Infrastructure.Web.PageController
{
    /// <summary>
    /// This Interface is Callable in Aspx page
    /// Event only can be used for Passing data to Referrence Page/ Object
    /// Visible, Show and Hide should only be Used to unable control visibility on demand
    /// Please try to use Event based situations as much as possible.
    /// </summary>
    public interface IMessageBox
    {
        /// <summary>
        /// The message type selects how the message is presented to the user.
        /// </summary>
        void Show(string message, MessageType messageType);

        /// <summary>
        /// Shows a main message with a list of detail lines under it.
        /// </summary>
        void ShowDetails(string message, List<string> messageDetail, MessageType messageType);

        #region
        bool Visible { get; set; }
        #endregion
    }

    /// <summary>
    /// Values start at 1, so a default of 0 matches none of them.
    /// </summary>
    public enum MessageType
    {
        Error = 1,
        Info = 2,
        Success = 3,
        Warning = 4
    }
}
