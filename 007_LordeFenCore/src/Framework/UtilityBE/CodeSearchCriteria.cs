/*
 * A value type bundling the settings a code-and-remark lookup reads: length limits, field widths,
 * labels, field names, visibility and mandatory flags, and a selection filter.
 */
using System;

namespace LordeFen.Core.Framework.UtilityBE
{
   /// <summary>
   /// Being a struct, assigning or passing it copies every field, so changes to a copy do not reach
   /// the caller. A default instance has zero ints, false flags and null strings.
   /// </summary>
   public struct CodeSearchCriteria
    {
        public Int32 CodeContentMaxLength;
        public Int32 RemarkContentMaxLength;
        public Int32 CodeFieldWidth;
        public Int32 RemarkFieldWidth;
        public bool IsRemarkFieldInVisible;
        public String TableTitle;
        public String IDFieldName;
        public String CodeFieldLabel;
        public String RemarkFieldLabel;
        public String WindowTile;
        public bool IsOtherTypeFieldVisible;
        public bool IsFieldContentMandatory;
        public String OtherTypeFieldLabel;
        public String OtherTypeField;
        public String CodeField;
        public String RemarkField;
        public bool AllRecords;
        public String SelectCondition;
    }
}
