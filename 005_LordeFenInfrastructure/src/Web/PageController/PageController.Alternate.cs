/*
 * Base for page-level classes. It holds the connection-string options, plus protected slots for a
 * message box, a confirmation box and two labels that derived pages assign and read.
 */
using LordeFen.Core;
using Microsoft.Extensions.Options;
using System.Reflection.Emit;

namespace LordeFen.Infrastructure.Web.PageController
{
    /// <summary>
    /// Controller of pages with properties and methods which can be used by all page level classes
    /// </summary>
    public class PageController
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Set by its initializer and readonly, with no constructor assigning it, so it is always
        /// true.
        /// </summary>
        public readonly bool AllowMoreSessions = true;
        private IMessageBox _MessageBox;
        private IConfirmationBox _ConfirmationBox;
        private Label _DialogHeaderLabel;
        private Label _ScreenNamelabel;

        public PageController(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// These accessors store and return the value unchanged; until a derived page assigns one,
        /// the interface-typed boxes return null.
        /// </summary>
        protected IMessageBox MessageBox
        {
            get { return _MessageBox; }
            set
            {
                _MessageBox = value;
            }
        }

        protected IConfirmationBox ConfirmationBox
        {
            get { return _ConfirmationBox; }
            set
            {
                _ConfirmationBox = value;
            }
        }
        protected Label DialogHeaderLabel
        {
            get { return _DialogHeaderLabel; }
            set
            {
                _DialogHeaderLabel = value;
            }
        }
        protected Label ScreenNamelabel
        {
            get { return _ScreenNamelabel; }
            set
            {
                _ScreenNamelabel = value;
            }
        }

        /// <summary>
        /// None is the zero value, so it is what an unset field of this type holds.
        /// </summary>
        public enum MasterPageEnum
        {
            None,
            Main,
            Emrd,
            Dialog
        }

    }
}
