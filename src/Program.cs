using System;
using System.Windows.Forms;
using System.Reflection;

namespace AlmeNia
{
    static class Program
    {
        /// <summary>
        /// Punto de entrada principal para la aplicación.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Third-party libraries are packed as resources inside this executable and loaded from
            // there.
            string doll1 = "AlmeNia.TeeChart.dll";
            string doll2 = "AlmeNia.TeeChart.Languages.dll";
            string doll3 = "AlmeNia.MathNet.Numerics.dll";

            //Init private resources
            EmbeddedAssembly.Load(doll1, "TeeChart.dll");
            EmbeddedAssembly.Load(doll2,  "TeeChart.Languages.dll");
            EmbeddedAssembly.Load(doll3,  "MathNet.Numerics.dll");

            // Must be hooked before any type from these libraries is used, or the runtime cannot
            // find them on disk.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            // Sets the thread culture to a fresh object for the current culture name.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The splash connects to the database and then the device before the main form opens;
            // both calls complete before Run.
            SplashAlmeNia splash = new SplashAlmeNia();
            splash.ddbbConnection();
            splash.tryQCRDeviceConnection();
            splash.Close();
            Application.Run(new ParentForm());
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            //Resolve ResourceEmbeded resources.
            return EmbeddedAssembly.Get(args.Name);
        }
    }
}
