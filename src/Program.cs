/*
 * Starts the application. It registers the embedded third-party libraries and an assembly
 * resolver, and sets the thread culture. It then runs the splash connection steps and enters the
 * message loop with ParentForm.
 */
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
            //Init private resources
            EmbeddedAssembly.Load("AlmeNia.TeeChart.dll", "TeeChart.dll");
            EmbeddedAssembly.Load("AlmeNia.TeeChart.Languages.dll", "TeeChart.Languages.dll");
            EmbeddedAssembly.Load("AlmeNia.MathNet.Numerics.dll", "MathNet.Numerics.dll");

            // The runtime raises AssemblyResolve for libraries it cannot find, so this handler
            // must be attached before code that uses them runs. A null return lets the load fail.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name);
            // The UI culture is built from the formatting culture's name, so resource strings
            // follow the regional setting.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SplashAlmeNia splash = new SplashAlmeNia();
            // The database and device connections run synchronously, before the main form is
            // created.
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
