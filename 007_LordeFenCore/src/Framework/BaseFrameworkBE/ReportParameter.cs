/*
 * One named stored-procedure parameter, with its DbType and an untyped value.
 */
using System;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class ReportParameter
    {
        public string Name { get; set; }
        public System.Data.DbType Type { get; set; }
        public object Value { get; set; }
    }
}
