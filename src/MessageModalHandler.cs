using Common.Signal;

namespace Game
{
    /// <summary>
    /// Opens the message modal with a header and a body.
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
