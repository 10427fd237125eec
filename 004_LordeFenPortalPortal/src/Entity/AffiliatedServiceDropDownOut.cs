/*
 * One dropdown option for an affiliated service: a numeric Id and its display Title.
 */
namespace LordeFen.Portal.Portal.Entity
{
  

    public class AffiliatedServiceDropDownOut
        {
        public int Id { get; set; }

        public string Title { get; set; }
    }


}
