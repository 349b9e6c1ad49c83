/*
 * Opens the update manager add-in through the frame's Tools menu and through start-addin. The
 * driver callback passed to Run captures the shown window and its single dialog control before Run
 * closes the window. The tests then check the printed menu and window-key lines against what was
 * captured.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.UiDriver;

namespace Tests
{
    public class UpdateManagerTests
    {
        /// <summary>
        /// The add-in id that the addins listing prints and that start-addin takes.
        /// </summary>
        private const string AddinId = "{844C0D35-2232-4661-8AC1-6B03A5965A12}";

        [Fact]
        public void U1_ToolsEntryOpensUpdateManagerDialogListingLoadedParts()
        {
            Control dialog = null;
            string[] rows = null;
            string output = Run(new[] { "addins", "menu Update Manager" }, form =>
            {
                // Single fails unless the form holds exactly one top-level control, the dialog.
                dialog = form.Controls.Cast<Control>().Single();
                // Each row becomes its first column plus its second subitem, matching the "Frame "
                // line built below.
                rows = ((ListView)dialog.Controls[0]).Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray();
            });
            Assert.Contains(AddinId + " PWUpdateManager", output);
            Assert.Contains("  Tools: 'Update Manager'", output);
            Assert.Equal("PWUpdateManager.ctrlUpdateManager", dialog.GetType().FullName);
            Assert.Contains("Frame " + typeof(Frame.Program).Assembly.GetName().Version, rows);
            // An unknown menu caption reports that no Tools entry exists.
            Assert.Contains("no Tools menu entry", FrameRun.Commands("menu Updates"));
        }

        [Fact]
        public void U2_StartAsApplicationOpensUpdateManagerDialogUnderReturnedKeyOtherTypesNone()
        {
            Form window = null;
            Control dialog = null;
            string output = Run(new[] { "start-addin " + AddinId, "start-addin " + AddinId + " KernelUIReserved0" }, form =>
            {
                window = form;
                dialog = form.Controls.Cast<Control>().Single();
            });
            // Keeps the text between the first pair of single quotes on every "window key" line;
            // an empty key yields "".
            string[] keys = output.Split('\n').Where(l => l.StartsWith("window key")).Select(l => l.Split('\'')[1]).ToArray();
            Assert.True(Guid.TryParse(keys[0], out Guid guid));
            Assert.Equal(keys[0], window.Text);
            Assert.Equal("PWUpdateManager.ctrlUpdateManager", dialog.GetType().FullName);
            // The second start-addin call, with the extra argument, prints an empty key.
            Assert.Equal("", keys[1]);
        }
    }
}
