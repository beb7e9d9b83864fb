/*
 * Entry point that first tries to relaunch itself from a temporary path. If it does not relaunch,
 * it runs the WPF app inside a single-instance wrapper whose Startup handler owns the whole app
 * lifetime.
 */
using System;
using Microsoft.VisualBasic.ApplicationServices;
using Uninstall.Utils;

namespace Uninstall
{
    class Program
    {
        private static App _app;

        // Application 的主入口点。
        [STAThread]
        static void Main(string[] args)
        {
            // When the relaunch succeeds, this copy exits at once.
            if (ExeHelper.TryRunCurrentExeInTempPath(args))
            {
                return;
            }

            var appWrapper = new SingleInstanceAppWrapper();
            appWrapper.Startup += SingleInstanceApp_Startup;
            appWrapper.Run(args);

            // _app stays null when the Startup handler never ran, for example when another
            // instance already holds the single-instance slot. App.OnExit did not run in that
            // case, so the directory cleanup happens here.
            if (_app == null)
            {
                ExeHelper.TryDeleteCurrentExeDirectory();
            }
        }

        private static void SingleInstanceApp_Startup(object sender, StartupEventArgs e)
        {
            _app = new App();
            _app.InitializeComponent();
            _app.Run();
            // This is set after App.Run returns, so the wrapper does not start a message loop of
            // its own.
            e.Cancel = true;
        }
    }

    public class SingleInstanceAppWrapper : WindowsFormsApplicationBase
    {
        public SingleInstanceAppWrapper()
        {
            // A second launch is handed to the running instance instead of raising Startup again.
            this.IsSingleInstance = true;
        }
    }
}
