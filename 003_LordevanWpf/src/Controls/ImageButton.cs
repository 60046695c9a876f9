/*
 * A WPF button that fades itself in and out. The static constructor selects the theme template,
 * and each instance builds its own state group whose two storyboards animate Opacity to 1 or 0
 * over 200 ms.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Lordevan.Wpf.Controls
{
    /// <summary>
    /// A button that shows ImageSource followed by its Content (Themes/Generic.xaml). It carries
    /// the visual states "Visible" and "Hidden" itself, so VisualStateManager.GoToElementState
    /// can fade it in and out.
    /// </summary>
    public class ImageButton : Button
    {
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource",
            typeof(ImageSource), typeof(ImageButton), new FrameworkPropertyMetadata(null));

        static ImageButton()
        {
            // Without this override the button would use the plain Button style instead of its own
            // template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public ImageButton()
        {
            VisualStateGroup visibilityStates = new VisualStateGroup { Name = "VisibilityStates" };
            visibilityStates.States.Add(CreateOpacityState("Visible", 1.0));
            visibilityStates.States.Add(CreateOpacityState("Hidden", 0.0));
            // The group is attached to the button itself, where GoToElementState looks for it,
            // rather than to a template root.
            VisualStateManager.GetVisualStateGroups(this).Add(visibilityStates);
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        private static VisualState CreateOpacityState(string name, double opacity)
        {
            // With no From value, a fade starts at the current opacity, so a fade that interrupts
            // the other one carries on smoothly.
            DoubleAnimation animation = new DoubleAnimation(opacity, TimeSpan.FromMilliseconds(200));
            Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(animation);
            return new VisualState { Name = name, Storyboard = storyboard };
        }
    }
}
