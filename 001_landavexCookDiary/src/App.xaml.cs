/*
 * Sets the UI culture and the Windows jump list when the application object is built, then handles
 * command-line switches for a single-instance application. On the first launch it shows a splash
 * screen, may turn on debug mode and stores its arguments. MainWindow's Loaded handler later calls
 * HandleStartupEventArgs, so /newrecipe or /newmenu runs the matching add command once the window
 * exists. A launch that is not the first shuts down with exit code 1. OnStartupNextInstance sends
 * the arguments it receives through the same handler. Unhandled dispatcher exceptions are written
 * to an error file and reported, then marked handled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using landavex.CookDiary.Localization;
using System.Globalization;
using System.Collections;
using Lordevan.Wpf;
using landavex.CookDiary.ViewModels;
using System.Windows.Shell;
using GalaSoft.MvvmLight.Messaging;

namespace landavex.CookDiary
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : InstanceAwareApplication
	{

        /// <summary>
        /// Arguments of the first launch, kept by OnStartup until the public HandleStartupEventArgs
        /// overload reads them; null before OnStartup runs.
        /// </summary>
        string[] startupEventArgs;

		/// <summary>
		/// Builds two jump list tasks that relaunch the entry assembly with /newrecipe or /newmenu;
		/// both take icon index 1 from an executable stored next to the assembly.
		/// </summary>
		private void CreateJumpList()
		{
            var entryAssemblyFileInfo = new FileInfo(Assembly.GetEntryAssembly().Location);
            var resourcePathToIconDll = System.IO.Path.Combine(entryAssemblyFileInfo.DirectoryName, "CookDiary-Icons.exe");

            var jumpList = new JumpList();

            // The list is attached to the application before the tasks are added, and Apply at the
            // end publishes the finished list to the shell.
            JumpList.SetJumpList(System.Windows.Application.Current, jumpList);

            var addRecipeTask = new JumpTask
            {
                Title = Localization.Resources.CommandAddRecipe,
                ApplicationPath = Assembly.GetEntryAssembly().Location,
                Arguments = "/newrecipe",
                IconResourcePath = resourcePathToIconDll,
                IconResourceIndex = 1,
            };

            jumpList.JumpItems.Add(addRecipeTask);

            var addMenuTask = new JumpTask
            {
                Title = Localization.Resources.CommandAddMenu,
                ApplicationPath = Assembly.GetEntryAssembly().Location,
                IconResourcePath = resourcePathToIconDll,
                IconResourceIndex = 1,
                Arguments = "/newmenu",
            };

            jumpList.JumpItems.Add(addMenuTask);

            jumpList.Apply();
        }

		/// <summary>
		/// Points resource lookup and the current thread's UI culture at the named culture; an
		/// empty string leaves both unchanged, and a name CultureInfo does not recognize throws.
		/// </summary>
		private void SetCulture( string culture )
		{
            if( culture != string.Empty )
            {
                Localization.Resources.Culture = new global::System.Globalization.CultureInfo( culture );
                System.Threading.Thread.CurrentThread.CurrentUICulture = Localization.Resources.Culture;
            }
		}

        public App()
		{
			// A stored culture setting wins; otherwise a German system UI keeps its own culture
			// and any other language falls back to en-US. For example, fr-FR gives "fr", which is
			// not "de", so en-US is set.
			CultureInfo ci =  System.Globalization.CultureInfo.CurrentUICulture;
            if( !string.IsNullOrEmpty( global::landavex.CookDiary.Properties.Settings.Default.CultureNew ) )
            {
                SetCulture( global::landavex.CookDiary.Properties.Settings.Default.CultureNew );
            }
			else
			{
				if( ci.TwoLetterISOLanguageName != "de" )
					SetCulture( "en-US" );
			}
            // Runs in every process, including a later instance that OnStartup will shut down.
            CreateJumpList();
		}

        /// <summary>
        /// Walks the exception chain from outer to inner and writes the assembly name, type,
        /// message and stack trace of each one; the StreamWriter replaces any earlier contents of
        /// Common.ErrorFileName, and the finally block closes the file even if a write fails.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {

            string msg = string.Empty;
            Exception ex = e.Exception;
            TextWriter errorLog = new StreamWriter(Common.ErrorFileName);
            try
            {
                while (ex != null)
                {
                    errorLog.WriteLine(Assembly.GetExecutingAssembly().FullName);
                    errorLog.WriteLine(ex.GetType().Name);
                    errorLog.WriteLine();
                    errorLog.WriteLine(ex.Message);
                    errorLog.WriteLine();
                    errorLog.WriteLine(ex.StackTrace);
                    errorLog.WriteLine();
                    errorLog.WriteLine();

                    msg += ex.Message + "\n\n";

                    ex = ex.InnerException;
                }
            }
            finally
            {
                errorLog.Close();
            }
            // Only the outermost exception goes to tracking; setting Handled keeps the dispatcher
            // from ending the application.
            ImprovementManager.Instance.TrackException(e.Exception);
            e.Handled = true;
        }

        public void HandleStartupEventArgs()
        {
            HandleStartupEventArgs(this.startupEventArgs);
        }

        /// <summary>
        /// Only the first argument is examined, and it must match exactly, including case; null or
        /// empty input does nothing, and any other switch is ignored.
        /// </summary>
        private void HandleStartupEventArgs(string[] args)
        {
            if (args != null && args.Count() > 0)
            {
                if (args[0] == "/newrecipe")
                {
                    VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.RecipeRootVM.AddRecipe.Execute(null);
                }
                if (args[0] == "/newmenu")
                {
                    VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.MenuRootVM.AddMenu.Execute(null);
                }
            }
        }

        protected override void OnStartup(StartupEventArgs e, Boolean isFirstInstance)
        {


            if (IsFirstInstance)
            {
                // Show(true) makes the splash image close on its own once the application has
                // loaded.
                SplashScreen splashScreen = new SplashScreen("/Resources/Images/Splash.png");
                splashScreen.Show( true );
            }

            // Debug mode is set if the switch appears anywhere among the arguments, not only in
            // first place.
            if (e.Args.Contains( Localization.Resources.CmdParamDebugMode ))
            {
                VMLocator.CookDiaryManagerVMStatic.CookDiaryManager.DebugMode = true;
            }

            base.OnStartup(e, isFirstInstance);

            // A later instance ends with exit code 1 after the base startup has run; the next line
            // still stores its arguments while the process shuts down.
            if (!isFirstInstance)
            {
                Shutdown(1);
            }

            startupEventArgs = e.Args;
		}

        /// <summary>
        /// A constant value, so every launch returns the same GUID.
        /// </summary>
        protected override Guid GenerateApplicationGuid()
        {
            return new Guid("6BD22629-8968-4361-BAA9-87D717A4EB53");
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs e)
        {
            base.OnStartupNextInstance(e);

            // The switches of the new launch are acted on before the main window is brought into
            // view.
            HandleStartupEventArgs(e.Args);

            var main = MainWindow;
            main.BringIntoView();
        }

        /// <summary>
        /// Joins the non-null items, each followed by Environment.NewLine. For example, {"a", null,
        /// "b"} gives "a", newline, "b", newline, and an empty sequence gives an empty string.
        /// </summary>
        private string EnumerableToString(IEnumerable enumerable)
        {
            var stringBuilder = new System.Text.StringBuilder();
            foreach(var item in enumerable)
            {
                if (item != null)
                {
                    stringBuilder.Append(item);
                    stringBuilder.Append(System.Environment.NewLine);
                }
            }

            return stringBuilder.ToString();
        }
        
    }
}
