/*
 * Carries one AlertResult; ShowAlertPopupReq.Act receives it.
 */
namespace CP.MainFrame.Module.Public.Model
{
    public class ShowAlertPopupRsp
    {
        public AlertResult Result { get; set; }
    }
}
