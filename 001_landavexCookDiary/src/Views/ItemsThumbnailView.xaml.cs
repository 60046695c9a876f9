/*
 * Code-behind for the thumbnail list of diary items. Its dependency properties carry display
 * options, all defaulting to false, empty, Collapsed or null. A drag starts when the pointer, with
 * the left button down, moves beyond the system drag distance from where it was pressed. The drag
 * runs inside DoDragDrop over the main window's content while an adorner follows the pointer, and
 * the window's settings are restored afterwards. A wheel handler scrolls by a step scaled to the
 * system's wheel setting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using landavex.CookDiary.ViewModels;
using Lordevan.Wpf;
using System.Windows.Threading;
using System.Printing;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Messaging;

namespace landavex.CookDiary.Views
{
    public partial class ItemsThumbnailView : UserControl
    {
        //mouse and drag&drop
        private Point mouseStartPosition;

        public ItemsThumbnailView()
        {
            InitializeComponent();
        }

        #region DragScope
        /// <summary>
        /// Set again at the start of every drag to the main window's content, replacing any value
        /// assigned through the DragScope setter.
        /// </summary>
        private FrameworkElement _dragScope;
        public FrameworkElement DragScope
        {
            get { return _dragScope; }
            set
            {
                _dragScope = value;
            }
        }
        #endregion

        #region DefaultItemType
        /// <summary>
        /// Nothing in this code-behind reads these options; each keeps the default given in its
        /// metadata until a value is set or bound.
        /// </summary>
        public static DependencyProperty DefaultItemTypeProperty
            = DependencyProperty.Register("DefaultItemType", typeof(string), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(string.Empty));

        public string DefaultItemType
        {
            get { return (string)GetValue(DefaultItemTypeProperty); }
            set { SetValue(DefaultItemTypeProperty, value); }
        }
        #endregion

        #region DefaultItemTypeNameSingular
        public static DependencyProperty DefaultItemTypeNameSingularProperty
            = DependencyProperty.Register("DefaultItemTypeNameSingular", typeof(string), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(string.Empty));

        public string DefaultItemTypeNameSingular
        {
            get { return (string)GetValue(DefaultItemTypeNameSingularProperty); }
            set { SetValue(DefaultItemTypeNameSingularProperty, value); }
        }
        #endregion

        #region DefaultItemTypeNamePlural
        public static DependencyProperty DefaultItemTypeNamePluralProperty
            = DependencyProperty.Register("DefaultItemTypeNamePlural", typeof(string), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(string.Empty));

        public string DefaultItemTypeNamePlural
        {
            get { return (string)GetValue(DefaultItemTypeNamePluralProperty); }
            set { SetValue(DefaultItemTypeNamePluralProperty, value); }
        }
        #endregion

        #region AddDefaultItemVisibility
        public static DependencyProperty AddDefaultItemVisibilityProperty
            = DependencyProperty.Register("AddDefaultItemVisibility", typeof(Visibility), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(Visibility.Collapsed));

        public Visibility AddDefaultItemVisibility
        {
            get { return (Visibility)GetValue(AddDefaultItemVisibilityProperty); }
            set { SetValue(AddDefaultItemVisibilityProperty, value); }
        }
        #endregion

        #region Interactive
        public static DependencyProperty InteractiveProperty
            = DependencyProperty.Register("Interactive", typeof(bool), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(false));

        public bool Interactive
        {
            get { return (bool)GetValue(InteractiveProperty); }
            set { SetValue(InteractiveProperty, value); }
        }
        #endregion

        #region IsModal
        public static DependencyProperty IsModalProperty
            = DependencyProperty.Register("IsModal", typeof(bool), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(false));

        public bool IsModal
        {
            get { return (bool)GetValue(IsModalProperty); }
            set { SetValue(IsModalProperty, value); }
        }
        #endregion

        #region MarkSelection
        public static DependencyProperty MarkSelectionProperty
            = DependencyProperty.Register("MarkSelection", typeof(bool), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(false));

        public bool MarkSelection
        {
            get { return (bool)GetValue(MarkSelectionProperty); }
            set { SetValue(MarkSelectionProperty, value); }
        }
        #endregion

        #region AddFolderAllowed
        public static DependencyProperty AddFolderAllowedProperty
            = DependencyProperty.Register("AddFolderAllowed", typeof(bool), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(false));

        public bool AddFolderAllowed
        {
            get { return (bool)GetValue(AddFolderAllowedProperty); }
            set { SetValue(AddFolderAllowedProperty, value); }
        }
        #endregion

        #region SmallThumbs
        public static DependencyProperty SmallThumbsProperty
            = DependencyProperty.Register("SmallThumbs", typeof(bool), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(false));

        public bool SmallThumbs
        {
            get { return (bool)GetValue(SmallThumbsProperty); }
            set { SetValue(SmallThumbsProperty, value); }
        }
        #endregion

        #region ShowTree
        public static DependencyProperty ShowTreeProperty
            = DependencyProperty.Register("ShowTree", typeof(bool), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(false));

        public bool ShowTree
        {
            get { return (bool)GetValue(ShowTreeProperty); }
            set { SetValue(ShowTreeProperty, value); }
        }
        #endregion

        #region ExpandTree
        public static DependencyProperty ExpandTreeProperty
            = DependencyProperty.Register("ExpandTree", typeof(bool), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(false));

        public bool ExpandTree
        {
            get { return (bool)GetValue(ExpandTreeProperty); }
            set { SetValue(ExpandTreeProperty, value); }
        }
        #endregion

        #region MultiSelection
        public static DependencyProperty MultiSelectionProperty
            = DependencyProperty.Register("MultiSelection", typeof(bool), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(false));

        public bool MultiSelection
        {
            get { return (bool)GetValue(MultiSelectionProperty); }
            set { SetValue(MultiSelectionProperty, value); }
        }
        #endregion

        #region MultiSelectionDestVM
        /// <summary>
        /// Typed as FolderViewModel and null until set.
        /// </summary>
        public static DependencyProperty MultiSelectionDestVMProperty
            = DependencyProperty.Register("MultiSelectionDestVM", typeof(FolderViewModel), typeof(ItemsThumbnailView),
                new FrameworkPropertyMetadata(null));

        public FolderViewModel MultiSelectionDestVM
        {
            get { return (FolderViewModel)GetValue(MultiSelectionDestVMProperty); }
            set { SetValue(MultiSelectionDestVMProperty, value); }
        }
        #endregion

        #region Manually Implemented Events
            /// <summary>
            /// Records the press position relative to the window root, which is what
            /// GetPosition(null) gives, so the move handler can measure travel from it.
            /// </summary>
            private void ThumbnailView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
            {
                mouseStartPosition = e.GetPosition(null);
            }

            private void ThumbnailView_PreviewMouseMove(object sender, MouseEventArgs e)
            {
                Point currentPosition = e.GetPosition(null);
                // Only the size of diff matters. A press at (100,100) and a move to (103,110)
                // gives (-3,-10). Its Y part of 10 exceeds a vertical drag distance of 4, so a
                // drag starts.
                Vector diff = mouseStartPosition - currentPosition;

                // Either axis passing its system drag distance starts a drag, so a move straight
                // sideways does too.
                if (e.LeftButton == MouseButtonState.Pressed && ((Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance) || (Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)))
                {
                    StartDragInProcAdorner(e, sender);
                }
            }

            /// <summary>
            /// dragAdorner is non-null only while a drag runs; MainWindow_DragOver relies on that.
            /// </summary>
            DragAdorner dragAdorner;
            AdornerLayer adornerLayer;

            /// <summary>
            /// DoDragDrop blocks until the drop or cancel. Everything after it is teardown:
            /// AllowDrop returns to its earlier value, the adorner is removed and the drag-over
            /// handler is unhooked.
            /// </summary>
            private void StartDragInProcAdorner(MouseEventArgs e, object sender)
            {
                // The whole window content becomes the scope, so drag-over events from anywhere in
                // the window reach the handler. AllowDrop is turned on for the drag so those drag
                // events are raised.
                DragScope = Application.Current.MainWindow.Content as FrameworkElement;
                bool previousAllowDrop = DragScope.AllowDrop;
                DragScope.AllowDrop = true;
                DragEventHandler dragOverHandler = new DragEventHandler(MainWindow_DragOver);
                DragScope.PreviewDragOver += dragOverHandler;

                dragAdorner = new DragAdorner(DragScope, sender as FrameworkElement, true, 0.5);
                adornerLayer = AdornerLayer.GetAdornerLayer(DragScope);
                // Added to the scope's adorner layer so it draws above the window content.
                adornerLayer.Add(dragAdorner);

                // The dragged element's DataContext must be an ItemViewModel. It is stored as the
                // diary's DraggedItemVM and also in the DataObject under the format name
                // "ItemViewModel".
                ItemViewModel dragItem = (sender as FrameworkElement).DataContext as ItemViewModel;
                dragItem.CookDiaryVM.DraggedItemVM = dragItem;
                DataObject data = new DataObject("ItemViewModel", dragItem);
                // Both Move and Copy are offered; the drop target decides which applies.
                DragDrop.DoDragDrop(sender as DependencyObject, data, DragDropEffects.Move | DragDropEffects.Copy);

                DragScope.AllowDrop = previousAllowDrop;
                AdornerLayer.GetAdornerLayer(DragScope).Remove(dragAdorner);
                dragAdorner = null;
                DragScope.PreviewDragOver -= dragOverHandler;
            }

            /// <summary>
            /// Moves the adorner to the pointer in the scope's coordinates on each drag-over. After
            /// a drag ends, dragAdorner is null, so a late event changes nothing.
            /// </summary>
            private void MainWindow_DragOver(object sender, DragEventArgs args)
            {
                if (dragAdorner != null)
                {
                    dragAdorner.LeftOffset = args.GetPosition(DragScope).X;
                    dragAdorner.TopOffset = args.GetPosition(DragScope).Y;
                }
            }

            /// <summary>
            /// Opens the popup whenever IsMouseDirectlyOver changes, whether the mouse arrives or
            /// leaves; nothing here closes it.
            /// </summary>
            private void ShowSearchPopup_IsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                popup.IsOpen = true;
            }

            private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
            {
                ScrollViewer scv = sender as ScrollViewer;
                if (scv != null)
                {
                    // Delta is multiplied by the system's wheel scroll lines and divided by 3 in
                    // integer arithmetic. One notch away from the user (Delta 120) with 3 lines
                    // moves the offset up by 120. With 1 line it moves up by 40. The result is
                    // then clamped between 0 and ExtentHeight.
                    double offset = scv.VerticalOffset - e.Delta * System.Windows.Forms.SystemInformation.MouseWheelScrollLines / 3;
                    if (offset < 0)
                    {
                        scv.ScrollToVerticalOffset(0);
                    }
                    else if (offset > scv.ExtentHeight)
                    {
                        scv.ScrollToVerticalOffset(scv.ExtentHeight);
                    }
                    else
                    {
                        scv.ScrollToVerticalOffset(offset);
                    }
                }
            }
        #endregion
    }
}
