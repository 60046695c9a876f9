/*
 * Rating control configured through four dependency properties: an image height and the images for
 * the checked, unchecked and hover states. The code-behind holds no rating logic of its own; it
 * registers these properties and runs InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for RatingView.xaml
    /// </summary>
    public partial class RatingView : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// The default is written as 100.0 because WPF requires the default value to match the
        /// registered type exactly; an int literal such as 100 would make Register throw.
        /// </summary>
        public static DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(RatingView), new FrameworkPropertyMetadata(100.0));

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// Like the unchecked and hover images, this defaults to null and stays empty until whoever
        /// hosts the control assigns an ImageSource.
        /// </summary>
        public static DependencyProperty CheckedImageProperty = DependencyProperty.Register("CheckedImage", typeof(ImageSource), typeof(RatingView), new FrameworkPropertyMetadata(null));

        public ImageSource CheckedImage
        {
            get { return (ImageSource)GetValue(CheckedImageProperty); }
            set { SetValue(CheckedImageProperty, value); }
        }

        public static DependencyProperty UncheckedImageProperty = DependencyProperty.Register("UncheckedImage", typeof(ImageSource), typeof(RatingView), new FrameworkPropertyMetadata(null));

        public ImageSource UncheckedImage
        {
            get { return (ImageSource)GetValue(UncheckedImageProperty); }
            set { SetValue(UncheckedImageProperty, value); }
        }

        public static DependencyProperty HoverImageProperty = DependencyProperty.Register("HoverImage", typeof(ImageSource), typeof(RatingView), new FrameworkPropertyMetadata(null));

        public ImageSource HoverImage
        {
            get { return (ImageSource)GetValue(HoverImageProperty); }
            set { SetValue(HoverImageProperty, value); }
        }

        #endregion

        #region Constructors

        public RatingView()
        {
            InitializeComponent();            
        }      

        #endregion
    }
}
