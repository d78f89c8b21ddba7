// Stand-in for the ZenterixFX framework's SWWindow, a window moved by dragging like MovableWindow.
namespace ZenterixFX.UILibrary.Wnd
{
    public class SWWindow : MovableWindow
    {
    }
}
