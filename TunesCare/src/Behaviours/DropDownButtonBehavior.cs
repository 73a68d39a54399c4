/*
 * Makes a button open its own ContextMenu, placed at the button, on a left click or on a right
 * mouse press. OnAttached registers both handlers with handledEventsToo set to true, so they still
 * run when something else has already marked the event handled. Each time the menu opens, a Closed
 * handler is added to it and attachedCount goes up. When the menu closes, ContextMenu_Closed
 * clears isContextMenuOpen, removes that handler and lowers the count. The open flag is checked
 * only on the left-click path.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using System.Threading;

namespace TunesCare.Behaviours
{
    public class DropDownButtonBehavior : Behavior<Button>
    {
        #region 定义变量

        /// <summary>
        /// Closed handlers added but not yet removed: each open adds one and each close takes one
        /// away.
        /// </summary>
        private long attachedCount = 0L;
        /// <summary>
        /// Set when the menu is opened and cleared in ContextMenu_Closed; while it is true, a left
        /// click does not reopen the menu.
        /// </summary>
        private bool isContextMenuOpen = false;
        private CustomPopupPlacementCallback placementCallBack;

        #endregion

        #region 事件处理

        protected override void OnAttached()
        {
            base.OnAttached();
            base.AssociatedObject.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(AssociatedObject_Click), true);
            base.AssociatedObject.AddHandler(Button.MouseRightButtonDownEvent, new RoutedEventHandler(AssociatedObject_MouseRightButtonDownEvent), true);
        }

        private void AssociatedObject_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (null != btn && null != btn.ContextMenu
                && false == isContextMenuOpen)
            {
                // The Closed handler is added before the menu opens, so closing it always resets
                // the flag.
                btn.ContextMenu.AddHandler(ContextMenu.ClosedEvent, new RoutedEventHandler(ContextMenu_Closed), true);
                Interlocked.Increment(ref attachedCount);
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.IsOpen = true;
                isContextMenuOpen = true;
            }
        }

        private void AssociatedObject_MouseRightButtonDownEvent(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (null != btn && null != btn.ContextMenu)
            {
                // Unlike the click path, this does not check isContextMenuOpen, so a right press
                // opens the menu even when it is already open.
                btn.ContextMenu.AddHandler(ContextMenu.ClosedEvent, new RoutedEventHandler(ContextMenu_Closed), true);
                Interlocked.Increment(ref attachedCount);
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.IsOpen = true;
                isContextMenuOpen = true;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            base.AssociatedObject.RemoveHandler(Button.ClickEvent, new RoutedEventHandler(AssociatedObject_Click));
            base.AssociatedObject.RemoveHandler(Button.MouseRightButtonDownEvent, new RoutedEventHandler(AssociatedObject_MouseRightButtonDownEvent));
        }


        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            isContextMenuOpen = false;
            ContextMenu menu = sender as ContextMenu;
            if (null != menu)
            {
                // Removing the handler after each close keeps repeated opens from stacking
                // handlers on the same menu.
                menu.RemoveHandler(ContextMenu.ClosedEvent, new RoutedEventHandler(ContextMenu_Closed));
                Interlocked.Decrement(ref attachedCount);
            }
        }

        #endregion
    }
}
