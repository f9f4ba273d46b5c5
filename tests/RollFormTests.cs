/*
 * Checks the roll panel on three test forms that differ only by the form file each is read from,
 * with the panel docked left, right or top. Show creates, shows and pumps a form; DoubleClickStrip
 * raises the first bevel's double click, which toggles the panel between collapsed and expanded.
 * The size helpers pick the axis by side: height for a top roll, width otherwise. Expected sizes
 * come from the designed form and panel sizes and the system strip width, checked at startup,
 * after each toggle, with animation, oversized steps, hidden controls and RollControls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using BELNOTEC.Data.JaltaRex.HRollForm;
using Borland.Vcl.Forms;
using Borland.Vcl.StdCtrls;
using Xunit;
using WF = System.Windows.Forms;

namespace Project1.Tests
{
    /// <summary>Tests that show windows run one at a time.</summary>
    [CollectionDefinition("Windows", DisableParallelization = true)]
    public class WindowsCollection { }

    /// <summary>A caller's form with a roll panel; each subclass is read from its own form file.</summary>
    public class TRollTestForm : TForm
    {
        public TKAHRollForm Roll;
        public TButton PanelButton, OtherButton;
        public TEdit PanelEdit, OtherEdit;
        public TLabel PanelHidden;
        public TRollTestForm(Component AOwner) : base(AOwner) { }
    }

    public class TRollLeftForm : TRollTestForm { public TRollLeftForm(Component AOwner) : base(AOwner) { } }
    public class TRollRightForm : TRollTestForm { public TRollRightForm(Component AOwner) : base(AOwner) { } }
    public class TRollTopForm : TRollTestForm { public TRollTopForm(Component AOwner) : base(AOwner) { } }

    [Collection("Windows")]
    public class RollFormTests
    {
        // Designed in the form files: form 420 wide (300 high for the top roll), panel 150 wide
        // (100 high); the other controls start at Left 170 (left roll) or 16, at Top 16 (116).
        static readonly int Strip = Borland.Vcl.Windows.Unit.GetSystemMetrics(Borland.Vcl.Windows.Unit.SM_CXSIZE);

        static TRollTestForm Show(string Side)
        {
            // Left and Right pick their own subclass; any other side yields the top form.
            var F = Side == "Left" ? new TRollLeftForm(null) : Side == "Right" ? (TRollTestForm)new TRollRightForm(null) : new TRollTopForm(null);
            F.Show();
            // Lets the form handle the layout and paint messages queued by Show before anything is
            // measured.
            Pump();
            return F;
        }

        static void Pump()
        {
            // Calls DoEvents five times so messages posted while handling earlier ones are
            // processed too.
            for (int I = 0; I < 5; I++) WF.Application.DoEvents();
        }

        /// <summary>Raises the bevel window's double click as Windows Forms does on a double click message.</summary>
        static void DoubleClickStrip(TRollTestForm F)
        {
            // OnDoubleClick is protected, so it is found by reflection on Control and invoked on
            // the first bevel's native window.
            typeof(WF.Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(F.Roll.FBevels[0].NativeControl, new object[] { EventArgs.Empty });
            Pump();
        }

        static int FormSize(TRollTestForm F) { return F.Roll.RollType == TRollType.rtTop ? F.Height : F.Width; }
        static int PanelSize(TRollTestForm F) { return F.Roll.RollType == TRollType.rtTop ? F.Roll.Height : F.Roll.Width; }
        /// <summary>
        /// Designed form height for a top roll, width for side rolls, as laid out in the form
        /// files.
        /// </summary>
        static int Designed(TRollTestForm F) { return F.Roll.RollType == TRollType.rtTop ? 300 : 420; }
        /// <summary>
        /// How much the form shrinks on collapse: with a strip of 20, a left roll gives 150 - 20 =
        /// 130, so the collapsed form is 420 - 130 = 290 wide.
        /// </summary>
        static int Difference(TRollTestForm F) { return (F.Roll.RollType == TRollType.rtTop ? 100 : 150) - Strip; }

        static void AssertPanelShown(TRollTestForm F, bool Shown)
        {
            Assert.Equal(Shown, F.PanelButton.Visible);
            // The edit is checked at its native control, so hiding must reach the Windows Forms
            // window.
            Assert.Equal(Shown, F.PanelEdit.NativeControl.Visible);
            // The bevel strip stays visible in both states.
            Assert.True(F.Roll.FBevels[0].NativeControl.Visible);
        }

        [Theory]
        [InlineData("Left", false)]
        [InlineData("Right", false)]
        [InlineData("Top", false)]
        [InlineData("Left", true)]
        [InlineData("Right", true)]
        [InlineData("Top", true)]
        public void CollapsesAtStartupAndTogglesByTheStrip(string Side, bool Animation)
        {
            var F = Show(Side);
            try
            {
                // Starts collapsed: the panel is one strip wide and the form is smaller by the
                // difference.
                Assert.Equal(Strip, PanelSize(F));
                Assert.Equal(Designed(F) - Difference(F), FormSize(F));
                AssertPanelShown(F, false);

                F.Roll.RollAnimation = Animation;
                DoubleClickStrip(F);
                // Difference plus strip is the designed panel size, 150 or 100.
                Assert.Equal(Difference(F) + Strip, PanelSize(F));
                Assert.Equal(Designed(F), FormSize(F));
                AssertPanelShown(F, true);

                DoubleClickStrip(F);
                Assert.Equal(Strip, PanelSize(F));
                Assert.Equal(Designed(F) - Difference(F), FormSize(F));
                AssertPanelShown(F, false);
            }
            finally
            {
                // Closing in finally keeps a failed assertion from leaving the window open for the
                // next test.
                F.Close();
            }
        }

        [Theory]
        [InlineData("Left")]
        [InlineData("Top")]
        public void AStepLargerThanTheDifferenceStillEnds(string Side)
        {
            var F = Show(Side);
            try
            {
                // With a step of 500 both ends round to 0, so no animation step is due.
                F.NativeControl.Resize += (S, E) => { if (FormSize(F) > Designed(F)) throw new InvalidOperationException("rolled past the end"); };
                F.Roll.RollAnimation = true;
                // The step exceeds the whole difference on either side, yet both rolls must stop
                // exactly at the designed and collapsed sizes.
                F.Roll.RollStep = 500;
                DoubleClickStrip(F);
                Assert.Equal(Designed(F), FormSize(F));
                DoubleClickStrip(F);
                Assert.Equal(Designed(F) - Difference(F), FormSize(F));
            }
            finally
            {
                F.Close();
            }
        }

        [Fact]
        public void HiddenControlStaysHiddenAfterExpand()
        {
            var F = Show("Left");
            try
            {
                DoubleClickStrip(F);
                // PanelHidden is hidden in the form file, and expanding must not show it.
                Assert.False(F.PanelHidden.Visible);
                Assert.False(F.PanelHidden.NativeControl.Visible);

                // Hidden by the caller while expanded; collapsing and expanding again must restore
                // only what was visible.
                F.PanelEdit.Visible = false;
                DoubleClickStrip(F);
                DoubleClickStrip(F);
                // A visible control does come back, so the check is not passing merely because
                // everything stays hidden.
                Assert.True(F.PanelButton.NativeControl.Visible);
                Assert.False(F.PanelEdit.Visible);
                Assert.False(F.PanelEdit.NativeControl.Visible);
            }
            finally
            {
                F.Close();
            }
        }

        [Theory]
        [InlineData("Left", 170, 16)]
        [InlineData("Right", 16, 16)]
        [InlineData("Top", 16, 116)]
        public void OnlyLeftAndTopRollsMoveTheOtherControls(string Side, int Left, int Top)
        {
            var F = Show(Side);
            try
            {
                // A right roll grows away from the other controls, so nothing moves; left and top
                // rolls shift them by the difference while collapsed.
                int Moved = Side == "Right" ? 0 : Difference(F);
                // With a strip of 20 a left roll puts the button at 170 - 130 = 40 while collapsed
                // and back at 170 after expanding.
                Assert.Equal(Side == "Left" ? Left - Moved : Left, F.OtherButton.Left);
                Assert.Equal(Side == "Top" ? Top - Moved : Top, F.OtherButton.Top);

                DoubleClickStrip(F);
                Assert.Equal(Left, F.OtherButton.Left);
                Assert.Equal(Top, F.OtherButton.Top);
                // OtherEdit is checked too, so the move must apply to more than one control.
                Assert.Equal(Left, F.OtherEdit.Left);
            }
            finally
            {
                F.Close();
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RollControlsDecidesWhetherThePanelRollsWithTheForm(bool RollControls)
        {
            var F = Show("Left");
            try
            {
                var PanelWidths = new List<int>();
                // Records the panel's width at each form resize during both rolls.
                F.NativeControl.Resize += (S, E) => PanelWidths.Add(F.Roll.Width);
                F.Roll.RollAnimation = true;
                F.Roll.RollControls = RollControls;

                // Rolling the controls moves them by whole steps; without it they move by the exact difference.
                DoubleClickStrip(F);
                Assert.Equal(420, F.Width);
                Assert.Equal(150, F.Roll.Width);
                if (!RollControls) Assert.Equal(170, F.OtherButton.Left);
                DoubleClickStrip(F);
                Assert.Equal(420 - Difference(F), F.Width);
                Assert.Equal(Strip, F.Roll.Width);
                if (!RollControls) Assert.Equal(170 - Difference(F), F.OtherButton.Left);

                // Without RollControls the panel keeps the strip's width while the form rolls.
                Assert.True(PanelWidths.Count > 10);
                // More than ten recorded resizes show the roll ran in steps; with RollControls on,
                // at least one width differs from the strip, and off, all of them equal it.
                Assert.Equal(!RollControls, PanelWidths.TrueForAll(W => W == Strip));
            }
            finally
            {
                F.Close();
            }
        }
    }
}
