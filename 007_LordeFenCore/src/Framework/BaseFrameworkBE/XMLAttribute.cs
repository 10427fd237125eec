/*
 * An attribute for properties only, once per property and inherited, whose XmlConversion flag
 * starts true.
 */
using System;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    [AttributeUsage(System.AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class XMLAttribute : System.Attribute
    {
        /// <summary>
        /// Both the initializer and the constructor set true, so only a named argument such as
        /// XmlConversion = false changes it.
        /// </summary>
        private bool _XmlConversion = true;

        public XMLAttribute()
        {
            _XmlConversion = true;
        }
        public bool XmlConversion
        {
            get { return _XmlConversion; }
            set { _XmlConversion = value; }
        }

    }
}
