/*
 * Describes an enrollment option on a communication, linked by CommunicationId. List is a single
 * string, not a collection.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.CommunicationBE
{
    public class CommunicationEnrollment
    {
        public int Id { get; set; }
        public int CommunicationId { get; set; }
        public short OrgId { get; set; }
        public string EnrollmentFor { get; set; }
        public short AnswerTypeId { get; set; }
        public string List { get; set; }
    }
}
