/*
 * Holds one master screen value with a numeric code, a text code, a title and an order index.
 */
namespace LordeFen.Core.Framework.UtilityBE
{
  public class MasterScreenValues
  {
    public int Id { get; set; }

    public int CodeNo { get; set; }

    public string Code { get; set; }

    public string Title { get; set; }

    public int OrderIndex { get; set; }
  }
}
