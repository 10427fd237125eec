/*
 * Turns a list of objects into a DataSet holding one table, with one column per public property of
 * T and one row per list item. An empty list yields the columns with no rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Reflection;

namespace LordeFen.Report.Pages
{
    public static class ConvertDatasetFromList
    {
        public static DataSet ToDataSet<T>(this IList<T> list)
        {
            var type = typeof(T);
            DataSet ds = new DataSet();
            DataTable tbl = new DataTable();
            ds.Tables.Add(tbl);

            foreach (var prop in type.GetProperties())
            {
                var type1 = prop.PropertyType;
                // DataColumn does not accept Nullable<T> column types, so a property of type int?
                // becomes an int column here.
                if (type1.IsGenericType && type1.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    type1 = type1.GetGenericArguments()[0];
                }
                tbl.Columns.Add(prop.Name, type1);
            }

            foreach (T item in list)
            {
                DataRow rw = tbl.NewRow();
                foreach (var prop in type.GetProperties())
                {
                    // Null property values are stored as DBNull.Value, which is how a DataRow
                    // marks an empty cell.
                    rw[prop.Name] = prop.GetValue(item, null) ?? DBNull.Value;
                }

                tbl.Rows.Add(rw);
            }

            return ds;
        }
    }
}
