/*
 * Holds one question, linked by QuestionSubGroupId to a sub group and by QuestionAnswerTypeId to
 * an answer type. Text fields carry the answer, sub group and main group for display.
 */
using System;

namespace LordeFen.Core.Framework.BIBE
{
    public class QuestionMaster
    {
        public int Id { get; set; }

        public int QuestionSubGroupId { get; set; }

        public string Name { get; set; }

        public int QuestionAnswerTypeId { get; set; }

        public bool IsObsolete { get; set; }

        public Int64 CreatedUserId { get; set; }

        public Int32 OrgId { get; set; }

        public string QuestionAnswer { get; set; }

        public string QuestionSubGroup { get; set; }

        public string MainGroup { get; set; }

        /// <summary>
        /// MainGroupId is carried alongside QuestionSubGroupId, so both levels are available
        /// without another lookup.
        /// </summary>
        public int MainGroupId { get; set; }
    }
}
