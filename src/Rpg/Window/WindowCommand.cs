/*
 * A window listing commands, one 32-pixel row each, with a cursor moved by Up and Down.
 */
using System.Collections.Generic;

namespace Galmelio.Play.Rpg.Window
{
    public class WindowCommand : WindowBase
    {
        public List<string> Commands;
        public int Index;
        public int BackOpacity = 255;
        public bool IsPausing;

        public WindowCommand(int width, List<string> commands) : base(0, 0, width, commands.Count * 32 + 32) { Commands = commands; }
        public void Refresh() { }
    }
}
