/*
 * Round-trips an object through XML: InitFrom reads an element, ToXml builds one, under
 * WrapperElementName.
 */
using System.Xml.Linq;

namespace Velvetro.Framework.Domain.Xml;

public interface IXmlWrappable
{
    string WrapperElementName { get; set; }

    void InitFrom(XElement elementDefinition);

    XElement ToXml();
}
