/*
 * Wraps a list in a new DataSet whose only table is the one
 * CommonController.ConvertListToDataTable builds from it.
 */
using System.Data;
using LordeFen.Web.Controllers;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestParametersUpdate
{
    internal static class ConvertDatasetFromList
    {
        internal static DataSet ToDataSet<T>(List<T> list)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(CommonController.ConvertListToDataTable(list));
            return ds;
        }
    }
}
