/*
 * Builds a navigation tree from XML elements and raises ShowForm with a node's Tag when that node
 * is clicked. Bind reads the children of the document's second top-level node and recurses through
 * the elements whose name matches MenuNodeName. It takes each entry's text, tag and image key from
 * attributes whose names can be configured. Entries can be hidden by overriding IsNodeShown or by
 * passing a permission list. Afterwards, top-level entries with neither children nor a tag are
 * dropped, the tree is expanded and the first node is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace MiveZa.Windows.Forms.Controls.Trees
{
    public class TreeViewMenu : TreeView
    {
        public TreeViewMenuClickEventHandler ShowForm;

        private XmlDocument _doc;

        /// <summary>
        /// Blocks re-entry: a click that arrives while a ShowForm handler is still running is
        /// ignored.
        /// </summary>
        private bool _loading;

        /// <summary>
        /// Null means no permission filtering. It is set only by the two-argument Bind and stays in
        /// force for later one-argument calls.
        /// </summary>
        private IList<string> _permissions;

        public TreeViewMenu()
        {
            NodeMouseClick += TreeViewMenu_NodeMouseClick;
        }

        public string MenuNodeName { get; set; } = "Menu";

        public string ImageKeyNodeName { get; set; } = "ImageKey";

        public string TagNodeName { get; set; } = "Tag";

        public string TextNodeName { get; set; } = "Text";

        public string PermissionIdNodeName { get; set; } = "PermissionId";

        public void Bind(XmlDocument xml)
        {
            _doc = xml;
            Nodes.Clear();
            XmlNodeList nodes = _doc.ChildNodes[1].ChildNodes;
            BindTreeViewSub(this, null, nodes);
            RemoveChildlessNodes();
            ExpandAll();
            if (Nodes.Count > 0)
                SelectedNode = Nodes[0];
        }

        public void Bind(XmlDocument xml, IList<string> permissions)
        {
            _permissions = permissions;
            Bind(xml);
        }

        protected virtual bool IsNodeShown(XmlNode node)
        {
            return true;
        }

        protected static bool IsXmlNodeContainsAttribute(XmlNode node, string attributeName)
        {
            if (node.Attributes == null) return false;

            for (int i = 0; i < node.Attributes.Count; i++)
            {
                if (node.Attributes[i].Name == attributeName)
                    return true;
            }
            return false;
        }

        private void BindTreeViewSub(TreeView tree, TreeNode parentNode, XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                if (string.Compare(node.Name, MenuNodeName, StringComparison.OrdinalIgnoreCase) != 0) continue; //只看Menu节点
                if (!IsNodeShown(node)) continue;

                //如果有权限集
                if (_permissions != null && node.Attributes[PermissionIdNodeName] != null
                    && (!string.IsNullOrEmpty(node.Attributes[PermissionIdNodeName].Value) &&
                        !_permissions.Contains(node.Attributes[PermissionIdNodeName].Value)))
                    continue;

                // The text attribute is required; the tag and image key stay null when absent.
                var newNode = new TreeNode
                {
                    Text = node.Attributes[TextNodeName].Value,
                    Tag = IsXmlNodeContainsAttribute(node, TagNodeName) ? node.Attributes[TagNodeName].Value : null,
                    ImageKey = IsXmlNodeContainsAttribute(node, ImageKeyNodeName) ? node.Attributes[ImageKeyNodeName].Value : null
                };

                if (parentNode != null)
                    parentNode.Nodes.Add(newNode);
                else
                    tree.Nodes.Add(newNode);

                // Recursion runs only for added entries, so a skipped entry's descendants are
                // skipped too.
                BindTreeViewSub(tree, newNode, node.ChildNodes);
            }
        }

        private void TreeViewMenu_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            ShowFormForTreeNode(e.Node);
        }

        private void RemoveChildlessNodes()
        {
            // Only the top level is checked. ToList takes the matches before any removal, so the
            // collection isn't changed while it is enumerated.
            Nodes.Cast<TreeNode>()
                .Where(node => node.Nodes.Count == 0 && (node.Tag == null || string.IsNullOrEmpty(node.Tag.ToString())))
                .ToList().ForEach(node => Nodes.Remove(node));
        }

        private void ShowFormForTreeNode(TreeNode node)
        {
            if (node.Tag != null && !string.IsNullOrEmpty(node.Tag.ToString()))
            {
                if (_loading) return;
                _loading = true;
                try
                {
                    if (ShowForm != null)
                        ShowForm(this, node.Tag.ToString());
                }
                finally
                {
                    _loading = false;
                }
            }
        }
    }
}
