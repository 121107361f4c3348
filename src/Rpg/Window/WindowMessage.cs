/*
 * The message window. When InGame.Temp.MessageText is set it opens at the top, middle or bottom
 * (InGame.System.MessagePosition 0, 1, 2) with the text's lines, coloured by \c[n] codes, and sets
 * InGame.Temp.IsMessageWindowShowing, which makes the map wait. Enter or Space (or
 * TerminateMessage) clears the text; the window then fades out and the flag drops once it is gone.
 */
using System.Text.RegularExpressions;
using Galmelio.Edit;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Rpg.Window
{
    public class WindowMessage : WindowBase
    {
        const int WIDTH = 800;
        const int LINES = 5;
        const int LINE_HEIGHT = 32;
        const int FADE = 48;

        /// <summary>
        /// The colours of \c[0] to \c[7].
        /// </summary>
        static readonly Color[] TextColors = {
            new Color(255, 255, 255), new Color(128, 128, 255), new Color(255, 128, 128), new Color(128, 255, 128),
            new Color(128, 255, 255), new Color(255, 128, 255), new Color(255, 255, 128), new Color(192, 192, 192)
        };

        private bool isContentsShowing;
        private bool isFadingOut;

        public WindowMessage()
            : base((GalmelioEdit.GameWindowWidth - WIDTH) / 2, 0, WIDTH, LINES * LINE_HEIGHT + 32)
        {
            Z = 9998;
            IsVisible = false;
        }

        public override void Update()
        {
            base.Update();
            if (isFadingOut)
            {
                Opacity = System.Math.Max(0, Opacity - FADE);
                if (Opacity == 0)
                {
                    IsVisible = false;
                    isFadingOut = false;
                    InGame.Temp.IsMessageWindowShowing = false;
                }
                return;
            }
            if (isContentsShowing)
            {
                if (CustomInput1.Confirm || CustomInput1.Action)
                    TerminateMessage();
                return;
            }
            if (InGame.Temp.MessageText != null)
            {
                isContentsShowing = true;
                InGame.Temp.IsMessageWindowShowing = true;
                switch (InGame.System.MessagePosition)
                {
                    case 0: Y = 16; break;
                    case 1: Y = (GalmelioEdit.GameWindowHeight - Height) / 2; break;
                    default: Y = GalmelioEdit.GameWindowHeight - Height - 16; break;
                }
                DrawMessage(InGame.Temp.MessageText);
                Opacity = 255;
                IsVisible = true;
            }
        }

        /// <summary>
        /// Draws the text line by line; \c[n] switches the colour of what follows.
        /// </summary>
        private void DrawMessage(string text)
        {
            Contents.Clear();
            Color color = TextColors[0];
            string[] lines = text.Split('\n');
            for (int line = 0; line < lines.Length; line++)
            {
                float x = 4;
                string[] parts = Regex.Split(lines[line], @"\\c\[(\d+)\]");
                // Split keeps the colour numbers at the odd places.
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i % 2 == 1)
                    {
                        color = TextColors[int.Parse(parts[i]) % TextColors.Length];
                        continue;
                    }
                    if (parts[i] == "")
                        continue;
                    int width = (int)Galmelio.Run.Font.Get(Contents.Font.Name, Contents.Font.Size).MeasureString(parts[i]).X + 1;
                    Contents.Font.Color = color;
                    Contents.DrawText((int)x, line * LINE_HEIGHT, width, LINE_HEIGHT, parts[i], 0);
                    x += width;
                }
            }
        }

        /// <summary>
        /// Closes the message: the text is dropped and an open window fades out.
        /// </summary>
        public void TerminateMessage()
        {
            isContentsShowing = false;
            InGame.Temp.MessageText = null;
            Contents.Clear();
            if (IsVisible)
                isFadingOut = true;
        }
    }
}
