/*
 * Converts a TreeView to and from XML in which each node is an Item element under a Menu root. A
 * node's Text goes in a Title attribute, and its Tag, as text, goes in a CDATA section.
 * TreeView2Xml walks the nodes recursively and saves to disk only when a path is given.
 * Xml2TreeView clears the tree and rebuilds it from the root's children, making a node from each
 * element.
 */
using System.Windows.Forms;
using System.Xml;

namespace MiveZa.Windows.Forms.Controls.Trees
{
    public static class TreeViewHelper
    {
        public static XmlDocument TreeView2Xml(TreeView treeView, string filePath)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Menu></Menu>");
            XmlNode rootNode = doc.DocumentElement;
            var dec = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            doc.InsertBefore(dec, rootNode);

            TreeNode2Xml(treeView.Nodes, rootNode);
            if (!string.IsNullOrEmpty(filePath))
                doc.Save(filePath);
            return doc;
        }


      
        public static void Xml2TreeView(XmlDocument xmlDoc, TreeView treeView)
        {
            XmlNodeList itemNodes = xmlDoc.DocumentElement.ChildNodes;
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            XmlNode2TreeNode(itemNodes, treeView.Nodes);
            treeView.EndUpdate();
        }



        private static void TreeNode2Xml(TreeNodeCollection treeNodes, XmlNode xmlNode)
        {
            XmlDocument doc = xmlNode.OwnerDocument;
            foreach (TreeNode node in treeNodes)
            {
                XmlNode xn = doc.CreateNode("element", "Item", "");
                XmlAttribute titleAttr = doc.CreateAttribute("Title");
                titleAttr.Value = node.Text;
                xn.Attributes.Append(titleAttr);
                // The Tag must be appended before any child Item, because the reader takes a Tag
                // only from an element's first child.
                if (node.Tag != null)
                    xn.AppendChild(doc.CreateCDataSection(node.Tag.ToString()));
                //node是父节点
                xmlNode.AppendChild(xn);
                if (node.Nodes.Count > 0)
                    TreeNode2Xml(node.Nodes, xn);
            }
        }

        private static void XmlNode2TreeNode(XmlNodeList xmlNodes, TreeNodeCollection treeNodes)
        {
            foreach (XmlNode xn in xmlNodes)
            {
                if (xn.NodeType == XmlNodeType.Element)
                {
                    var tn = new TreeNode();
                    // Every element needs a Title attribute; without one, reading Value throws.
                    tn.Text = xn.Attributes["Title"].Value;
                    if (xn.HasChildNodes)
                    {
                        if (xn.ChildNodes[0].NodeType == XmlNodeType.CDATA)
                        {
                            tn.Tag = xn.ChildNodes[0].Value;
                        }
                        // Recursing over all children includes the CDATA node, which is passed
                        // over since only elements become nodes.
                        XmlNode2TreeNode(xn.ChildNodes, tn.Nodes);
                    }
                    treeNodes.Add(tn);
                }
            }
        }
    }
}
