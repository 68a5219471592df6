/*
 * Checks how a Hub reads its configuration during SetupHub: which task entries load and how their
 * attributes, dependencies and commitments are parsed. It also checks how column widths, colours
 * and visibility fall back to defaults, and which malformed documents make setup fail. Each case
 * writes a full configuration over the host's own file before setup runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Sage.HubService;
using Sage.Windows.Forms.Controls.HubControl;
using Xunit;

namespace HubControl.Tests
{
    /// <summary>
    /// The configuration's rules, as a Hub reads them at setup.
    /// </summary>
    public sealed class ReaderTests : HubTestBase
    {
        /// <summary>
        /// Overwrites the file the new host points at before calling SetupHub, then asserts the
        /// ready type; the caller owns and disposes the returned host.
        /// </summary>
        private HubHost Setup(string config, Hub.HubReadyType expected)
        {
            HubHost host = new HubHost(Folder);
            File.WriteAllText(host.ConfigFile, config);
            Assert.Equal(expected, host.Hub.SetupHub());
            return host;
        }

        [Fact]
        public void TaskAttributesAreReadByTheirRules()
        {
            // Each Replace drops the generated Commitment='Moderate' text so the given commitment
            // is the only one; D names a type that does not exist and E an assembly that does not
            // exist.
            string tasks = HubHost.Task("A", attributes: "AutoExecute='AutomaticExecution' Critical='True' AlwaysExecute='false'") +
                HubHost.Task("B", attributes: "Commitment='moderate'", dependencies: "<Dependency ID='A'/><!-- note --><Dependency ID='A'/>").Replace("Commitment='Moderate' ", "") +
                HubHost.Task("C", attributes: "Commitment='Long'").Replace("Commitment='Moderate' ", "") +
                HubHost.Task("D", "NoSuchTask") + HubHost.Task("E").Replace("HubControl.Tests.dll", "Missing.dll");
            using (HubHost host = Setup(HubHost.Config(tasks), Hub.HubReadyType.ReadyForAuto))
            {
                HubTask[] loaded = host.Hub.GetHubTasks().ToArray();
                // D and E are skipped without failing the setup, leaving A, B and C.
                Assert.Equal(new[] { "A", "B", "C" }, loaded.Select(t => t.TaskId));
                Assert.Equal(HubTask.AutoExecuteMode.AutomaticExecution, loaded[0].AutoExecute);
                Assert.Equal(HubTask.AutoExecuteMode.ManualExecution, loaded[1].AutoExecute);
                Assert.True(loaded[0].Critical);
                Assert.False(loaded[0].AlwaysExecute);
                // The comment between B's dependencies is ignored, and the repeated A is kept
                // once.
                Assert.Equal(new[] { "A" }, loaded[1].Dependencies.Cast<string>());
                // The lowercase moderate still maps to QuickTask and Long to
                // RequiresAdditionalTime; B, having no AutoExecute, defaults to ManualExecution.
                Assert.Equal(TaskTimeCommitment.QuickTask, loaded[1].TimeCommitment);
                Assert.Equal(TaskTimeCommitment.RequiresAdditionalTime, loaded[2].TimeCommitment);
            }
        }

        [Fact]
        public void WidthsAndColoursFallBackToTheirDefaults()
        {
            using (HubHost host = Setup(HubHost.Config(HubHost.Task("A")), Hub.HubReadyType.ReadyForManual))
            {
                HubTaskControl row = host.Row("A");
                // Row widths belong to the Status, Title, Checklist and Commitment columns; with
                // no widths given they are 75, 150, 75 and 75.
                Assert.Equal(new[] { 75, 150, 75, 75 }, new[] { row.StatusWidth, row.TitleWidth, row.CheckListWidth, row.DurationWidth });
                Assert.Equal(Color.FromArgb(10, 20, 30), host.All().OfType<Label>().Single(l => l.Text == "S").Parent.BackColor);
            }
            // An empty Colors element gives black headings, widths come from ColumnWidths
            // (Description's 200 has no row property), and a Checklist display of 0 hides the
            // button's container.
            string aesthetics = "<Colors/><ColumnHeaders Status='S' Title='T' Description='D' Checklist='C' Commitment='M'/>" +
                "<ColumnWidths Status='40' Title='90' Description='200' Checklist='30' Commitment='20'/>" +
                "<ColumnDisplay Status='1' Title='1' Description='1' Checklist='0' Commitment='0'/>";
            using (HubHost host = Setup(HubHost.Config(HubHost.Task("A"), aesthetics), Hub.HubReadyType.ReadyForManual))
            {
                HubTaskControl row = host.Row("A");
                Assert.Equal(new[] { 40, 90, 30, 20 }, new[] { row.StatusWidth, row.TitleWidth, row.CheckListWidth, row.DurationWidth });
                Assert.Equal(Color.Black.ToArgb(), host.All().OfType<Label>().Single(l => l.Text == "S").Parent.BackColor.ToArgb());
                Assert.False(host.All(row).OfType<Button>().Single().Parent.Visible);
            }
        }

        [Fact]
        public void AnIncompleteConfigurationFailsTheSetup()
        {
            string task = HubHost.Task("A");
            // Each document breaks one rule: a task without Title or Dependencies, an AutoExecute
            // outside its modes, AlwaysExecute as 1 rather than true or false, a missing
            // ColumnDisplay or Checklist header, an extra Color, or no Tasks start tag.
            string[] configs =
            {
                HubHost.Config(task.Replace("Title='A title' ", "")),
                HubHost.Config(task.Replace("<Dependencies></Dependencies>", "")),
                HubHost.Config(task.Replace("Commitment='Moderate'", "AutoExecute='Sometimes'")),
                HubHost.Config(task.Replace("Commitment='Moderate'", "AlwaysExecute='1'")),
                HubHost.Config(task).Replace("<ColumnDisplay", "<Other"),
                HubHost.Config(task).Replace("Checklist='C'", ""),
                HubHost.Config(task).Replace("<Colors>", "<Colors><Color Red='1' Green='1' Blue='1'/>"),
                HubHost.Config(task).Replace("<Tasks>", ""),
            };
            foreach (string config in configs)
            {
                using (HubHost host = Setup(config, Hub.HubReadyType.Failed))
                {
                    // Each broken document produces exactly one initialization message.
                    Assert.Equal(new[] { "Hub Initialization Failure" }, host.MessageCaptions);
                }
            }
        }
    }
}
