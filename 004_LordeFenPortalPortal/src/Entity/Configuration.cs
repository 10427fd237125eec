/*
 * Carries a key string alongside organisation, user and store location identifiers.
 */
using System;

namespace LordeFen.Portal.Portal.Entity
{
	public class Configuration
	{
		public string Key { get; set; }
		public int OrgId { get; set; }

        public Int64 UserId { get; set; }
        public int StorelocationId { get; set; }
    }
	
}
