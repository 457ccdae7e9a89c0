using System.Xml.Serialization;

namespace SqlSharp.Framework.AddinControls
{
    /// <summary>
    /// Adds no members; exists so toolbar entries map to the "button" XML element.
    /// </summary>
    [XmlRoot("button")]
    public class CommandButton : CommandControl
    {
    }
}
