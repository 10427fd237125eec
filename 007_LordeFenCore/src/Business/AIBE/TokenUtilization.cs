/*
 * Records the token counts for one AI request, keyed by type and request id. ModelId starts at 1.
 * The three counts are short, so each can hold at most 32767.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace LordeFen.Core.Business.AIBE
{
    public class TokenUtilization
    {
        public int Id { get; set; }
        public short TypeId { get; set; }
        public int RequestId { get; set; }
        public short ModelId { get; set; } = 1;
        public string ModelName { get; set; } = string.Empty;
        public short RequestToken { get; set; }
        public short ResponseToken { get; set; }
        public short TotalToken { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
