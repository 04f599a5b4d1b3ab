/*
 * Pairs any item with any tag object, and shows only the item, reformatted through
 * Print.FormatCamelCase.
 */
using System;

namespace ApplicationSuiteLibrary
{
  public class ItemWithTag
  {
    private Object _item = null;
    public Object Item
    {
      get { return this._item; }
      set { this._item = value; }
    }
    private Object _tag = null;
    public Object Tag
    {
      get { return this._tag; }
      set { this._tag = value; }
    }
    public ItemWithTag(Object item, Object tag)
    {
      this.Item = item;
      this.Tag = tag;
    }
    public override string ToString()
    {
      // Item must be non-null here, and the Tag never changes the shown text.
      string returnString = Print.FormatCamelCase(Item.ToString());
      return returnString;
    }
  }
}
