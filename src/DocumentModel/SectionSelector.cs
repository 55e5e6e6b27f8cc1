using System;
using System.Collections;
using System.Windows.Forms;

namespace AMP.DocumentModel
{
    /// <summary>
    /// Tree of the section codes WrittenFormCache holds for one id: each code sits under the default
    /// code of its structured title (a code with a related code sits under that code).
    /// </summary>
    public class SectionSelector : UserControl
    {
        private TreeView tree;
        private string id_;
        private bool singleSelect_;
        private bool checking_;

        public SectionSelector(string id)
        {
            id_ = id;
            tree = new TreeView();
            tree.CheckBoxes = true;
            tree.Dock = DockStyle.Fill;
            tree.AfterCheck += new TreeViewEventHandler(tree_AfterCheck);
            Controls.Add(tree);
            Size = new System.Drawing.Size(400, 300);
        }

        public bool SingleSelect
        {
            set { singleSelect_ = value; }
        }

        /// <summary>
        /// Shows the children of parentCode, or the whole tree when it is null or has none; no
        /// code is ticked afterwards.
        /// </summary>
        public void fill(string parentCode)
        {
            SortedList titles = new SortedList();
            Hashtable parents = new Hashtable();
            foreach (string code in WrittenFormCache.getCodes(id_))
            {
                titles[WrittenFormCache.getDisplayCodeTitle(id_, code, true)] = code;
                parents[code] = WrittenFormCache.getDefaultCodeForCode(id_, code);
            }
            // A code is a child of its title's default code when that is another known code.
            Hashtable children = new Hashtable();
            ArrayList roots = new ArrayList();
            foreach (DictionaryEntry entry in titles)
            {
                string parent = (string)parents[entry.Value];
                if (parent == (string)entry.Value || !parents.ContainsKey(parent))
                {
                    roots.Add(entry);
                }
                else
                {
                    if (!children.ContainsKey(parent))
                    {
                        children[parent] = new ArrayList();
                    }
                    ((ArrayList)children[parent]).Add(entry);
                }
            }
            tree.BeginUpdate();
            tree.Nodes.Clear();
            if (parentCode != null && children.ContainsKey(parentCode))
            {
                roots = (ArrayList)children[parentCode];
            }
            addNodes(tree.Nodes, roots, children);
            tree.EndUpdate();
        }

        private void addNodes(TreeNodeCollection nodes, ArrayList entries, Hashtable children)
        {
            foreach (DictionaryEntry entry in entries)
            {
                TreeNode node = nodes.Add((string)entry.Value, (string)entry.Key);
                ArrayList below = (ArrayList)children[entry.Value];
                // Removed before the descent, so a loop of related codes ends.
                children.Remove(entry.Value);
                if (below != null)
                {
                    addNodes(node.Nodes, below, children);
                }
            }
        }

        /// <summary>
        /// Ticks and shows the code when the tree holds it.
        /// </summary>
        public void select(string code)
        {
            TreeNode[] found = code.Length > 0 ? tree.Nodes.Find(code, true) : new TreeNode[0];
            if (found.Length > 0)
            {
                found[0].Checked = true;
                tree.SelectedNode = found[0];
            }
        }

        public string getSelectedCodes()
        {
            string codes = "";
            foreach (TreeNode node in tree.Nodes)
            {
                codes = addSelectedCodes(node, codes);
            }
            return codes.Trim();
        }

        private string addSelectedCodes(TreeNode node, string codes)
        {
            if (node.Checked)
            {
                codes += node.Name + " ";
            }
            foreach (TreeNode child in node.Nodes)
            {
                codes = addSelectedCodes(child, codes);
            }
            return codes;
        }

        private void tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (!singleSelect_ || !e.Node.Checked || checking_)
            {
                return;
            }
            checking_ = true;
            foreach (TreeNode node in tree.Nodes)
            {
                uncheckOthers(node, e.Node);
            }
            checking_ = false;
        }

        private void uncheckOthers(TreeNode node, TreeNode keep)
        {
            if (node != keep)
            {
                node.Checked = false;
            }
            foreach (TreeNode child in node.Nodes)
            {
                uncheckOthers(child, keep);
            }
        }
    }
}
