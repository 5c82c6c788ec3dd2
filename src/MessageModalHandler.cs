using Common;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// Opens the message modal: SHOW_MODAL_MESSAGE carries its header and body texts.
    /// </summary>
    public static class MessageModalHandler
    {
        public static void OpenModalMessage(string header, string body)
        {
            Signal signal = GameSignals.SHOW_MODAL_MESSAGE;
            signal.ClearParameters();
            signal.AddParameter("HeaderText", header);
            signal.AddParameter("BodyText", body);
            signal.Dispatch();
        }
    }
}
