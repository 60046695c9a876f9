/*
 * Defines a WPF user control with four dependency properties that its XAML can bind to: a default
 * item type, its singular and plural names, and whether the box is modal.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using landavex.CookDiary.Properties;
using Microsoft.Win32;


namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for AddDefaultItemBoxView.xaml
    /// </summary>
    public partial class AddDefaultItemBoxView : UserControl
    {
        /// <summary>
        /// Each registered name must match its CLR wrapper below; the String.Empty default means an
        /// unset text property reads as empty rather than null.
        /// </summary>
        public static DependencyProperty DefaultItemTypeProperty = DependencyProperty.Register("DefaultItemType", typeof(String), typeof(AddDefaultItemBoxView), new FrameworkPropertyMetadata(String.Empty));
        public static DependencyProperty DefaultItemTypeNameSingularProperty = DependencyProperty.Register("DefaultItemTypeNameSingular", typeof(String), typeof(AddDefaultItemBoxView), new FrameworkPropertyMetadata(String.Empty));
        public static DependencyProperty DefaultItemTypeNamePluralProperty = DependencyProperty.Register("DefaultItemTypeNamePlural", typeof(String), typeof(AddDefaultItemBoxView), new FrameworkPropertyMetadata(String.Empty));
        /// <summary>
        /// IsModal reads false until a parent sets or binds it.
        /// </summary>
        public static DependencyProperty IsModalProperty = DependencyProperty.Register("IsModal", typeof(Boolean), typeof(AddDefaultItemBoxView), new FrameworkPropertyMetadata(false));

        

        #region Public Properties

        /// <summary>
        /// WPF may call SetValue directly for bound or XAML-set values, skipping these wrappers, so
        /// logic added to a setter may not run.
        /// </summary>
        public String DefaultItemType
        {
            get { return (String)GetValue(DefaultItemTypeProperty); }
            set { SetValue(DefaultItemTypeProperty, value); }
        }

        public String DefaultItemTypeNameSingular
        {
            get { return (String)GetValue(DefaultItemTypeNameSingularProperty); }
            set { SetValue(DefaultItemTypeNameSingularProperty, value); }
        }

        public String DefaultItemTypeNamePlural
        {
            get { return (String)GetValue(DefaultItemTypeNamePluralProperty); }
            set { SetValue(DefaultItemTypeNamePluralProperty, value); }
        }

        public Boolean IsModal
        {
            get { return (Boolean)GetValue(IsModalProperty); }
            set { SetValue(IsModalProperty, value); }
        }

        #endregion Public Properties


        public AddDefaultItemBoxView()
        {
            // Loads the XAML markup; the elements it names do not exist before this call.
            InitializeComponent();
        }
    }
}
