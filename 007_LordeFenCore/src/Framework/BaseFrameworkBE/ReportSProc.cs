/*
 * A stored procedure's name, its parameter list, and the table name for its results.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class ReportSProc
    {
        public string Name { get; set; }
        public List<ReportParameter> Parameters { get; set; }
        public string TableName { get; set; }
    }
}
