/*
 * A window listing commands, one 32-pixel row each, with the cursor on the row of Index. Up and
 * Down move the cursor (wrapping round) with the cursor sound. The texts are drawn again on
 * Refresh and on every Update, so changed commands and contents font settings show.
 */
using System.Collections.Generic;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Window
{
    public class WindowCommand : WindowBase
    {
        const int ROW = 32;

        public List<string> Commands;
        public int Index;

        /// <summary>
        /// Whether the window shows a pause sign; nothing here sets it, so none is drawn.
        /// </summary>
        public bool IsPausing;

        public WindowCommand(int width, List<string> commands)
            : base(0, 0, width, commands.Count * ROW + 32)
        {
            Commands = commands;
            Refresh();
            UpdateCursorRect();
        }

        /// <summary>
        /// The background's opacity (0 to 255), on top of the window's Opacity.
        /// </summary>
        public int BackOpacity
        {
            get { return backOpacity; }
            set
            {
                backOpacity = value;
                PlaceSprites();
            }
        }

        public void Refresh()
        {
            Contents.ClearTexts();
            for (int i = 0; i < Commands.Count; i++)
                Contents.DrawText(4, i * ROW, Contents.Width - 8, ROW, Commands[i], 0);
        }

        private void UpdateCursorRect()
        {
            CursorRect.Set(0, Index * ROW, Contents.Width, ROW);
        }

        public override void Update()
        {
            base.Update();
            if (Commands.Count > 0)
            {
                if (CustomInput1.TriggerDown)
                {
                    Audio.SoundEffectPlay(Data.System.CursorSoundEffect);
                    Index = (Index + 1) % Commands.Count;
                }
                if (CustomInput1.TriggerUp)
                {
                    Audio.SoundEffectPlay(Data.System.CursorSoundEffect);
                    Index = (Index + Commands.Count - 1) % Commands.Count;
                }
            }
            Refresh();
            UpdateCursorRect();
        }
    }
}
