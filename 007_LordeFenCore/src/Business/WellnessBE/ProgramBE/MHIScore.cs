/*
 * Nests the request for updating MHI scores: a list of items, each naming a main type, setup
 * group, setup and store location, plus one examination type id held as a string.
 */
using System.Collections.Generic;
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class MHIScore
    {
        public class UpdateMHIScoreRequest
        {
            public List<UpdateMHIScoreItem> Items { get; set; }

            public string ddlExaminationTypeId { get; set; }
        }
        public class UpdateMHIScoreItem
        {
            public int MaINTypeId { get; set; }
            public int SetupGroupId { get; set; }
            public int SetupId { get; set; }
            public int StoreLocationId { get; set; }
        }
    }
}
