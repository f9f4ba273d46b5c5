/*
 * Login dialog form that shows a database name and collects a user name, password and database
 * password in three edit fields. Its two buttons end the dialog by setting ModalResult, which the
 * code that showed it modally reads to tell a confirmed login from a cancelled one.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Classes;
using Borland.Delphi.System;
using Borland.Vcl;
using BELNOTEC.Data.JaltaRex;
using Borland.Vcl.Forms;
using Borland.Vcl.Controls;
using Borland.Vcl.ExtCtrls;
using Borland.Vcl.StdCtrls;

namespace BELNOTEC.Data.JaltaRex.DbLoginUnit {
	public class TDbLogin : Borland.Vcl.Forms.TForm {
		/// <summary>
		/// A nonzero ModalResult closes a modally shown form, so ShowModal returns mrOk and the
		/// caller can then read Username, Password and DbPassword.
		/// </summary>
		public void Button1Click(Object Sender) {
			ModalResult = Borland.Vcl.Controls.TModalResult.mrOk;
		}
		/// <summary>
		/// Closes the form with mrCancel, letting the caller tell a cancelled login apart from a
		/// confirmed one.
		/// </summary>
		public void Button2Click(Object Sender) {
			ModalResult = Borland.Vcl.Controls.TModalResult.mrCancel;
		}
		public Borland.Vcl.StdCtrls.TGroupBox GroupBox1;
		public Borland.Vcl.StdCtrls.TLabel Label1;
		/// <summary>
		/// Static text that only displays the database name; the user types into the TEdit fields
		/// below.
		/// </summary>
		public Borland.Vcl.StdCtrls.TStaticText DatabaseName;
		public Borland.Vcl.ExtCtrls.TBevel Bevel1;
		public Borland.Vcl.StdCtrls.TLabel Label2;
		public Borland.Vcl.StdCtrls.TEdit Username;
		public Borland.Vcl.StdCtrls.TLabel Label3;
		public Borland.Vcl.StdCtrls.TEdit Password;
		public Borland.Vcl.ExtCtrls.TBevel Bevel2;
		public Borland.Vcl.StdCtrls.TLabel Label4;
		public Borland.Vcl.StdCtrls.TEdit DbPassword;
		public Borland.Vcl.StdCtrls.TButton Button1;
		public Borland.Vcl.StdCtrls.TButton Button2;
		public TDbLogin(System.ComponentModel.Component AOwner) : base(AOwner) {
		}
		public TDbLogin(System.ComponentModel.Component AOwner, int Dummy = 0, [In] Borland.Vcl.Forms.__n5282dcb73b7e25acd120ba7d @as = default(Borland.Vcl.Forms.__n5282dcb73b7e25acd120ba7d)) : base(AOwner, Dummy, @as) {
		}
	}
}
