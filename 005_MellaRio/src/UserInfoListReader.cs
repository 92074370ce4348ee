/*
 * Turns each userInfo child of a user list element into a RevisionUser added to the owner's
 * collection, filling its name, id, guid and timestamp from attributes. Other children are
 * skipped.
 */
using System;
using System.Globalization;
using System.Xml;

internal class UserInfoListReader
{
  private OwnerObject owner;

  internal UserInfoListReader(OwnerObject ownerObject) => this.owner = ownerObject;

  internal void ReadUsers(XmlTextReader reader)
  {
    reader.MoveToContent();
    // A self-closing list has no children, and reading into it would move the reader past the list
    // element.
    if (reader.IsEmptyElement)
      return;
    reader.Read();
    while (XmlHelper.SkipToElement(reader))
    {
      if (reader.LocalName == "userInfo")
      {
        RevisionUser user = new RevisionUser();
        // The user is added before its attributes are read, so a user with no attributes is still
        // kept with default values.
        this.owner.class2220_0.method_1(user);
        if (reader.HasAttributes)
        {
          while (reader.MoveToNextAttribute())
          {
            switch (reader.LocalName)
            {
              case "name":
                user.string_0 = reader.Value;
                continue;
              case "id":
                user.int_0 = TextUtil.smethod_93(reader.Value);
                continue;
              case "guid":
                user.byte_0 = TextUtil.smethod_265(reader.Value).ToByteArray();
                continue;
              case "dateTime":
                user.dateTime_0 = DateTime.ParseExact(reader.Value, "yyyy-MM-dd\\THH:mm:ss", (IFormatProvider) CultureInfo.InvariantCulture);
                continue;
              default:
                continue;
            }
          }
          reader.MoveToElement();
        }
      }
      // After MoveToElement the reader is back on the element, so Skip moves past the whole
      // userInfo subtree or any other child.
      reader.Skip();
    }
  }
}
