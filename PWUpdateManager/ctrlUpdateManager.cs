/*
 * Builds a user control that lists each assembly loaded in the current application domain, by
 * simple name and version, sorted by name.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PWUpdateManager
{
    /// <summary>
    /// The Update Manager dialog: lists the parts the running frame has loaded, with their versions.
    /// </summary>
    public class ctrlUpdateManager : UserControl
    {
        private readonly ListView m_lvParts = new ListView();

        public ctrlUpdateManager()
        {
            m_lvParts.Dock = DockStyle.Fill;
            m_lvParts.View = View.Details;
            m_lvParts.FullRowSelect = true;
            m_lvParts.Columns.Add("Part", 260);
            m_lvParts.Columns.Add("Version", 120);
            // The list is read once in the constructor, so assemblies loaded later appear only in
            // a newly created control.
            foreach (AssemblyName part in AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName()).OrderBy(n => n.Name))
            {
                m_lvParts.Items.Add(new ListViewItem(new[] { part.Name, part.Version.ToString() }));
            }
            Controls.Add(m_lvParts);
            Size = new System.Drawing.Size(420, 300);
        }
    }
}
