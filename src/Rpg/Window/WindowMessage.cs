/*
 * The message window: shows InGame.Temp.MessageText while InGame.Temp.IsMessageWindowShowing.
 */
namespace Galmelio.Play.Rpg.Window
{
    public class WindowMessage : WindowBase
    {
        public WindowMessage() : base(0, 0, 0, 0) { }
        public void TerminateMessage() { }
    }
}
