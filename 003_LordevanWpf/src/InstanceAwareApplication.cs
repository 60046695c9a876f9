using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace Lordevan.Wpf
{
    /// <summary>
    /// An application of which only the first instance runs. A later launch hands its arguments
    /// to OnStartupNextInstance of the first instance (on its UI thread), builds no StartupUri
    /// window and learns from isFirstInstance that it should shut down.
    /// </summary>
    public class InstanceAwareApplication : Application
    {
        private SingleInstanceChannel channel;

        public bool IsFirstInstance { get; private set; }

        protected override sealed void OnStartup(StartupEventArgs e)
        {
            channel = new SingleInstanceChannel(GenerateApplicationGuid());
            IsFirstInstance = channel.IsFirstInstance;
            if (IsFirstInstance)
            {
                // Queued until the dispatcher is idle, so the main window has been built and loaded.
                channel.Listen(args => Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                    new Action(() => OnStartupNextInstance(new StartupNextInstanceEventArgs(args)))));
            }
            else
            {
                channel.Send(e.Args);
                // StartupUri refuses null; this internal flag, which Application reads after
                // OnStartup, keeps it from building the StartupUri window.
                PropertyInfo performDefaultAction = typeof(StartupEventArgs).GetProperty("PerformDefaultAction", BindingFlags.Instance | BindingFlags.NonPublic);
                if (performDefaultAction != null) performDefaultAction.SetValue(e, false);
            }
            OnStartup(e, IsFirstInstance);
        }

        /// <summary>
        /// IsFirstInstance is already set here. Raises Startup; shutting a later instance down is
        /// left to the override.
        /// </summary>
        protected virtual void OnStartup(StartupEventArgs e, bool isFirstInstance)
        {
            base.OnStartup(e);
        }

        /// <summary>
        /// Names the mutex and pipe shared by all instances; by default the Guid attribute of the
        /// entry assembly.
        /// </summary>
        protected virtual Guid GenerateApplicationGuid()
        {
            GuidAttribute guid = (GuidAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(GuidAttribute));
            if (guid == null) throw new InvalidOperationException("Override GenerateApplicationGuid or give the entry assembly a Guid attribute.");
            return new Guid(guid.Value);
        }

        /// <summary>
        /// Runs on the UI thread with the arguments of a later launch and brings the main window
        /// to the front unless e.BringToForeground is false.
        /// </summary>
        protected virtual void OnStartupNextInstance(StartupNextInstanceEventArgs e)
        {
            if (e.BringToForeground && MainWindow != null)
            {
                if (MainWindow.WindowState == WindowState.Minimized) MainWindow.WindowState = WindowState.Normal;
                MainWindow.Activate();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (channel != null) channel.Dispose();
            base.OnExit(e);
        }
    }
}
