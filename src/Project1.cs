using System;
using Borland.Vcl.Forms;

namespace Project1
{
    /// <summary>
    /// The program: the application creates the main form and runs it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Borland.Vcl.Forms.Unit.Application.Initialize();
            Borland.Vcl.Forms.Unit.Application.CreateForm(typeof(Unit1.TForm1));
            Borland.Vcl.Forms.Unit.Application.Run();
        }
    }
}
