/*
 * Empty view model for the My module that adds nothing to ViewModelBase.
 */
using ZenterixFX.UILibrary.Helper;

namespace CP.MainFrame.Module.My.ViewModel
{
    internal class MyVM:ViewModelBase
    {
    }
}
