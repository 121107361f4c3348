/*
 * Shows a centred picture once play ends, then waits for input. Y on keyboard or gamepad opens the
 * marketplace and returns to SceneStart, and any other key sets Main.Scene to null.
 * LoadSceneContent creates the sprite, and Dispose releases it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Galmelio.Run;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;

namespace Galmelio.Play.Rpg.Scene {
    public class SceneEnd : SceneBase {
		#region Local variables
        Sprite nagScreen;
        #endregion

        public override void LoadSceneContent() {
            GamerServices.IsTrialModeRefresh();
            this.nagScreen = new Sprite(Graphics.Background);
            this.nagScreen.Bitmap = Cache.Picture("nagscreen");
            this.nagScreen.Center();
            this.nagScreen.ScreenCenter();
            Graphics.Transition(40);
        }

        public override void Dispose() {
            this.nagScreen.Dispose();
        }

        public override void Update() {
            // Y is tested first, so pressing it never falls through to the AnyKey branch below.
            if (Input.IsTriggered(Keys.Y) || Pad.IsTriggered(Buttons.Y)) {
                GamerServices.ShowMarketplace();
                Main.Scene = new SceneStart();
            } else if (CustomInput1.AnyKey) {
                Main.Scene = null;
            }
        }
    }
}
