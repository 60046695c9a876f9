/*
 * Hosts a print preview whose document comes from a PrintPreviewViewModel in the DataContext. The
 * report is built when the DataContext changes, and it is shown in Viewer when a
 * PrintDocumentChangedMessage arrives. It is rebuilt when an image finishes loading while the
 * control is visible. Both messages arrive through the MVVM Light default Messenger, with this
 * control registered as the recipient.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.Messaging;

namespace landavex.CookDiary.Printing
{
    public partial class PrintPreview : UserControl
    {
        /// <summary>
        /// An int dependency property whose default is 500.
        /// </summary>
        public static DependencyProperty BaseWidthProperty = DependencyProperty.Register("BaseWidth",
            typeof(int), typeof(PrintPreview), new FrameworkPropertyMetadata(500));

        public PrintPreview()
        {
            this.InitializeComponent();

            Messenger.Default.Register<PrintDocumentChangedMessage>(this, printDocumentChanged);

            this.DataContextChanged += new DependencyPropertyChangedEventHandler(PrintPreview_DataContextChanged);

            Messenger.Default.Register<ImageLoadedMessage>(this, ImageLoaded);
        }

        private void PrintPreview_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            PrintPreviewViewModel printPreviewVM = this.DataContext as PrintPreviewViewModel;
            // Building the report does not touch Viewer here; the document reaches Viewer only
            // through printDocumentChanged.
            if (printPreviewVM != null) printPreviewVM.BuildReport();
        }

        public int BaseWidth
        {
            get { return (int)GetValue(BaseWidthProperty); }
            set { SetValue(BaseWidthProperty, value); }
        }

        private void printDocumentChanged(PrintDocumentChangedMessage msg)
        {
            PrintPreviewViewModel printPreviewVM = this.DataContext as PrintPreviewViewModel;
            if (printPreviewVM != null)
            {
                Viewer.Document = printPreviewVM.FlowDocument;
            }
        }

        private void ImageLoaded(ImageLoadedMessage msg)
        {
            // A hidden preview skips the rebuild, so an image that loads while the preview is
            // hidden appears only after the next build.
            if (this.Visibility == Visibility.Visible)
            {
                PrintPreviewViewModel printPreviewVM = this.DataContext as PrintPreviewViewModel;
                if (printPreviewVM != null) printPreviewVM.RebuildReport();
            }
        }
    }
}
