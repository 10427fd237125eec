/*
 * A key/value pair for one drop-down entry, each part stored in a private field behind a plain
 * property.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class DropDownManagerProperties
    {
        private string _Value;
        private string _Key;

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
    }
}
