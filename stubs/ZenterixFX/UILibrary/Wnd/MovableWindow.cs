// Stand-in for the ZenterixFX framework's window that the user moves by dragging it with the left button.
using System;
using System.Windows;
using System.Windows.Input;

namespace ZenterixFX.UILibrary.Wnd
{
    public class MovableWindow : Window
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState != MouseButtonState.Pressed)
                return;
            try
            {
                DragMove();
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
