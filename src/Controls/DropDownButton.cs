/*
 * A toggle button that opens the menu in its DropDown property below itself on one click and
 * closes it on the next. The checked state tracks whether the menu is open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Docu_Generator.Controls
{
    public class DropDownButton : ToggleButton
    {
        public static readonly DependencyProperty DropDownProperty =
        DependencyProperty.Register("DropDown", typeof(ContextMenu),
        typeof(DropDownButton), new UIPropertyMetadata(null));

        public ContextMenu DropDown
        {
            get { return (ContextMenu)GetValue(DropDownProperty); }
            set { SetValue(DropDownProperty, value); }
        }

        /// <summary>
        /// The base OnClick is not called, so only these branches change IsChecked. IsChecked.Value
        /// requires the state to be non-null, so a three-state null would throw here.
        /// </summary>
        protected override void OnClick()
        {
            if (DropDown != null && !IsChecked.Value)
            {
                DropDown.PlacementTarget = this;
                DropDown.Placement = PlacementMode.Bottom;
                DropDown.IsOpen = true;
                IsChecked = true;

                // The menu can also close by itself, for example on an outside click, so this
                // resets the button to unchecked when that happens.
                DropDown.Closed += (s, a) => IsChecked = false;

                return;
            }

            if (DropDown != null && IsChecked.Value)
            {
                DropDown.IsOpen = false;
                IsChecked = false;
            }
        }
    }
}
