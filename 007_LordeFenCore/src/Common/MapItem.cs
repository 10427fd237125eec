namespace LordeFen.Core.Common
{
    /// <summary>
    /// One result set of clConn.ExecuteQueryMultipleAsync: the row type, "Single" or "ToList",
    /// and the property of the returned object that receives it.
    /// </summary>
    public class MapItem
    {
        public MapItem(Type type, string dataRetriveType, string propertyName)
        {
            Type = type;
            DataRetriveType = dataRetriveType;
            PropertyName = propertyName;
        }

        public Type Type { get; set; }
        public string DataRetriveType { get; set; }
        public string PropertyName { get; set; }
    }
}
