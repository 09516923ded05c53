using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

[assembly: AssemblyProduct("MyExams, The Program")]
[assembly: AssemblyTitle("Student's Assistant")]
#if DEBUG
[assembly: AssemblyConfiguration("For Developing Purposes Only!")]
#else
[assembly: AssemblyConfiguration("")]
#endif
[assembly: AssemblyCompany("Northwind Software Projects")]
[assembly: AssemblyCopyright("© Northwind Software 2017. No Rights Reserved.")]
[assembly: AssemblyCulture("")]
[assembly: NeutralResourcesLanguage("en-US")]
[assembly: AssemblyVersion("1.0.*")]

namespace AlviTo.MyExams {
	static class Program {
    [STAThread]
    static void Main() {
      Application.EnableVisualStyles();
      Application.Run(new MainForm());
    }
	}
}
