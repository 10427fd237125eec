namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ExaminationCountForJoin
{
    // The round-group and round lists of the organisation; their texts are not in this repository.
    public static class Queries
    {
        public const string uDropDownRoundGroup = "";
        public const string uDropDownRound = "";
    }
}
