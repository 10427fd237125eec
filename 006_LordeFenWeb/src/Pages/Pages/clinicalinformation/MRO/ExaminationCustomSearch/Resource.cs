namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    /// <summary>
    /// Named SQL texts that this screen reads. Their text is not in this repository, so each holds none.
    /// </summary>
    public static class Resource
    {
        public static readonly string mro_business_combine = string.Empty;
        public static readonly string mro_departmentgroup_combine = string.Empty;
        public static readonly string mro_Desigantion_combine = string.Empty;
        public static readonly string mro_national_combine = string.Empty;
        public static readonly string mro_Targetpopulation_combine = string.Empty;
    }
}
