/*
 * A base view model for dialogs that exposes Yes, No and Cancel commands. Each command is created
 * on first access and cached. By default each one raises RequestClose so the view can close.
 * Subclasses change the behaviour by overriding the protected execute and can-execute hooks.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Microsoft.Win32;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.CommandWpf;

namespace landavex.CookDiary.ViewModels
{
    public class DialogViewModel : ViewModelBase
    {
        /// <summary>
        /// The <see cref="RequestClose" /> event.
        /// </summary>
        public event EventHandler RequestClose;

        RelayCommand yes;
        /// <summary>
        /// Gets the yes command.
        /// </summary>
        public ICommand Yes
        {
            // Built once on first access, so later reads return the same command, bound to the
            // virtual hooks.
            get { return yes ?? (yes = new RelayCommand(yesExecute, canYesExecute)); }
        }
        protected virtual bool canYesExecute()
        {
            return true;
        }
        protected virtual void yesExecute()
        {
            RaiseRequestClose();
        }

        RelayCommand no;
        /// <summary>
        /// Gets the no command.
        /// </summary>
        public ICommand No
        {
            // Created without a can-execute predicate, so No is always enabled.
            get { return no ?? (no = new RelayCommand(noExecute)); }
        }
        protected virtual void noExecute()
        {
            RaiseRequestClose();
        }

        RelayCommand cancel;
        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand Cancel
        {
            get { return cancel ?? (cancel = new RelayCommand(cancelExecute, canCancel)); }
        }
        protected virtual bool canCancel()
        {
            return true;
        }
        protected virtual void cancelExecute()
        {
            RaiseRequestClose();
        }

        protected void RaiseRequestClose()
        {
            // The event is null while nothing is subscribed, and then raising it does nothing.
            if (this.RequestClose != null)
            {
                this.RequestClose(this, EventArgs.Empty);
            }
        }
    }
}
