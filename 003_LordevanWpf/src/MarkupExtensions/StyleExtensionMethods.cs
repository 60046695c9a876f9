/*
 * Folds one WPF Style into another in place: Merge narrows the first style's target type when the
 * second targets a derived type, then recurses through the second style's BasedOn chain so base
 * entries go in first. After that it appends the second style's own setters and triggers and
 * copies its resources key by key.
 */
namespace Lordevan.Wpf.MarkupExtensions
{
    #region Namespaces
    using System;

    using System.Windows;
    using System.Windows.Resources;
    #endregion Namespaces

    /// <summary>
    /// The style extension methods.
    /// </summary>
    public static class StyleExtensionMethods
    {
        /// <summary>
        /// The merge.
        /// </summary>
        /// <param name="style1">
        /// The style 1.
        /// </param>
        /// <param name="style2">
        /// The style 2.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public static void Merge(this Style style1, Style style2)
        {
            if (style1 == null)
            {
                throw new ArgumentNullException("style1");
            }

            if (style2 == null)
            {
                throw new ArgumentNullException("style2");
            }

            // The target type is only ever narrowed. If style1 targets FrameworkElement and style2
            // targets Button, style1 becomes a Button style. An unrelated or wider style2 type
            // leaves it unchanged.
            if (style1.TargetType.IsAssignableFrom(style2.TargetType))
            {
                style1.TargetType = style2.TargetType;
            }

            if (style2.BasedOn != null)
            {
                // Recursing before the loops below means a resource key shared with a base style
                // ends up holding style2's own value, because the indexer assignment overwrites it
                // afterwards.
                Merge(style1, style2.BasedOn);
            }

            foreach (var setter in style2.Setters)
            {
                style1.Setters.Add(setter);
            }

            foreach (var trigger in style2.Triggers)
            {
                style1.Triggers.Add(trigger);
            }

            foreach (var key in style2.Resources.Keys)
            {
                style1.Resources[key] = style2.Resources[key];
            }
        }
    }
}
