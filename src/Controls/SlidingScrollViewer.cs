/*
 * Lets the user scroll content horizontally by dragging it with the left mouse button. A press
 * records the screen cursor position and captures the mouse. Each move then scrolls by the
 * distance moved since the previous event and stores the new offset, and a release ends the drag.
 * While the pointer is outside during a drag, any scroll change is reset to that stored offset.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Docu_Generator.Tools;
using Docu_Generator.Hook;

namespace Docu_Generator.Controls
{
    /// <summary>
    /// Provides a ScrollViewer object with sliding ability.
    /// </summary>
    public class SlidingScrollViewer : ScrollViewer
    {
        /// <summary>
        /// Screen position of the cursor at the previous drag event, in screen pixels from
        /// GetCursorPos.
        /// </summary>
        private Point point;
        private Vector vector;
        private bool isMouseHold;
        /// <summary>
        /// Set when the pointer leaves during a drag. OnScrollChanged then pins the offset to
        /// lastOffset.
        /// </summary>
        private bool noScroll;
        private double lastOffset;

        /// <summary>
        /// Initializes a new blank instance of the SlidingScrollViewer class.
        /// </summary>
        public SlidingScrollViewer()
        {
            this.Cursor = CustomCursors.OpenHand;
        }
        
        /// <summary>
        /// Recalling mouse down event in control.
        /// </summary>
        /// <param name="e">Detains whether the event has been handled.</param>
        public void MouseDown(MouseButtonEventArgs e)
        {
            this.OnMouseDown(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
            {
                // Screen coordinates keep the reference stable even if the control's layout moves
                // while scrolling.
                point = this.GetGlobalMousePosition();
                this.isMouseHold = true;
                this.CaptureMouse();
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.MouseDevice.LeftButton == MouseButtonState.Released)
            {
                this.StopTrack();
            }
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (isMouseHold)
            {
                // Worked example: with point (500,300) and the cursor now at (480,300), vector is
                // (20,0) and the offset grows by 20. Dragging left therefore reveals content to
                // the right.
                vector = point - this.GetGlobalMousePosition();
                this.Cursor = CustomCursors.CloseHand;
                this.ScrollToHorizontalOffset(this.HorizontalOffset + vector.X);
                lastOffset = this.HorizontalOffset;
                // Resetting point makes the next move scroll only by its own increment, not the
                // total drag distance.
                point = this.GetGlobalMousePosition();
            }
        }

        protected override void OnScrollChanged(ScrollChangedEventArgs e)
        {
            base.OnScrollChanged(e);

            if (noScroll)
            {
                this.ScrollToHorizontalOffset(lastOffset);
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            if (isMouseHold)
            {
                noScroll = true;
            }
            else
            {
                noScroll = false;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // If the button was released outside the control, the drag ends when the pointer
            // returns. If the button is still held, the scroll pin is lifted.
            if (isMouseHold && e.MouseDevice.LeftButton == MouseButtonState.Released)
            {
                this.StopTrack();
            }
            else if (isMouseHold && e.MouseDevice.LeftButton == MouseButtonState.Pressed)
            {
                noScroll = false;
            }
        }

        private void StopTrack()
        {
            isMouseHold = false;
            noScroll = false;
            this.Cursor = CustomCursors.OpenHand;
            this.ReleaseMouseCapture();
        }

        /// <summary>
        /// Reads the cursor through Win32 in screen pixels, so positions stay valid outside the
        /// control's bounds.
        /// </summary>
        private Point GetGlobalMousePosition()
        {
            System.Drawing.Point p;
            Win32Api.GetCursorPos(out p);

            return new Point(p.X, p.Y);
        }
    }
}
