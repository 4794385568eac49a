/*
 * Starts the Stylet application with MainViewModel as its root view model. It registers the core
 * and models assemblies, plus any plugin DLLs, with the IoC container so each IAlgorithm
 * implementation is bound. At start it pins the thread and WPF element language to the invariant
 * culture. Exceptions raised on the dispatcher are turned into an error message box instead of
 * ending the process.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using HierarchicalPathfinding.Core.Factories;
using HierarchicalPathfindingApplication.Pages;
using HierarchicalPathfindingApplication.Services;
using Stylet;
using StyletIoC;

namespace HierarchicalPathfindingApplication
{
    internal class Bootstrapper : Bootstrapper<MainViewModel>
    {
        protected override void Configure()
        {
            // This is called when Stylet starts up
            // Configure your application here
        }

        protected override void ConfigureIoC(IStyletIoCBuilder builder)
        {
            // Assembly.Load by name throws if either assembly cannot be resolved, so both must be
            // deployed beside the application; adding them to the scan lets ToAllImplementations
            // find algorithms defined there.
            builder.Assemblies.Add(Assembly.Load("HierarchicalPathfinding.Core"));
            builder.Assemblies.Add(Assembly.Load("HierarchicalPathfinding.Models"));

            // Every DLL in the plugins folder under the current working directory is added to the
            // IoC scan, so add-in IAlgorithm types get bound too; without the folder there are none.
            var plugins = Path.Combine(Directory.GetCurrentDirectory(), "plugins");
            var files = Directory.Exists(plugins) ? Directory.EnumerateFiles(plugins, "*.dll") : new string[0];
            foreach (var file in files)
            {
                // LoadFile needs an absolute path, which holds here because the plugins folder is
                // built from the absolute current directory; a DLL that is not a .NET assembly
                // makes LoadFile throw and configuration stops.
                var assm = Assembly.LoadFile(file);
                builder.Assemblies.Add(assm);
            }

            // Binds IAlgorithm to every implementation found in the scanned assemblies, so
            // GetAll<IAlgorithm> in AlgoService yields an instance of each.
            builder.Bind<IAlgorithm>().ToAllImplementations();
            // Singleton scope means one IOService and one MapFactory are shared by every consumer.
            builder.Bind<IIOService>().To<IOService>().InSingletonScope();
            builder.Bind<IMapFactory>().To<MapFactory>().InSingletonScope();
        }

        protected override void OnExit(ExitEventArgs e)
        {
        }

        protected override void OnLaunch()
        {
        }

        protected override void OnStart()
        {
            // With invariant culture on the UI thread, number parsing and formatting no longer
            // depend on the machine's regional settings, e.g. "1.5" rather than "1,5".
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;

            // Forces all elements to use the invariant culture by default
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.InvariantCulture.IetfLanguageTag)));
        }

        protected override void OnUnhandledException(System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            var ex = e.Exception;
            // Exceptions thrown inside reflectively invoked methods arrive wrapped in
            // TargetInvocationException; unwrapping one level shows the real cause.
            if (ex is System.Reflection.TargetInvocationException tiex &&
                tiex.InnerException != null)
                ex = tiex.InnerException;

            var message = ex.Message;
            // The full ToString text, with exception type and stack trace, is what the message box
            // shows.
            message = ex.ToString();

            this.Container.Get<IWindowManager>().ShowMessageBox("Unhandled Exception: " + message, "Error",
                MessageBoxButton.OK, MessageBoxImage.Error);
            // Marking the exception handled keeps the application running after the dialog is
            // dismissed.
            e.Handled = true;
        }
    }
}
