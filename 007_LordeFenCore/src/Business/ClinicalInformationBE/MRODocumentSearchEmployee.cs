/*
 * Carries file details (name, path and extension) alongside the setup, type, user, store location,
 * source type, OPD and config ids and flags used for an employee document search. It only holds
 * values, and nothing here runs the search.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class MRODocumentSearchEmployee
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string MainType { get; set; }
        public string SetupMaster { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string FullName { get; set; }
        public string Extension { get; set; }
        public long SetupMasterId { get; set; }
        public long StoreLocationId { get; set; }
        public long UserSourceId { get; set; }
        public long UserId { get; set; }
        public int OrgId { get; set; }
        public int SetupId { get; set; }
        public int MainTypeId { get; set; }
        public bool SetUpFlag { get; set; }
        public bool IsIncludeOPD { get; set; }
        public int SourceTypeId { get; set; }
        public long OpdId { get; set; }
        public int ConfigId { get; set; }



    }
}
