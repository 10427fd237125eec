/*
 * Id and TitleResourceKey are nullable, so an unset value differs from zero.
 */
using System;

namespace LordeFen.Core.Framework.BaseFrameworkBE
{
   public class ModuleBase
    {
        public int? Id { get; set; }
        public string Title { get; set; }
        public Int16? TitleResourceKey { get; set; }
    }
}
