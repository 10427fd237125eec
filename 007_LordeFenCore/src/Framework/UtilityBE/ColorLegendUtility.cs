/*
 * Holds one legend entry as an id, a title, a value and a key.
 */
namespace LordeFen.Core.Framework.UtilityBE
{
  public class ColorLegendUtility
  {

    public int Id { get; set; }
    
    public string ItemTitle { get; set; }
    
    public string ItemValue { get; set; }

    public string ItemKey { get; set; }
  }
}
