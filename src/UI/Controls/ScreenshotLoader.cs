using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Docu_Generator.UI.Controls
{
    /// <summary>
    /// Attached Animated: while it is Visible, the element fades to a lighter look.
    /// </summary>
    public static class ScreenshotLoader
    {
        public static readonly DependencyProperty AnimatedProperty = DependencyProperty.RegisterAttached(
            "Animated",
            typeof(Visibility),
            typeof(ScreenshotLoader),
            new PropertyMetadata(Visibility.Collapsed, OnAnimatedChanged));

        public static Visibility GetAnimated(DependencyObject element)
        {
            return (Visibility)element.GetValue(AnimatedProperty);
        }

        public static void SetAnimated(DependencyObject element, Visibility value)
        {
            element.SetValue(AnimatedProperty, value);
        }

        private static void OnAnimatedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var opacity = (Visibility)e.NewValue == Visibility.Visible ? 0.7 : 1.0;
            ((UIElement)d).BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(opacity, TimeSpan.FromMilliseconds(200)));
        }
    }
}
