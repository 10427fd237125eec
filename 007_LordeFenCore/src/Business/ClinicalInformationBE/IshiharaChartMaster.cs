/*
 * Describes one chart entry with its number, type, image path and answers; Answer and
 * EmployeeAnswer are nullable, so a null marks a missing answer as distinct from 0, and Result is
 * stored rather than computed from them.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class IshiharaChartMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string UndefinedAnswer { get; set; }
        public string ImagePath { get; set; }
        public bool IsSelected { get; set; }
        public int IshiharaChartId { get; set; }
        public long SourceId { get; set; }
        public int? Answer { get; set; }
        public int? EmployeeAnswer { get; set; }
        public string Result { get; set; }
        public int ChartNo { get; set; }
        public string ChartType { get; set; }
    }
}
