// Stand-in for Borland's VCL for .NET: units that the project imports but calls nothing in; not that library.
// (Borland.Vcl and Borland.Delphi are declared by the other stand-in files.)
namespace Borland.Vcl.Registry { }
namespace Borland.Vcl.Messages { }
namespace Borland.Vcl.Grids { }
namespace Borland.Vcl.VclUtils { }
namespace Borland.Vcl.ComStrs { }
namespace Borland.Vcl.ComObj { }
namespace Borland.Vcl.DbCtrls { }
namespace Borland.Delphi.Classes { }
