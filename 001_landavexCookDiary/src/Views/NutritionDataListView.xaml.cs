using System.Windows;
using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for NutritionDataListView.xaml
    /// </summary>
    public partial class NutritionDataListView : UserControl
    {
        /// <summary>
        /// Scales the list for printing. Unless set, the list keeps its normal size.
        /// </summary>
        public static DependencyProperty ScaleFactorProperty = DependencyProperty.Register("ScaleFactor", typeof(double), typeof(NutritionDataListView), new FrameworkPropertyMetadata(1.0));

        public double ScaleFactor
        {
            get { return (double)GetValue(ScaleFactorProperty); }
            set { SetValue(ScaleFactorProperty, value); }
        }

        public NutritionDataListView()
        {
            InitializeComponent();
        }
    }
}
