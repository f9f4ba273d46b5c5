/*
 * Turns a panel docked to one edge of its owner form into a strip that DoublClick can collapse and
 * restore. Collapsing shrinks both the panel and the form by the difference between the expanded
 * size and the collapsed size. Loaded records the expanded size. The collapsed size comes from the
 * system caption-button width. HideAll records which children it hides so that ShowAll can bring
 * back exactly those, while the five child bevels stay visible as the collapsed strip. For left
 * and top panels, the form's other controls are shifted by the same difference, either in one jump
 * or step by step while an optional animation resizes the form.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using Borland.Vcl.SysUtils;
using Borland.Vcl.Forms;
using Borland.Vcl.Classes;
using Borland.Vcl.Graphics;
using Borland.Vcl.Controls;
using Borland.Vcl.Windows;
using Borland.Vcl.ExtCtrls;
using Borland.Vcl.Menus;

namespace BELNOTEC.Data.JaltaRex.HRollForm
{
    /// <summary>
    /// Derives from TCustomPanel so it can host child controls and dock to a form edge through
    /// Align. The protected internal helpers below do the resizing work for Loaded and DoublClick.
    /// </summary>
    public class TKAHRollForm : TCustomPanel
    {
        internal TBevel[] FBevels;
        /// <summary>
        /// Panel extent along the roll axis when expanded: Width for left and right panels, Height
        /// for top and bottom ones. Only Loaded assigns it, and only at run time with a TForm
        /// owner. Otherwise it keeps its default of zero.
        /// </summary>
        internal int FExpandedWidth;
        /// <summary>
        /// Collapsed extent, used as a width or a height depending on the roll type. DoublClick
        /// compares the current size with it for exact equality to decide whether to expand or
        /// collapse.
        /// </summary>
        internal int FShrinkedWidth;
        /// <summary>
        /// Width of each bevel: the collapsed size split five ways by integer division. For
        /// example, 18 gives 3, so the five bevels together cover 15 pixels.
        /// </summary>
        internal int FBevelWidth;
        /// <summary>
        /// References to the controls that the last HideAll made invisible. ShowAll walks this
        /// list, and HideAll empties it before refilling it.
        /// </summary>
        internal TList FControls;
        /// <summary>
        /// Edge the panel docks to. Change it through SetRollType so that the panel's alignment and
        /// the bevels' alignment follow.
        /// </summary>
        internal TRollType FRollType;
        /// <summary>
        /// Read only by Loaded, which collapses the panel and the form right after loading when
        /// this is true.
        /// </summary>
        internal bool FRollAtStartup;
        /// <summary>
        /// When false, DoublClick resizes in one jump and also forces FRollControls to false.
        /// </summary>
        internal bool FRollAnimation;
        /// <summary>
        /// Pixels per animation step. DoublClick passes it unchanged when expanding and negated
        /// when collapsing.
        /// </summary>
        internal int FRollStep;
        /// <summary>
        /// When true, the panel itself resizes on every animation step, children are shown before
        /// an expand, and they are hidden only after a collapse. When false, children are hidden
        /// before the resize and shown after it, and other controls move in one jump.
        /// </summary>
        internal bool FRollControls;
        /// <summary>
        /// Set once Destroy has run, so a repeated Destroy call does nothing.
        /// </summary>
        private bool Disposed_;

        /// <summary>
        /// Applies a new edge only when it differs from the current one, docking the panel and all
        /// five bevels to that same side. A value other than the four tested ones only updates
        /// FRollType and leaves every alignment as it was.
        /// </summary>
        internal void SetRollType(TRollType Value)
        {
            // Assigning the current value changes nothing. For instance, setting rtRight right
            // after construction does not realign anything, because the constructor already
            // aligned the panel and the bevels to the right.
            if ((FRollType != Value))
            {
                FRollType = Value;
                if ((FRollType == TRollType.rtLeft))
                {
                    Align = TAlign.alLeft;
                    for (int I = 1; (I <= 5); I++)
                    {
                        FBevels[(I - 1)].Align = TAlign.alLeft;
                    }
                }
                else
                {
                    if ((FRollType == TRollType.rtRight))
                    {
                        Align = TAlign.alRight;
                        for (int I = 1; (I <= 5); I++)
                        {
                            FBevels[(I - 1)].Align = TAlign.alRight;
                        }
                    }
                    else
                        if ((FRollType == TRollType.rtTop))
                        {
                            Align = TAlign.alTop;
                            for (int I = 1; (I <= 5); I++)
                            {
                                FBevels[(I - 1)].Align = TAlign.alTop;
                            }
                        }
                        else
                            if ((FRollType == TRollType.rtBottom))
                            {
                                Align = TAlign.alBottom;
                                for (int I = 1; (I <= 5); I++)
                                {
                                    FBevels[(I - 1)].Align = TAlign.alBottom;
                                }
                            }
                }
            }
        }

        /// <summary>
        /// Reports whether Ctrl is one of this panel's five bevels by comparing each entry with
        /// object.Equals. HideAll relies on it so that the bevel strip is never hidden.
        /// </summary>
        protected internal bool IsMyBevel(TControl Ctrl)
        {
            for (int I = 1; (I <= 5); I++)
            {
                if (object.Equals(FBevels[(I - 1)], Ctrl))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hides each currently visible, non-bevel child and records it in FControls. Children that
        /// were already invisible are not recorded, so ShowAll leaves them hidden. Because the list
        /// is cleared first, HideAll and ShowAll must alternate: a second HideAll before ShowAll
        /// finds nothing visible and leaves the list empty.
        /// </summary>
        protected internal void HideAll()
        {
            int I = 0;
            FControls.Clear();
            // Walks this panel's own Controls collection. Setting Visible to false keeps a control
            // in that collection, so indexes do not shift during the loop.
            for (I = 0; (I <= (ControlCount - 1)); I++)
            {
                if ((get_Controls(I).Visible && (!IsMyBevel(get_Controls(I)))))
                {
                    FControls.Add(get_Controls(I));
                    get_Controls(I).Visible = false;
                }
            }
        }

        /// <summary>
        /// Makes every control recorded by the last HideAll visible again. The list is not cleared
        /// here, so calling ShowAll twice does no harm. The entries came from Controls, so the cast
        /// to TControl holds for each of them.
        /// </summary>
        protected internal void ShowAll()
        {
            int I = 0;
            for (I = 0; (I <= (FControls.Count - 1)); I++)
            {
                (FControls[I] as TControl).Visible = true;
            }
        }

        /// <summary>
        /// Moves every direct child of the owner form except this panel left by FExpandedWidth -
        /// FShrinkedWidth. For example, 150 - 18 gives 132 pixels. It closes the gap left when a
        /// left panel collapses. Controls inside containers move with their container. Nothing
        /// happens if the owner is not a TForm.
        /// </summary>
        protected internal void MoveAllToTheLeft()
        {
            int I;
            if (((TComponentHelper.get_Owner(this) as TForm) != null))
            {
                // The loop reads the owner's ControlCount on each pass, and changing Left does not
                // alter that count. The object.Equals test keeps the panel itself in place, since
                // its docking positions it.
                for (I = 0; (I <= ((TComponentHelper.get_Owner(this) as TForm).ControlCount - 1)); I++)
                {
                    if ((!(object.Equals((TComponentHelper.get_Owner(this) as TForm).get_Controls(I), this))))
                    {
                        (TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Left = ((TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Left - (FExpandedWidth - FShrinkedWidth));
                    }
                }
            }
        }

        /// <summary>
        /// Reverse of MoveAllToTheLeft: adds the same difference to each Left so that the other
        /// controls make room when a left panel expands. A collapse followed by an expand with
        /// unchanged sizes returns each control to its earlier Left.
        /// </summary>
        protected internal void MoveAllToTheRight()
        {
            int I;
            if (((TComponentHelper.get_Owner(this) as TForm) != null))
            {
                for (I = 0; (I <= ((TComponentHelper.get_Owner(this) as TForm).ControlCount - 1)); I++)
                {
                    if ((!(object.Equals((TComponentHelper.get_Owner(this) as TForm).get_Controls(I), this))))
                    {
                        (TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Left = ((TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Left + (FExpandedWidth - FShrinkedWidth));
                    }
                }
            }
        }

        /// <summary>
        /// Vertical counterpart for top panels: subtracts the difference from each Top. For top and
        /// bottom panels the two size fields hold heights, because Loaded stores Height in
        /// FExpandedWidth.
        /// </summary>
        protected internal void MoveAllToTheTop()
        {
            int I;
            if (((TComponentHelper.get_Owner(this) as TForm) != null))
            {
                for (I = 0; (I <= ((TComponentHelper.get_Owner(this) as TForm).ControlCount - 1)); I++)
                {
                    if ((!(object.Equals((TComponentHelper.get_Owner(this) as TForm).get_Controls(I), this))))
                    {
                        (TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Top = ((TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Top - (FExpandedWidth - FShrinkedWidth));
                    }
                }
            }
        }

        /// <summary>
        /// Adds the same difference to each Top of the owner form's other controls. It is run when
        /// a top panel expands without RollControls.
        /// </summary>
        protected internal void MoveAllToTheBottom()
        {
            int I;
            if (((TComponentHelper.get_Owner(this) as TForm) != null))
            {
                for (I = 0; (I <= ((TComponentHelper.get_Owner(this) as TForm).ControlCount - 1)); I++)
                {
                    if ((!(object.Equals((TComponentHelper.get_Owner(this) as TForm).get_Controls(I), this))))
                    {
                        (TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Top = ((TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Top + (FExpandedWidth - FShrinkedWidth));
                    }
                }
            }
        }

        /// <summary>
        /// Same shift as MoveAllToTheLeft, but by Step_ pixels, so the animation can move the other
        /// controls one step at a time. Callers pass a positive amount, and the direction comes
        /// from the method chosen.
        /// </summary>
        protected internal void MoveAllToTheLeftByStep(int Step_)
        {
            int I;
            if (((TComponentHelper.get_Owner(this) as TForm) != null))
            {
                for (I = 0; (I <= ((TComponentHelper.get_Owner(this) as TForm).ControlCount - 1)); I++)
                {
                    if ((!(object.Equals((TComponentHelper.get_Owner(this) as TForm).get_Controls(I), this))))
                    {
                        (TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Left = ((TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Left - Step_);
                    }
                }
            }
        }

        /// <summary>
        /// Adds Step_ to each Left. The horizontal animation calls it while a left panel grows.
        /// </summary>
        protected internal void MoveAllToTheRightByStep(int Step_)
        {
            int I;
            if (((TComponentHelper.get_Owner(this) as TForm) != null))
            {
                for (I = 0; (I <= ((TComponentHelper.get_Owner(this) as TForm).ControlCount - 1)); I++)
                {
                    if ((!(object.Equals((TComponentHelper.get_Owner(this) as TForm).get_Controls(I), this))))
                    {
                        (TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Left = ((TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Left + Step_);
                    }
                }
            }
        }

        /// <summary>
        /// Subtracts Step_ from each Top. The vertical animation calls it while a top panel
        /// shrinks.
        /// </summary>
        protected internal void MoveAllToTheTopByStep(int Step_)
        {
            int I;
            if (((TComponentHelper.get_Owner(this) as TForm) != null))
            {
                for (I = 0; (I <= ((TComponentHelper.get_Owner(this) as TForm).ControlCount - 1)); I++)
                {
                    if ((!(object.Equals((TComponentHelper.get_Owner(this) as TForm).get_Controls(I), this))))
                    {
                        (TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Top = ((TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Top - Step_);
                    }
                }
            }
        }

        /// <summary>
        /// Adds Step_ to each Top. The vertical animation calls it while a top panel grows.
        /// </summary>
        protected internal void MoveAllToTheBottomByStep(int Step_)
        {
            int I;
            if (((TComponentHelper.get_Owner(this) as TForm) != null))
            {
                for (I = 0; (I <= ((TComponentHelper.get_Owner(this) as TForm).ControlCount - 1)); I++)
                {
                    if ((!(object.Equals((TComponentHelper.get_Owner(this) as TForm).get_Controls(I), this))))
                    {
                        (TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Top = ((TComponentHelper.get_Owner(this) as TForm).get_Controls(I).Top + Step_);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the owner form's width by Step per pass, calling ProcessMessages between passes
        /// so each step is shown. Step must be nonzero, because zero makes the integer division
        /// below throw. Its sign must point from From_ toward To_. The owner must be a TForm, which
        /// every caller checks first.
        /// </summary>
        protected internal void HorizontalAnimeRoll(int From_, int To_, int Step)
        {
            // Integer division truncates toward zero, so both ends become multiples of Step and
            // the loop lands exactly on LStopper. For example, To_ 400 with Step -5 gives 400, and
            // From_ 532 gives 530, so the loop takes 26 steps.
            int LStopper = ((To_ / Step) * Step);
            From_ = ((From_ / Step) * Step);
            // The test comes first, so no step is taken when From_ already equals LStopper.
            while ((From_ != LStopper))
            {
                (TComponentHelper.get_Owner(this) as TForm).Width = ((TComponentHelper.get_Owner(this) as TForm).Width + Step);
                // Only with FRollControls does the panel resize on each step. A left panel then
                // shifts the other controls by the same amount so they stay beside it. Right
                // panels shift nothing here.
                if (FRollControls)
                {
                    Width = (Width + Step);
                    if ((FRollType == TRollType.rtLeft))
                    {
                        // The sign of Step selects the direction. The ByStep helpers expect a
                        // positive amount, which is why -Step is passed when shrinking.
                        if ((Step > 0))
                        {
                            MoveAllToTheRightByStep(Step);
                        }
                        else
                        {
                            MoveAllToTheLeftByStep(-Step);
                        }
                    }
                }
                // From_ only counts the steps, while the form width changes relative to its live
                // value. For example, a 532-wide form shrinking by steps of 5 ends at 402, and the
                // caller then sets the exact 400.
                From_ = (From_ + Step);
                // Lets the form repaint between steps. ProcessMessages also dispatches other
                // queued messages, including user input, while the resize is still under way.
                Borland.Vcl.Forms.Unit.Application.ProcessMessages();
            }
        }

        /// <summary>
        /// Same stepping and truncation as HorizontalAnimeRoll, applied to the owner form's Height.
        /// For example, From_ 300, To_ 420 with Step 2 runs 60 steps. Top panels move the other
        /// controls vertically step by step when FRollControls is set.
        /// </summary>
        protected internal void VerticalAnimeRoll(int From_, int To_, int Step)
        {
            int LStopper = ((To_ / Step) * Step);
            From_ = ((From_ / Step) * Step);
            while ((From_ != LStopper))
            {
                (TComponentHelper.get_Owner(this) as TForm).Height = ((TComponentHelper.get_Owner(this) as TForm).Height + Step);
                if (FRollControls)
                {
                    Height = (Height + Step);
                    if ((FRollType == TRollType.rtTop))
                    {
                        if ((Step > 0))
                        {
                            MoveAllToTheBottomByStep(Step);
                        }
                        else
                        {
                            MoveAllToTheTopByStep(-Step);
                        }
                    }
                }
                From_ = (From_ + Step);
                Borland.Vcl.Forms.Unit.Application.ProcessMessages();
            }
        }

        /// <summary>
        /// Runs after the component's properties have been read from the form resource, so Width or
        /// Height now holds the designed, expanded size. The whole block is skipped at design time
        /// and when the owner is not a TForm.
        /// </summary>
        protected override void Loaded()
        {
            base.Loaded();
            if (((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) &&
                (TComponentHelper.get_Owner(this) as TForm) != null)
            {
                // Children are hidden before the resize, and HideAll records them so that the
                // first expand can show them again.
                if (RollAtStartup)
                {
                    HideAll();
                }
                // Example for a left panel 150 wide on a 600-wide form with FShrinkedWidth 18:
                // FExpandedWidth becomes 150, the form drops to 468, the panel to 18, and every
                // other form control moves 132 pixels to the left.
                if (FRollType == TRollType.rtLeft)
                {
                    FExpandedWidth = Width;
                    if (RollAtStartup)
                    {
                        (TComponentHelper.get_Owner(this) as TForm).Width = ((TComponentHelper.get_Owner(this) as TForm).Width - (Width - FShrinkedWidth));
                        Width = FShrinkedWidth;
                        // MoveAllToTheLeft reads the FExpandedWidth that was stored just above. So
                        // the shift equals exactly the amount taken off the form width.
                        MoveAllToTheLeft();
                    }
                }
                else
                {
                    // Right and bottom panels are collapsed without moving any other control.
                    if (FRollType == TRollType.rtRight)
                    {
                        FExpandedWidth = Width;
                        if (RollAtStartup)
                        {
                            (TComponentHelper.get_Owner(this) as TForm).Width = ((TComponentHelper.get_Owner(this) as TForm).Width - (Width - FShrinkedWidth));
                            Width = FShrinkedWidth;
                        }
                    }
                    else
                        if (FRollType == TRollType.rtTop)
                        {
                            // Top and bottom panels store their Height in FExpandedWidth and use
                            // FShrinkedWidth as the collapsed height.
                            FExpandedWidth = Height;
                            if (RollAtStartup)
                            {
                                (TComponentHelper.get_Owner(this) as TForm).Height = ((TComponentHelper.get_Owner(this) as TForm).Height - (Height - FShrinkedWidth));
                                Height = FShrinkedWidth;
                                MoveAllToTheTop();
                            }
                        }
                        else
                            if ((FRollType == TRollType.rtBottom))
                            {
                                FExpandedWidth = Height;
                                if (RollAtStartup)
                                {
                                    (TComponentHelper.get_Owner(this) as TForm).Height = ((TComponentHelper.get_Owner(this) as TForm).Height - (Height - FShrinkedWidth));
                                    Height = FShrinkedWidth;
                                }
                            }
                }
            }
        }

        /// <summary>
        /// Toggles the panel between collapsed and expanded for its roll type. It counts as
        /// collapsed only when its width, or height for top and bottom panels, equals
        /// FShrinkedWidth exactly; any other size collapses it. For each of the four roll types,
        /// the form ends at its saved size plus or minus FExpandedWidth - FShrinkedWidth, assigned
        /// after any animation so that truncated steps do not leave it short.
        /// </summary>
        protected internal void DoublClick()
        {
            int LWidth;
            // The field keeps this cleared value afterwards, so enabling animation later does not
            // restore the per-step panel resize unless RollControls is set again. As a result,
            // FRollControls below is true only while FRollAnimation is true.
            if ((FRollAnimation == false))
            {
                FRollControls = false;
            }
            // Without a TForm owner nothing is resized, and only the FRollControls reset above has
            // taken effect.
            if (((TComponentHelper.get_Owner(this) as TForm) != null))
            {
                if (FRollType == TRollType.rtLeft)
                {
                    // Expand a left panel. With RollControls, children are shown first and the
                    // panel widens during the animation. Otherwise the form grows first, then the
                    // panel jumps to full width and the other controls jump right.
                    if (Width == FShrinkedWidth)
                    {
                        // The starting form width is saved so that the final assignment is exact
                        // however far the stepped animation got.
                        LWidth = (TComponentHelper.get_Owner(this) as TForm).Width;
                        if (FRollControls)
                        {
                            ShowAll();
                        }
                        if (FRollAnimation)
                        {
                            HorizontalAnimeRoll((TComponentHelper.get_Owner(this) as TForm).Width, ((TComponentHelper.get_Owner(this) as TForm).Width + (FExpandedWidth - FShrinkedWidth)), FRollStep);
                        }
                        (TComponentHelper.get_Owner(this) as TForm).Width = (LWidth + (FExpandedWidth - FShrinkedWidth));
                        Width = FExpandedWidth;
                        // In the jump case, the other controls move right by the whole difference
                        // before the children are shown again.
                        if ((!FRollControls))
                        {
                            MoveAllToTheRight();
                            ShowAll();
                        }
                    }
                    else
                    {
                        // Collapse a left panel. Without RollControls, children are hidden and the
                        // panel narrowed before the form shrinks. With RollControls they stay
                        // visible while the panel narrows step by step, and are hidden only at the
                        // end.
                        LWidth = (TComponentHelper.get_Owner(this) as TForm).Width;
                        if ((!FRollControls))
                        {
                            HideAll();
                            Width = FShrinkedWidth;
                        }
                        if (FRollAnimation)
                        {
                            HorizontalAnimeRoll((TComponentHelper.get_Owner(this) as TForm).Width, ((TComponentHelper.get_Owner(this) as TForm).Width - (FExpandedWidth - FShrinkedWidth)), (-FRollStep));
                        }
                        (TComponentHelper.get_Owner(this) as TForm).Width = (LWidth - (FExpandedWidth - FShrinkedWidth));
                        // Without RollControls the other controls move left by the whole
                        // difference. With it, the animation has already moved them step by step.
                        if (!(FRollControls))
                        {
                            MoveAllToTheLeft();
                        }
                        // Snapping Width to FShrinkedWidth here also removes any remainder the
                        // truncated steps left. For example, a panel at 20 after the animation
                        // ends at 18.
                        if (FRollControls)
                        {
                            HideAll();
                            Width = FShrinkedWidth;
                        }
                    }
                }
                else
                {
                    // Right panels follow the same order as left ones but never move the other
                    // controls, since the form's width change happens on their own side.
                    if (FRollType == TRollType.rtRight)
                    {
                        if (Width == FShrinkedWidth)
                        {
                            LWidth = (TComponentHelper.get_Owner(this) as TForm).Width;
                            if (FRollControls)
                            {
                                ShowAll();
                            }
                            if (FRollAnimation)
                            {
                                HorizontalAnimeRoll((TComponentHelper.get_Owner(this) as TForm).Width, ((TComponentHelper.get_Owner(this) as TForm).Width + (FExpandedWidth - FShrinkedWidth)), FRollStep);
                            }
                            (TComponentHelper.get_Owner(this) as TForm).Width = (LWidth + (FExpandedWidth - FShrinkedWidth));
                            Width = FExpandedWidth;
                            if ((!FRollControls))
                            {
                                ShowAll();
                            }
                        }
                        else
                        {
                            LWidth = (TComponentHelper.get_Owner(this) as TForm).Width;
                            if (!FRollControls)
                            {
                                HideAll();
                                Width = FShrinkedWidth;
                            }
                            if (FRollAnimation)
                            {
                                HorizontalAnimeRoll((TComponentHelper.get_Owner(this) as TForm).Width, ((TComponentHelper.get_Owner(this) as TForm).Width - (FExpandedWidth - FShrinkedWidth)), (-FRollStep));
                            }
                            (TComponentHelper.get_Owner(this) as TForm).Width = (LWidth - (FExpandedWidth - FShrinkedWidth));
                            if (FRollControls)
                            {
                                HideAll();
                                Width = FShrinkedWidth;
                            }
                        }
                    }
                    else
                        if ((FRollType == TRollType.rtTop))
                        {
                            // Top panels mirror the left case vertically, using Height and
                            // VerticalAnimeRoll.
                            if (Height == FShrinkedWidth)
                            {
                                LWidth = (TComponentHelper.get_Owner(this) as TForm).Height;
                                if (FRollControls)
                                {
                                    ShowAll();
                                }
                                if (FRollAnimation)
                                {
                                    VerticalAnimeRoll((TComponentHelper.get_Owner(this) as TForm).Height, ((TComponentHelper.get_Owner(this) as TForm).Height + (FExpandedWidth - FShrinkedWidth)), FRollStep);
                                }
                                (TComponentHelper.get_Owner(this) as TForm).Height = (LWidth + (FExpandedWidth - FShrinkedWidth));
                                // Without RollControls, the other controls are pushed down by the
                                // whole difference before the panel takes its full height and the
                                // children reappear.
                                if ((!FRollControls))
                                {
                                    MoveAllToTheBottom();
                                }
                                Height = FExpandedWidth;
                                if ((!FRollControls))
                                {
                                    ShowAll();
                                }
                            }
                            else
                            {
                                // Collapse a top panel. The order matches the left collapse, with
                                // MoveAllToTheTop pulling the other controls up in the jump case.
                                LWidth = (TComponentHelper.get_Owner(this) as TForm).Height;
                                if ((!FRollControls))
                                {
                                    HideAll();
                                    Height = FShrinkedWidth;
                                }
                                if (FRollAnimation)
                                {
                                    VerticalAnimeRoll((TComponentHelper.get_Owner(this) as TForm).Height, ((TComponentHelper.get_Owner(this) as TForm).Height - (FExpandedWidth - FShrinkedWidth)), (-FRollStep));
                                }
                                (TComponentHelper.get_Owner(this) as TForm).Height = (LWidth - (FExpandedWidth - FShrinkedWidth));
                                if ((!FRollControls))
                                {
                                    MoveAllToTheTop();
                                }
                                if (FRollControls)
                                {
                                    HideAll();
                                    Height = FShrinkedWidth;
                                }
                            }
                        }
                        else
                            if (FRollType == TRollType.rtBottom)
                            {
                                // Bottom panels follow the top-panel order but, like right panels,
                                // move no other control.
                                if (Height == FShrinkedWidth)
                                {
                                    LWidth = (TComponentHelper.get_Owner(this) as TForm).Height;
                                    if (FRollControls)
                                    {
                                        ShowAll();
                                    }
                                    if (FRollAnimation)
                                    {
                                        VerticalAnimeRoll((TComponentHelper.get_Owner(this) as TForm).Height, ((TComponentHelper.get_Owner(this) as TForm).Height + (FExpandedWidth - FShrinkedWidth)), FRollStep);
                                    }
                                    (TComponentHelper.get_Owner(this) as TForm).Height = (LWidth + (FExpandedWidth - FShrinkedWidth));
                                    Height = FExpandedWidth;
                                    if ((!FRollControls))
                                    {
                                        ShowAll();
                                    }
                                }
                                else
                                {
                                    LWidth = (TComponentHelper.get_Owner(this) as TForm).Height;
                                    if (!FRollControls)
                                    {
                                        HideAll();
                                        Height = FShrinkedWidth;
                                    }
                                    if (FRollAnimation)
                                    {
                                        VerticalAnimeRoll((TComponentHelper.get_Owner(this) as TForm).Height, ((TComponentHelper.get_Owner(this) as TForm).Height - (FExpandedWidth - FShrinkedWidth)), (-FRollStep));
                                    }
                                    (TComponentHelper.get_Owner(this) as TForm).Height = (LWidth - (FExpandedWidth - FShrinkedWidth));
                                    if (FRollControls)
                                    {
                                        HideAll();
                                        Height = FShrinkedWidth;
                                    }
                                }
                            }
                }
            }
        }

        /// <summary>
        /// Defaults: right edge, collapse at startup, no animation, RollControls on, and 2-pixel
        /// steps. Because RollAnimation starts false, the first DoublClick clears RollControls
        /// unless animation is enabled before that.
        /// </summary>
        public TKAHRollForm(System.ComponentModel.Component AOwner): base(AOwner)
        {
            FBevels = new TBevel[5];
            // Clearing csSetCaption stops the VCL from copying the component's name into Caption.
            // csFramed is cleared on the next line as well.
            ControlStyle = (ControlStyle & ~TControlStyle.csSetCaption);
            ControlStyle = (ControlStyle & ~TControlStyle.csFramed);
            FRollType = TRollType.rtRight;
            FRollAtStartup = true;
            FRollAnimation = false;
            FRollControls = true;
            FRollStep = 2;
            Align = TAlign.alRight;
            FControls = new TList();
            // SM_CXSIZE is the width of a window caption-bar button, so the collapsed strip
            // follows the current system metrics.
            FShrinkedWidth = Borland.Vcl.Windows.Unit.GetSystemMetrics(Borland.Vcl.Windows.Unit.SM_CXSIZE);
            FBevelWidth = (FShrinkedWidth / 5);
            for (int I = 1; (I <= 5); I++)
            {
                // Each bevel is owned and parented by this panel and aligned right, which matches
                // the default roll type set above.
                FBevels[(I - 1)] = new TKABevel(this);
                FBevels[(I - 1)].Style = TBevelStyle.bsRaised;
                FBevels[(I - 1)].Align = TAlign.alRight;
                FBevels[(I - 1)].Width = FBevelWidth;
                FBevels[(I - 1)].Parent = this;
            }
            // The panel draws no bevel of its own and does not force a full repaint on resize.
            BevelInner = TBevelCut.bvNone;
            BevelOuter = TBevelCut.bvNone;
            FullRepaint = false;
        }

        /// <summary>
        /// Frees the hidden-control list before the inherited destruction. TList holds only
        /// references, so the listed controls themselves are not freed here. Disposed_ is set after
        /// base.Destroy, so a later call returns at once.
        /// </summary>
        public override void Destroy()
        {
            if (!Disposed_)
            {
                FControls.Free();
                base.Destroy();
                this.Disposed_ = true;
            }
        }

        /// <summary>
        /// Browsable(false) removes Align from the property browser. SetRollType and the
        /// constructor assign it so the panel stays on the same edge as its bevels.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new TAlign Align
        {
            get{
                return base.Align;
            }

            set {
                base.Align = value;
            }
        }

        /// <summary>
        /// Alignment is likewise kept out of the property browser, and the getter and setter
        /// forward to the inherited value.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new TAlignment Alignment
        {
            get
            {
                return base.Alignment;
            }

            set
            {
                base.Alignment = value;
            }
        }

        /// <summary>
        /// Anchors and the other plain redeclarations forward to the inherited member unchanged.
        /// Their attributes affect only how designers list the property.
        /// </summary>
        public new TAnchors Anchors
        {
            get{
                return base.Anchors;
            }

            set {
                base.Anchors = value;
            }
        }

        /// <summary>
        /// The stored_ methods in this class all return the inherited decision unchanged.
        /// </summary>
        public new bool stored_Anchors()
        {
            return base.stored_Anchors();
        }

        /// <summary>
        /// AutoSize is hidden from the property browser, because the roll code sets the panel's
        /// size itself.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new bool AutoSize
        {
            get{
                return base.AutoSize;
            }

            set {
                base.AutoSize = value;
            }
        }

        /// <summary>
        /// The constructor sets both bevel cuts to bvNone, and these two properties are kept out of
        /// the property browser.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new TBevelCut BevelInner
        {
            get{
                return base.BevelInner;
            }

            set {
                base.BevelInner = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public new TBevelCut BevelOuter
        {
            get{
                return base.BevelOuter;
            }

            set {
                base.BevelOuter = value;
            }
        }

        /// <summary>
        /// BevelWidth, BorderWidth and BorderStyle are also hidden from the property browser, while
        /// their values still forward to the panel.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new TBevelWidth BevelWidth
        {
            get{
                return base.BevelWidth;
            }

            set {
                base.BevelWidth = value;
            }
        }

        public new TBiDiMode BiDiMode
        {
            get{
                return base.BiDiMode;
            }

            set {
                base.BiDiMode = value;
            }
        }

        public new bool stored_BiDiMode()
        {
            return base.stored_BiDiMode();
        }

        [System.ComponentModel.Browsable(false)]
        public new TBorderWidth BorderWidth
        {
            get{
                return base.BorderWidth;
            }

            set {
                base.BorderWidth = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public new TBorderStyle BorderStyle
        {
            get{
                return base.BorderStyle;
            }

            set {
                base.BorderStyle = value;
            }
        }

        /// <summary>
        /// Caption remains published. With csSetCaption cleared, it is not filled from the
        /// component name.
        /// </summary>
        public new string Caption
        {
            get{
                return base.Caption;
            }

            set {
                base.Caption = value;
            }
        }

        public new bool stored_Caption()
        {
            return base.stored_Caption();
        }

        /// <summary>
        /// Routes writes through SetRollType so the panel and bevel alignments follow.
        /// Browsable(true) lists it in the property browser.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public TRollType RollType
        {
            get{
                return FRollType;
            }

            set {
                SetRollType(value);
            }
        }

        /// <summary>
        /// Only Loaded reads this flag in this class, so changing it after loading neither
        /// collapses nor expands the panel.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public bool RollAtStartup
        {
            get{
                return FRollAtStartup;
            }

            set {
                FRollAtStartup = value;
            }
        }

        /// <summary>
        /// DoublClick reads this on each toggle. While it is false, every toggle also clears
        /// RollControls.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public bool RollAnimation
        {
            get{
                return FRollAnimation;
            }

            set {
                FRollAnimation = value;
            }
        }

        /// <summary>
        /// Stored as given, without checks. DoublClick passes it unchanged when expanding and
        /// negated when collapsing, so the animation loops need a positive value, and zero makes
        /// their integer division throw.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public int RollStep
        {
            get{
                return FRollStep;
            }

            set {
                FRollStep = value;
            }
        }

        /// <summary>
        /// DoublClick can clear this while RollAnimation is false, so it may read false afterwards
        /// even if it was set true earlier.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public bool RollControls
        {
            get{
                return FRollControls;
            }

            set {
                FRollControls = value;
            }
        }

        public new TColor Color
        {
            get{
                return base.Color;
            }

            set {
                base.Color = value;
            }
        }

        public new bool stored_Color()
        {
            return base.stored_Color();
        }

        /// <summary>
        /// Constraints stay published. Size limits here can also restrict the widths and heights
        /// that the roll code assigns to the panel.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public new TSizeConstraints Constraints
        {
            get{
                return base.Constraints;
            }

            set {
                base.Constraints = value;
            }
        }

        public new bool Ctl3D
        {
            get{
                return base.Ctl3D;
            }

            set {
                base.Ctl3D = value;
            }
        }

        public new bool stored_Ctl3D()
        {
            return base.stored_Ctl3D();
        }

        /// <summary>
        /// DefaultValue tells the designer which value counts as unchanged; it does not assign that
        /// value.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public new bool UseDockManager
        {
            get{
                return base.UseDockManager;
            }

            set {
                base.UseDockManager = value;
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(true)]
        public new bool DockSite
        {
            get{
                return base.DockSite;
            }

            set {
                base.DockSite = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(Borland.Vcl.Controls.Unit.crDrag)]
        public new TCursor DragCursor
        {
            get{
                return base.DragCursor;
            }

            set {
                base.DragCursor = value;
            }
        }

        [System.ComponentModel.DefaultValue(TDragKind.dkDrag)]
        [System.ComponentModel.Browsable(true)]
        public new TDragKind DragKind
        {
            get{
                return base.DragKind;
            }

            set {
                base.DragKind = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(TDragMode.dmManual)]
        public new TDragMode DragMode
        {
            get{
                return base.DragMode;
            }

            set {
                base.DragMode = value;
            }
        }

        public new bool Enabled
        {
            get{
                return base.Enabled;
            }

            set {
                base.Enabled = value;
            }
        }

        public new bool stored_Enabled()
        {
            return base.stored_Enabled();
        }

        /// <summary>
        /// The constructor assigns false. The attribute only tells the designer which value to
        /// treat as the default.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Browsable(true)]
        public new bool FullRepaint
        {
            get{
                return base.FullRepaint;
            }

            set {
                base.FullRepaint = value;
            }
        }

        public new TFont Font
        {
            get{
                return base.Font;
            }

            set {
                base.Font = value;
            }
        }

        public new bool stored_Font()
        {
            return base.stored_Font();
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public new bool Locked
        {
            get{
                return base.Locked;
            }

            set {
                base.Locked = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public new bool ParentBiDiMode
        {
            get{
                return base.ParentBiDiMode;
            }

            set {
                base.ParentBiDiMode = value;
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(true)]
        public new bool ParentColor
        {
            get{
                return base.ParentColor;
            }

            set {
                base.ParentColor = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public new bool ParentCtl3D
        {
            get{
                return base.ParentCtl3D;
            }

            set {
                base.ParentCtl3D = value;
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Browsable(true)]
        public new bool ParentFont
        {
            get{
                return base.ParentFont;
            }

            set {
                base.ParentFont = value;
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Browsable(true)]
        public new bool ParentShowHint
        {
            get{
                return base.ParentShowHint;
            }

            set {
                base.ParentShowHint = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        public new TPopupMenu PopupMenu
        {
            get{
                return base.PopupMenu;
            }

            set {
                base.PopupMenu = value;
            }
        }

        public new bool ShowHint
        {
            get{
                return base.ShowHint;
            }

            set {
                base.ShowHint = value;
            }
        }

        public new bool stored_ShowHint()
        {
            return base.stored_ShowHint();
        }

        /// <summary>
        /// A TabOrder of -1 is declared as the default for the designer. The getter and setter
        /// forward to the inherited TabOrder.
        /// </summary>
        [System.ComponentModel.DefaultValue(-1)]
        [System.ComponentModel.Browsable(true)]
        public new TTabOrder TabOrder
        {
            get{
                return base.TabOrder;
            }

            set {
                base.TabOrder = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        public new bool TabStop
        {
            get{
                return base.TabStop;
            }

            set {
                base.TabStop = value;
            }
        }

        /// <summary>
        /// The panel's own visibility is separate from HideAll and ShowAll, which toggle only its
        /// children.
        /// </summary>
        public new bool Visible
        {
            get{
                return base.Visible;
            }

            set {
                base.Visible = value;
            }
        }

        public new bool stored_Visible()
        {
            return base.stored_Visible();
        }

        /// <summary>
        /// The event properties from here on republish the inherited handlers and forward them
        /// unchanged.
        /// </summary>
        public new TCanResizeEvent OnCanResize
        {
            get{
                return base.OnCanResize;
            }

            set {
                base.OnCanResize = value;
            }
        }

        public new TNotifyEvent OnClick
        {
            get{
                return base.OnClick;
            }

            set {
                base.OnClick = value;
            }
        }

        public new bool stored_OnClick()
        {
            return base.stored_OnClick();
        }

        public new TConstrainedResizeEvent OnConstrainedResize
        {
            get{
                return base.OnConstrainedResize;
            }

            set {
                base.OnConstrainedResize = value;
            }
        }

        public new TContextPopupEvent OnContextPopup
        {
            get{
                return base.OnContextPopup;
            }

            set {
                base.OnContextPopup = value;
            }
        }

        public new TDockDropEvent OnDockDrop
        {
            get{
                return base.OnDockDrop;
            }

            set {
                base.OnDockDrop = value;
            }
        }

        public new TDockOverEvent OnDockOver
        {
            get{
                return base.OnDockOver;
            }

            set {
                base.OnDockOver = value;
            }
        }

        /// <summary>
        /// Forwards the inherited double-click event. Nothing in this class assigns it or calls
        /// DoublClick from it.
        /// </summary>
        public new TNotifyEvent OnDblClick
        {
            get{
                return base.OnDblClick;
            }

            set {
                base.OnDblClick = value;
            }
        }

        public new TDragDropEvent OnDragDrop
        {
            get{
                return base.OnDragDrop;
            }

            set {
                base.OnDragDrop = value;
            }
        }

        public new TDragOverEvent OnDragOver
        {
            get{
                return base.OnDragOver;
            }

            set {
                base.OnDragOver = value;
            }
        }

        public new TEndDragEvent OnEndDock
        {
            get{
                return base.OnEndDock;
            }

            set {
                base.OnEndDock = value;
            }
        }

        public new TEndDragEvent OnEndDrag
        {
            get{
                return base.OnEndDrag;
            }

            set {
                base.OnEndDrag = value;
            }
        }

        public new TNotifyEvent OnEnter
        {
            get{
                return base.OnEnter;
            }

            set {
                base.OnEnter = value;
            }
        }

        public new TNotifyEvent OnExit
        {
            get{
                return base.OnExit;
            }

            set {
                base.OnExit = value;
            }
        }

        public new TGetSiteInfoEvent OnGetSiteInfo
        {
            get{
                return base.OnGetSiteInfo;
            }

            set {
                base.OnGetSiteInfo = value;
            }
        }

        public new TMouseEvent OnMouseDown
        {
            get{
                return base.OnMouseDown;
            }

            set {
                base.OnMouseDown = value;
            }
        }

        public new TMouseMoveEvent OnMouseMove
        {
            get{
                return base.OnMouseMove;
            }

            set {
                base.OnMouseMove = value;
            }
        }

        public new TMouseEvent OnMouseUp
        {
            get{
                return base.OnMouseUp;
            }

            set {
                base.OnMouseUp = value;
            }
        }

        /// <summary>
        /// When RollControls and animation are both on, the panel's size changes once per step.
        /// Handlers attached here may therefore run many times during one toggle.
        /// </summary>
        public new TNotifyEvent OnResize
        {
            get{
                return base.OnResize;
            }

            set {
                base.OnResize = value;
            }
        }

        public new TStartDockEvent OnStartDock
        {
            get{
                return base.OnStartDock;
            }

            set {
                base.OnStartDock = value;
            }
        }

        public new TStartDragEvent OnStartDrag
        {
            get{
                return base.OnStartDrag;
            }

            set {
                base.OnStartDrag = value;
            }
        }

        public new TUnDockEvent OnUnDock
        {
            get{
                return base.OnUnDock;
            }

            set {
                base.OnUnDock = value;
            }
        }
    }
}
