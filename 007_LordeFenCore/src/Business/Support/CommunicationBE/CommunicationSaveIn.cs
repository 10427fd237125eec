/*
 * Bundles everything needed to save a communication in one request: the header, its documents, its
 * assigned parties and its enrollment options. It also carries the organisation, the creator and a
 * temporary folder name. With no constructor, all three lists start as null.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.CommunicationBE
{
    public class CommunicationSaveIn
    {
        public int Id { get; set; }
        public short OrgId { get; set; }
        public string TempFolder { get; set; }        
        public long CreatedUserId { get; set; }
        public Communication Communication { get; set; }
        public List<CommunicationDocument> CommunicationDocuments { get; set; }
        public List<CommunicationAssignEmployee> CommunicationAssignEmployees { get; set; }
        public List<CommunicationEnrollment> CommunicationEnrollments { get; set; }
    }
}
