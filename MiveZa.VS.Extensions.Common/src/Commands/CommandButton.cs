/*
 * Lets an XML "button" element deserialize into a menu entry with all the same attributes.
 */
using System.Xml.Serialization;

namespace MiveZa.VS.Extensions.Common.Commands
{
    [XmlRoot("button")]
    public class CommandButton : CommandMenu
    {
    }
}
