// Stand-in for the display editor's window (assembly HMIFORM): it opens the project file named
// first on the command line and shows the toolbar that the program adds its button to.
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using hmitype;

namespace HMIFORM
{
    public class main : Form
    {
        /// <summary>
        /// The open project, null while none is open.
        /// </summary>
        public Myapp_inf Myapp;

        public main()
        {
            var bar = new Bar() { Name = "gongju0" };
            bar.Items.Add(new ButtonItem() { Text = "Debug" });
            Controls.Add(bar);
        }
    }

    public static class Program
    {
        public static void RunMain(string title)
        {
            var form = new main() { Text = title };
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
            {
                form.Myapp = Myapp_inf.Open(args[1]);
            }
            Application.Run(form);
        }
    }
}
