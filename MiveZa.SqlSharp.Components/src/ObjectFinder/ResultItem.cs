/*
 * A list view row for one object-search result holds the object's id, schema and definition and
 * its short type code; setting the code also picks the row's icon, and the code can be read back
 * as a ShortObjectTypes value.
 */
using System;
using System.Windows.Forms;

namespace MiveZa.SqlSharp.Components.ObjectFinder
{
    /// <summary>
    /// an item for the result list.
    /// </summary>
    public class ResultItem: ListViewItem
    {
        private string _type;
        public int Id { get; set; }

        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                // The match ignores case, so "fn" still gets icon 3. An unlisted code leaves
                // ImageIndex unchanged, and a null value throws here.
                switch (_type.ToUpper())
                {
                    case "P":
                        ImageIndex = 2;
                        break;

                    case "FN":
                        ImageIndex = 3;
                        break;

                    case "TF":
                        ImageIndex = 4;
                        break;

                    case "TR":
                        ImageIndex = 5;
                        break;

                    case "U":
                        ImageIndex = 0;
                        break;

                    case "V":
                        ImageIndex = 1;
                        break;
                }
            }
        }

        public ShortObjectTypes ShortObjectType
        {
            get
            {
                // Unlike the setter, Enum.Parse matches case exactly. It throws if Type was never
                // set or names no enum member.
                return (ShortObjectTypes)Enum.Parse(typeof (ShortObjectTypes), _type);
            }
        }

        public string Schema { get; set; }

        public string Definition { get; set; }
    }
}
