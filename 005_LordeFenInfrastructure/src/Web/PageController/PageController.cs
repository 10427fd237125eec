using System.Data.Common;
using System.Reflection.Emit;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using System.Web;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Web.PageController;

/// <summary>
/// Holds page UI elements that subclasses assign through the protected properties.
/// </summary>
public class PageController
{
    public enum MasterPageEnum
    {
        /// <summary>
        /// None is the first member, so it is the enum's default value.
        /// </summary>
        None,
        Main,
        Emrd,
        Dialog
    }

    private readonly IOptions<ConnectionStrings> strConnectionString;
    /// <summary>
    /// Null until assigned through MessageBox or ConfirmationBox; those getters return null before
    /// then.
    /// </summary>
    private IMessageBox? _MessageBox;
    private IConfirmationBox? _ConfirmationBox;
    private Label _DialogHeaderLabel;
    private Label _ScreenNamelabel;

    public PageController(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }

    /// <summary>
    ///     To verify for multiple session in case of any other tab or browser are using.
    ///     AllowMoreSessions
    /// </summary>
    /// <returns></returns>
    public readonly bool AllowMoreSessions = true;

    #region "Protected Methods"

    /// <summary>
    ///     To Show and hide the MessageBox
    /// </summary>
    protected IMessageBox MessageBox
    {
        get => _MessageBox;
        set => _MessageBox = value;
    }

    /// <summary>
    ///     To Show Confirmation
    /// </summary>
    /// <returns></returns>
    protected IConfirmationBox ConfirmationBox
    {
        get => _ConfirmationBox;
        set => _ConfirmationBox = value;
    }

    /// <summary>
    ///     To Fill header of the screen
    /// </summary>
    protected Label DialogHeaderLabel
    {
        get => _DialogHeaderLabel;
        set => _DialogHeaderLabel = value;
    }

    /// <summary>
    ///     To Fill Screen name in Error log table
    /// </summary>
    protected Label ScreenNamelabel
    {
        get => _ScreenNamelabel;
        set => _ScreenNamelabel = value;
    }

    #endregion
}
