using System.Data;

namespace LordeFen.Web.Controllers
{
    public partial class CommonExaminationValidation
    {
        /// <summary>
        /// Trims every string cell of the sheet in place; DBNull cells stay as they are.
        /// </summary>
        public void TrimAllStringFields(DataSet dataSet)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (DataRow row in table.Rows)
                {
                    foreach (DataColumn column in table.Columns)
                    {
                        if (column.DataType == typeof(string) && row[column] != DBNull.Value)
                            row[column] = row[column].ToString().Trim();
                    }
                }
            }
        }
    }
}
