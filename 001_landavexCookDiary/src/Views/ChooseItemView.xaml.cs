/*
 * Code-behind for an item chooser control. It listens on the default MVVM Light messenger.
 * Folder-open messages swap the folder shown in ItemsView. Selection messages add an item to, or
 * remove it from, the flat selection of the target folder of an AddItemsToFolderViewModel. Both
 * handlers act only when the DataContext is an AddItemsToFolderViewModel. Five dependency
 * properties, covering multi selection, marking, folder adding, OK text and info text, are exposed
 * for binding.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for ChooseItemView.xaml
    /// </summary>
    public partial class ChooseItemView : UserControl
    {
        //**************************************************************************************************************
        #region Constructor/Destructor

        public ChooseItemView()
        {
            // InitializeComponent must run first, so that named parts such as ItemsView exist
            // before any message handler uses them.
            InitializeComponent();

            // register messenger
            Messenger.Default.Register<SelectItemViewModelMessage>(this, (selectItemVMMessage)
                => PerformSelection(selectItemVMMessage));
            // Every message of these types sent through the default messenger reaches this
            // control, so the handlers check the DataContext themselves.
            Messenger.Default.Register<ShowModalFolderMessage>(this, (showModalFolderMessage)
                => ShowModalFolder(showModalFolderMessage));
        }

        #endregion

        //**************************************************************************************************************
        #region public properties

        public static DependencyProperty MultiSelectionProperty = DependencyProperty.Register
        (
           "MultiSelection",
           typeof(bool),
           typeof(ChooseItemView),
           new FrameworkPropertyMetadata(false)
        );

        /// <summary>
        /// All three boolean properties default to false until set or bound.
        /// </summary>
        public static DependencyProperty MarkSelectionProperty = DependencyProperty.Register
        (
           "MarkSelection",
           typeof(bool),
           typeof(ChooseItemView),
           new FrameworkPropertyMetadata(false)
        );

        public static DependencyProperty AddFolderAllowedProperty = DependencyProperty.Register
        (
           "AddFolderAllowed",
           typeof(bool),
           typeof(ChooseItemView),
           new FrameworkPropertyMetadata(false)
        );

        /// <summary>
        /// Defaults to the localized OK text.
        /// </summary>
        public static DependencyProperty OkTextProperty = DependencyProperty.Register
        (
           "OkText",
           typeof(string),
           typeof(ChooseItemView),
           new FrameworkPropertyMetadata(Localization.Resources.Ok)
        );

        /// <summary>
        /// Defaults to the same localized OK text as OkText until set.
        /// </summary>
        public static DependencyProperty InfoTextProperty = DependencyProperty.Register
        (
           "InfoText",
           typeof(string),
           typeof(ChooseItemView),
           new FrameworkPropertyMetadata(Localization.Resources.Ok)
        );

        /// <summary>
        /// The CLR wrappers hold no logic; bindings and styles set the dependency properties
        /// directly and bypass these accessors.
        /// </summary>
        public bool MultiSelection
        {
            get { return (bool)GetValue(MultiSelectionProperty); }
            set { SetValue(MultiSelectionProperty, value); }
        }

        public bool MarkSelection
        {
            get { return (bool)GetValue(MarkSelectionProperty); }
            set { SetValue(MarkSelectionProperty, value); }
        }

        public bool AddFolderAllowed
        {
            get { return (bool)GetValue(AddFolderAllowedProperty); }
            set { SetValue(AddFolderAllowedProperty, value); }
        }

        public string OkText
        {
            get { return (string)GetValue(OkTextProperty); }
            set { SetValue(OkTextProperty, value); }
        }

        public string InfoText
        {
            get { return (string)GetValue(InfoTextProperty); }
            set { SetValue(InfoTextProperty, value); }
        }

        #endregion

        //**************************************************************************************************************
        #region private methods

        /// <summary>
        /// A folder opened in the dialog is shown in place of the one before.
        /// </summary>
        private void ShowModalFolder(ShowModalFolderMessage showModalFolderMessage)
        {
            // Other data contexts ignore the message. Only ItemsView's DataContext changes, so the
            // dialog's own view model stays in place.
            if (this.DataContext is AddItemsToFolderViewModel)
            {
                ItemsView.DataContext = showModalFolderMessage.FolderVM;
            }
        }

        /// <summary>
        /// Goes back to the folder the dialog started with.
        /// </summary>
        private void InitialFolderButton_Click(object sender, RoutedEventArgs e)
        {
            AddItemsToFolderViewModel addVM = this.DataContext as AddItemsToFolderViewModel;
            if (addVM != null)
            {
                // Resetting ItemsView alone is enough, because ShowModalFolder never changes this
                // control's own DataContext.
                ItemsView.DataContext = addVM.InitialFolderVM;
            }
        }

        /// <summary>
        /// Keeps the target folder's FlatSelection in step with selection messages. A deselect
        /// removes that item view model. A select adds it only when no selected entry already holds
        /// the same Item, so repeated selects give no duplicates. Messages without an item are
        /// ignored, as are a missing DataContext and a target that is not a folder.
        /// </summary>
        private void PerformSelection(SelectItemViewModelMessage selectItemVMMessage)
        {
            if (selectItemVMMessage.Deselect)
            {
                if ((selectItemVMMessage.ItemVM != null) && (this.DataContext != null))
                {
                    AddItemsToFolderViewModel addVM = this.DataContext as AddItemsToFolderViewModel;
                    if ((addVM != null) && (addVM.ItemVM.IsFolderVM))
                    {
                        addVM.ItemVM.FolderVM.FlatSelection.Remove(selectItemVMMessage.ItemVM);
                    }
                }
            }
            else
            {
                if ((selectItemVMMessage.ItemVM != null) && (this.DataContext != null))
                {
                    AddItemsToFolderViewModel addVM = this.DataContext as AddItemsToFolderViewModel;
                    if ((addVM != null) && (addVM.ItemVM.IsFolderVM))
                    {
                        if (!addVM.ItemVM.FolderVM.FlatSelectionContainsItem(selectItemVMMessage.ItemVM.Item))
                        {
                            addVM.ItemVM.FolderVM.FlatSelection.Add(selectItemVMMessage.ItemVM);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
