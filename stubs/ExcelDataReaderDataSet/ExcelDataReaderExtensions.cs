// Stands in for the package ExcelDataReader.DataSet (not served): AsDataSet over the served ExcelDataReader.
using System;
using System.Data;

namespace ExcelDataReader
{
    public class ExcelDataTableConfiguration
    {
        public bool UseHeaderRow { get; set; }
    }

    public class ExcelDataSetConfiguration
    {
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    public static class ExcelDataReaderExtensions
    {
        public static DataSet AsDataSet(this IExcelDataReader self, ExcelDataSetConfiguration configuration = null)
        {
            var result = new DataSet();
            self.Reset();
            do
            {
                var tableConfig = configuration?.ConfigureDataTable?.Invoke(self) ?? new ExcelDataTableConfiguration();
                var table = new DataTable(self.Name);
                bool first = true;
                while (self.Read())
                {
                    if (first)
                    {
                        for (int i = 0; i < self.FieldCount; i++)
                        {
                            string name = tableConfig.UseHeaderRow ? Convert.ToString(self.GetValue(i)) : null;
                            if (string.IsNullOrEmpty(name)) name = "Column" + i;
                            string unique = name;
                            for (int n = 1; table.Columns.Contains(unique); n++) unique = name + "_" + n;
                            // Every column is typed object in this stub, whereas the package by
                            // default gives each column the type of the values it holds.
                            table.Columns.Add(unique, typeof(object));
                        }
                        first = false;
                        if (tableConfig.UseHeaderRow) continue;
                    }
                    var row = table.NewRow();
                    for (int i = 0; i < self.FieldCount && i < table.Columns.Count; i++)
                        row[i] = self.GetValue(i) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
                result.Tables.Add(table);
            }
            while (self.NextResult());
            result.AcceptChanges();
            return result;
        }
    }
}
