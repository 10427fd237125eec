namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    /// <summary>
    /// Query texts of the general templates. Their text is not in this repository.
    /// </summary>
    public static class GeneralTemplateQueries
    {
        public static readonly string BindGeneralTemplateChildTable = "";
    }
}
