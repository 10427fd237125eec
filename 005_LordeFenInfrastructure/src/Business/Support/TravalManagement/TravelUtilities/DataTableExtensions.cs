/*
 * Maps DataTable rows to objects by reflection: each row creates a new T, and every public
 * instance property whose name matches a column is converted and set. Properties without a
 * matching column, and cells holding DBNull, leave T's default values in place. Matched properties
 * need a public setter.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System;
using System.Linq;

namespace LordeFen.Infrastructure.Business.Support.TravalManagement.TravelUtilities
{
    public static class DataTableExtensions
    {
        public static List<T> ToList<T>(this DataTable dt) where T : new()
        {
            List<T> items = new List<T>();
            // A null or empty table yields an empty list, never null.
            if (dt == null || dt.Rows.Count == 0)
                return items;
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (DataRow row in dt.Rows)
            {
                T item = new T();

                foreach (PropertyInfo prop in properties)
                {
                    if (dt.Columns.Contains(prop.Name) && row[prop.Name] != DBNull.Value)
                    {
                        // Nullable properties convert to their underlying type, so an Int32 cell
                        // of 5 for an int? property is stored as 5. A cell value that cannot be
                        // converted makes Convert.ChangeType throw.
                        var type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                        var val = Convert.ChangeType(row[prop.Name], type);
                        prop.SetValue(item, val);
                    }
                }
                items.Add(item);
            }
            return items;
        }
    }
}
