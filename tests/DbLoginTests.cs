/*
 * Drives the database login dialog through its real modal loop. ShowModal starts a one-shot
 * Windows Forms timer before calling the dialog's ShowModal, so the supplied action runs on the UI
 * thread once the loop is pumping. Type and Click act on the native controls behind the VCL
 * wrappers, and results are read back through the wrappers. One test checks that OK returns mrOk
 * and keeps the typed text, then that Cancel on the same dialog returns mrCancel; the other checks
 * layout, captions and masking while the dialog is up.
 */
using System;
using System.Linq;
using BELNOTEC.Data.JaltaRex.DbLoginUnit;
using Borland.Vcl.Controls;
using Borland.Vcl.StdCtrls;
using Xunit;
using WF = System.Windows.Forms;

namespace Project1.Tests
{
    /// <summary>
    /// Joins the Windows collection, which disables parallel runs so this dialog and the roll forms
    /// are never shown at once.
    /// </summary>
    [Collection("Windows")]
    public class DbLoginTests
    {
        /// <summary>Shows the dialog modally; Act runs from inside its message loop once it is shown.</summary>
        static int ShowModal(TDbLogin Dialog, Action Act)
        {
            // Holds an exception raised by Act so it can be rethrown on the test's own call path
            // once ShowModal has returned.
            Exception Failure = null;
            var Timer = new WF.Timer { Interval = 100 };
            Timer.Tick += (S, E) =>
            {
                // Stopped before Act so the action runs only once.
                Timer.Stop();
                // A failing Act sets mrAbort so the modal loop ends instead of hanging the test,
                // and the exception is kept.
                try { Act(); }
                catch (Exception X) { Failure = X; Dialog.ModalResult = TModalResult.mrAbort; }
            };
            Timer.Start();
            // Blocks until Act, or a failure, sets a modal result; the timer ticks from within
            // this loop.
            int Result = Dialog.ShowModal();
            Timer.Dispose();
            // The original exception stays as the inner exception, keeping its stack trace.
            if (Failure != null) throw new Exception("While the dialog was shown", Failure);
            return Result;
        }

        /// <summary>
        /// Writes to the native control, where a user's typing would land, and not through the VCL
        /// wrapper.
        /// </summary>
        static void Type(TEdit Edit, string Text) { Edit.NativeControl.Text = Text; }
        /// <summary>
        /// PerformClick raises the native button's Click, and the dialog's handling of that click
        /// decides the modal result.
        /// </summary>
        static void Click(TButton Button) { ((WF.Button)Button.NativeControl).PerformClick(); }

        [Fact]
        public void OkReturnsTheTypedValuesAndCancelReturnsMrCancel()
        {
            var Dialog = new TDbLogin(null);
            Dialog.DatabaseName.Caption = "Sample.mdb";
            int Result = ShowModal(Dialog, () =>
            {
                Type(Dialog.Username, "admin");
                Type(Dialog.Password, "secret");
                Type(Dialog.DbPassword, "db pass");
                Click(Dialog.Button1);
            });
            Assert.Equal((int)TModalResult.mrOk, Result);
            Assert.Equal("admin", Dialog.Username.Text);
            Assert.Equal("secret", Dialog.Password.Text);
            Assert.Equal("db pass", Dialog.DbPassword.Text);
            Assert.Equal("Sample.mdb", Dialog.DatabaseName.Caption);

            // Reuses the same dialog to show that it can be shown modally a second time.
            Assert.Equal((int)TModalResult.mrCancel, ShowModal(Dialog, () => Click(Dialog.Button2)));
        }

        [Fact]
        public void EveryControlIsLaidOutAndReadable()
        {
            var Dialog = new TDbLogin(null);
            Dialog.DatabaseName.Caption = @"C:\Data\Sample.mdb";
            ShowModal(Dialog, () =>
            {
                // The form's own children and GroupBox1's children are each checked against their
                // direct parent's client area.
                foreach (var Parent in new[] { Dialog.NativeControl, Dialog.GroupBox1.NativeControl })
                {
                    var Children = Parent.Controls.Cast<WF.Control>().ToList();
                    foreach (var C in Children)
                    {
                        Assert.True(C.Visible, C.Text);
                        Assert.True(Parent.ClientRectangle.Contains(C.Bounds), C.Text + " lies outside its parent");
                        // Text boxes are exempt; every other control must be at least as wide as
                        // its preferred size.
                        Assert.True(C.PreferredSize.Width <= C.Width || C is WF.TextBox, C.Text + " is cut off");
                        // Overlap is checked only among siblings, so controls inside GroupBox1 are
                        // not compared with the form's direct children.
                        Assert.DoesNotContain(Children, O => O != C && O.Bounds.IntersectsWith(C.Bounds));
                    }
                }
                var Rows = new[]
                {
                    Tuple.Create(Dialog.Label1, (TControl)Dialog.DatabaseName, "Database:"),
                    Tuple.Create(Dialog.Label2, (TControl)Dialog.Username, "User name:"),
                    Tuple.Create(Dialog.Label3, (TControl)Dialog.Password, "Password:"),
                    Tuple.Create(Dialog.Label4, (TControl)Dialog.DbPassword, "Database password:"),
                };
                foreach (var Row in Rows)
                {
                    Assert.Equal(Row.Item3, Row.Item1.Caption);
                    // The label's right edge must be left of the field: a label at Left 8 with
                    // Width 60 ends at 68, so the field must start at 69 or later.
                    Assert.True(Row.Item1.Left + Row.Item1.Width < Row.Item2.Left, Row.Item3 + " overlaps its field");
                    // Vertical centres may differ by at most 4 pixels: label Top 20, Height 13
                    // gives 20 + 6 = 26, field Top 16, Height 21 gives 16 + 10 = 26, difference 0.
                    Assert.InRange(Row.Item1.Top + Row.Item1.Height / 2 - (Row.Item2.Top + Row.Item2.Height / 2), -4, 4);
                }
                // '\0' means no masking, so the user name shows in clear while both passwords show
                // '*'.
                Assert.Equal('\0', Dialog.Username.PasswordChar);
                Assert.Equal('*', Dialog.Password.PasswordChar);
                Assert.Equal('*', Dialog.DbPassword.PasswordChar);
                Assert.Equal("OK", Dialog.Button1.Caption);
                Assert.Equal("Cancel", Dialog.Button2.Caption);
                // Without this click the dialog would stay open and ShowModal would never return.
                Click(Dialog.Button2);
            });
        }
    }
}
