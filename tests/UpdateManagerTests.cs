using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class UpdateManagerTests
    {
        private const string AddinId = "{844C0D35-2232-4661-8AC1-6B03A5965A12}";

        private static string Run(Action<Form> shown, params string[] lines)
        {
            Action<Form> saved = Frame.Program.ModalWindowShown;
            Frame.Program.ModalWindowShown = form =>
            {
                shown(form);
                form.Close();
            };
            try
            {
                return FrameRun.Commands(lines);
            }
            finally
            {
                Frame.Program.ModalWindowShown = saved;
            }
        }

        [Fact]
        public void U1_ToolsEntryOpensUpdateManagerDialogListingLoadedParts()
        {
            Control dialog = null;
            string[] rows = null;
            string output = Run(form =>
            {
                dialog = form.Controls.Cast<Control>().Single();
                rows = ((ListView)dialog.Controls[0]).Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray();
            }, "addins", "menu Update Manager");
            Assert.Contains(AddinId + " PWUpdateManager", output);
            Assert.Contains("  Tools: 'Update Manager'", output);
            Assert.Equal("PWUpdateManager.ctrlUpdateManager", dialog.GetType().FullName);
            Assert.Contains("Frame " + typeof(Frame.Program).Assembly.GetName().Version, rows);
            Assert.Contains("no Tools menu entry", FrameRun.Commands("menu Updates"));
        }

        [Fact]
        public void U2_StartAsApplicationOpensModalWindowUnderReturnedKey()
        {
            Form window = null;
            string output = Run(form => window = form, "start-addin " + AddinId);
            string key = output.Split('\'').Reverse().Skip(1).First();
            Assert.True(Guid.TryParse(key, out Guid guid));
            Assert.Equal(key, window.Text);
            Assert.Empty(window.Controls);
        }

        [Fact]
        public void U2_OtherUserInterfaceTypeOpensNoWindowAndGivesNoKey()
        {
            Form window = null;
            string output = Run(form => window = form, "start-addin " + AddinId + " KernelUIReserved0");
            Assert.Contains("window key ''", output);
            Assert.Null(window);
        }
    }
}
