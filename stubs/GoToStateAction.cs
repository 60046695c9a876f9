// Stand-in for GoToStateAction of the Blend SDK (Microsoft.Expression.Interactions.dll, xmlns
// http://schemas.microsoft.com/expression/2010/interactions), which no registry here serves. It
// builds on System.Windows.Interactivity, which MvvmLightLibs ships.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Interactivity;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactions", "Microsoft.Expression.Interactivity.Core")]

namespace Microsoft.Expression.Interactivity.Core
{
    /// <summary>
    /// Moves a control to the visual state StateName when its trigger fires. Without TargetName
    /// the target is the nearest element, from the trigger's element upwards, that defines visual
    /// state groups; when that element is the root of a UserControl or of a control's template,
    /// the control itself changes state.
    /// </summary>
    public class GoToStateAction : TargetedTriggerAction<FrameworkElement>
    {
        public static readonly DependencyProperty StateNameProperty = DependencyProperty.Register("StateName",
            typeof(string), typeof(GoToStateAction), new PropertyMetadata(null));

        public string StateName
        {
            get { return (string)GetValue(StateNameProperty); }
            set { SetValue(StateNameProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            FrameworkElement element = Target;
            while (element != null && VisualStateManager.GetVisualStateGroups(element).Count == 0)
            {
                element = element.Parent as FrameworkElement;
            }
            if (element == null || string.IsNullOrEmpty(StateName)) return;

            Control control = element.TemplatedParent as Control ?? element.Parent as UserControl;
            if (control != null)
            {
                VisualStateManager.GoToState(control, StateName, true);
            }
            else
            {
                VisualStateManager.GoToElementState(element, StateName, true);
            }
        }
    }
}
