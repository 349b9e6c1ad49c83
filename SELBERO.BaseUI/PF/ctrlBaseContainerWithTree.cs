/*
 * Lays out a header, a tree of entries and a page panel, and shows the page of the selected entry.
 * Callers add entries with AddTreeItem before the container is initialised. OnContainerInitialised
 * then sets each entry's text from the DisplayManager, appends tile values, expands the tree and
 * selects the first entry that has a page type. Selecting an entry creates its page from the
 * stored type on first use, binds it to the DisplayManager and hides every other page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SELBERO.BaseUI;
using SELBERO.BaseUI.Container;
using SELBERO.BaseUI.GenericControl;
using SELBERO.PF.BaseUi.Classes;
using SELBERO.PF.BaseUi.UI.Controls;
using SELBERO.PF.BaseUi.UI.Display;

namespace SELBERO.PF.BaseUi.UI.Container
{
    /// <summary>
    /// A GUI container with a header, a tree of pages on the left and the page chosen on the right.
    /// </summary>
    public class ctrlBaseContainerWithTree : FDTBaseContainerControl
    {
        private readonly ctrlHeaderControl m_Header;
        private readonly TreeView m_Tree;
        private readonly Panel m_PagePanel;
        private readonly Dictionary<string, ctrlBaseDisplayControl> m_Pages = new Dictionary<string, ctrlBaseDisplayControl>();
        private TreeNode m_LastRoot;

        public ctrlBaseContainerWithTree(string name, bool statusPanel, bool header)
            : base(statusPanel)
        {
            m_PagePanel = new Panel { Dock = DockStyle.Fill, Name = "panelPage" };
            m_Tree = new TreeView { Dock = DockStyle.Left, Width = 200, Name = "treePages", HideSelection = false };
            m_Header = new ctrlHeaderControl { Dock = DockStyle.Top, Height = 30, Name = "ctrlHeader", Visible = header };
            // The fill panel is added first, so the tree docked left and the header docked top
            // take their space before it.
            Controls.Add(m_PagePanel);
            Controls.Add(m_Tree);
            Controls.Add(m_Header);
            m_Tree.AfterSelect += Tree_AfterSelect;
        }

        public enumWriteValueMode DefaultWriteValueMode { get; set; }

        public bool SupportDifferentStateIcon { get; set; }

        public void SetHeaderVariables(string nameVariable, string familyVariable)
        {
            m_Header.VariableDeviceName = nameVariable;
            m_Header.VariableDeviceFamily = familyVariable;
        }

        /// <summary>
        /// Adds a tree entry without a page; level 0 entries are roots, level 1 entries go below the last root.
        /// </summary>
        public void AddTreeItem(string key, int level, string labelVariable, enumTreeSymbol symbol)
        {
            AddTreeItem(key, level, labelVariable, symbol, "", null);
        }

        public void AddTreeItem(string key, int level, string labelVariable, enumTreeSymbol symbol, string helpId, Type displayType,
                                params clsTileDescriptionItem[] tiles)
        {
            // The label variable serves as the node text until OnContainerInitialised resolves it.
            var node = new TreeNode(labelVariable) { Name = key, Tag = new TreeItem { LabelVariable = labelVariable, DisplayType = displayType, Tiles = tiles } };
            // Any nonzero level goes below the last root; an entry added before any root becomes a
            // root whatever its level.
            if (level == 0 || m_LastRoot == null)
            {
                m_Tree.Nodes.Add(node);
                m_LastRoot = node;
            }
            else
            {
                m_LastRoot.Nodes.Add(node);
            }
        }

        protected override void OnContainerInitialised()
        {
            base.OnContainerInitialised();
            TreeNode first = null;
            foreach (TreeNode node in AllNodes(m_Tree.Nodes))
            {
                var item = (TreeItem)node.Tag;
                node.Text = DisplayManager.GetLabel(item.LabelVariable, item.LabelVariable);
                // Example: the label text "Settings" and a visible tile whose value is "42" give
                // "Settings - 42"; empty values and hidden or missing tile variables add nothing.
                foreach (clsTileDescriptionItem tile in item.Tiles ?? new clsTileDescriptionItem[0])
                {
                    string value = tile.Visible && DisplayManager.Source.Exists(tile.VariableName)
                        ? Convert.ToString(DisplayManager.Source.GetValue(tile.VariableName)) : "";
                    if (value.Length > 0)
                    {
                        node.Text += " - " + value;
                    }
                }
                // AllNodes walks each parent before its children, so the first page is the topmost
                // one in tree order.
                if (first == null && item.DisplayType != null)
                {
                    first = node;
                }
            }
            m_Tree.ExpandAll();
            // Setting SelectedNode raises AfterSelect, which creates the first page; when no entry
            // has a page, the selection stays null and no page is shown.
            m_Tree.SelectedNode = first;
        }

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Shows the page of the chosen entry, made and bound the first time it is chosen.
        /// </summary>
        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var item = e.Node?.Tag as TreeItem;
            // Entries without a page type, and selections made before a DisplayManager exists,
            // change nothing.
            if (item?.DisplayType == null || DisplayManager == null)
            {
                return;
            }
            // Pages are keyed by node name, so entries sharing a key share one page.
            if (!m_Pages.TryGetValue(e.Node.Name, out ctrlBaseDisplayControl page))
            {
                // CreateInstance(Type) needs a public parameterless constructor in the display
                // type.
                page = (ctrlBaseDisplayControl)Activator.CreateInstance(item.DisplayType);
                page.Dock = DockStyle.Fill;
                m_Pages.Add(e.Node.Name, page);
                m_PagePanel.Controls.Add(page);
                // The page is added to the panel before BindControl binds it.
                BindControl(page, DisplayManager);
            }
            foreach (Control other in m_PagePanel.Controls)
            {
                // Only the chosen page stays visible; every other control in the panel is hidden.
                other.Visible = other == page;
            }
        }

        private class TreeItem
        {
            public string LabelVariable;
            public Type DisplayType;
            public clsTileDescriptionItem[] Tiles;
        }
    }
}
