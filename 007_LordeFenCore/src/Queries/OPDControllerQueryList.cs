/*
 * Non-obsolete column-master fields of one column type as Value/Text pairs, ordered by id, read
 * without locks.
 */
namespace LordeFen.Core.Queries
{
    public static class OPDControllerQueryList
    {
        public const string bindCheckFeildList = "SELECT DISTINCT Id AS Value ,FieldName AS Text FROM mis.tColumnsMaster WITH (NOLOCK) WHERE IsObsolete = @rIsObsolete AND  ColumnType =@rColumnType  ORDER BY Id";
    }
}
