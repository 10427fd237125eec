/*
 * One menu node with its screen, page, module, order and permission; ChildMenuList holds children
 * of the same type, forming a tree, with ParentMenuID linking each node back to its parent.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class Menu
    {
        /// <summary>
        /// Null unless assigned; a leaf may leave it null or empty.
        /// </summary>
        public List<Menu> ChildMenuList { get; set; }
        public int MenuID { get; set; }
        public string MenuTitle { get; set; }
        public int ModuleId { get; set; }
        public int OrderNumber { get; set; }
        public string PagePath { get; set; }
        public string PageURL { get; set; }
        public int ParentMenuID { get; set; }
        public int Permission { get; set; }
        public int ScreenId { get; set; }
        public int ScreenResourceKey { get; set; }
        public string ScreenTitle { get; set; }
        public int TaskId { get; set; }

        public string Icon { get; set; }
    }
}
