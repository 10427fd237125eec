/*
 * One screen with its menu, page URL, group, task and PHI access level.
 */
using System;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class Screen
    {
        public string Menu { get; set; }
        public int MenuId { get; set; }
        public string PageUrl { get; set; }
        public int ScreenGroupId { get; set; }
        public string ScreenGroupName { get; set; }

        public int ScreenId { get; set; }
        public bool ScreenIsObsolete { get; set; }
        public string ScreenTitle { get; set; }
        public int TaskId { get; set; }
        /// <summary>
        /// Int16, so the level must fit in -32768 to 32767.
        /// </summary>
        public Int16 PHIAccessLevel { get; set; }
    }
}
