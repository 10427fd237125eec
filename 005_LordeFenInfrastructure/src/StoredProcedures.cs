namespace LordeFen.Infrastructure
{
    public static partial class StoredProcedures
    {
        /// <summary>
        /// The columns an import of the given functionality expects, in sheet order.
        /// </summary>
        public const string WebspRetrievePortalData = "select FieldName from [sCommon].[tImportFieldMaster] where FunctionalityName = @rFunctionalityName order by ColumnIndex";
    }
}
