/*
 * Runs the map scene of play. LoadSceneContent builds the tag list, map, sprites and message
 * window and shows the name tags. Update runs once per frame through a game-over, message, pause
 * or normal-play branch, and Dispose releases what the scene holds. State passes through the
 * InGame statics, so InGame.Tags must exist before any GameSystem.Tag call. An IsGamePausing flag
 * set in one frame selects the pause branch on the next.
 */
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Spriteset;
using Galmelio.Run;
using Microsoft.Xna.Framework.GamerServices;

namespace Galmelio.Play.Rpg.Scene
{
  internal class SceneMap : SceneBase
  {
    private SpritesetMap spriteset;

    public override void LoadSceneContent()
    {
      GamerServices.IsTrialModeRefresh();
      // Created before the name tags below, since GameSystem.Tag adds to InGame.Tags.TagList.
      InGame.Tags = new Tags();
      InGame.Map.InitiateMap();
      spriteset = new SpritesetMap();
      InGame.Temp.MessageWindow = new Window.WindowMessage();
      Graphics.Transition(80, Data.System.BattleTransition);
      InGame.Map.Update();
      if (Graphics.SplashTexture != null)
        Graphics.SplashTexture.Dispose();

      InGame.System.Tag(InGame.Player1, InGame.System.Player1Name, "", 120, true, false);
      if (InGame.Temp.GameMode == GameMode.Single)
        return;

      // In a multiplayer game the second slot shows the player 2 name if that pad is connected,
      // otherwise a join prompt.
      if (Pad2.IsConnected)
        InGame.System.Tag(InGame.Player2, InGame.System.Player2Name, "", 120, true, false);
      else
        InGame.System.Tag(InGame.Player2, "Join", "", 120, true, false);

      // Reached only outside single-player; starting at zero lines up the 240-frame cycle of join
      // prompts in Update.
      Graphics.FrameCount = 0;
    }

    /// <summary>
    /// Releases the HUD, tags, sprites and message window, then starts a screen transition chosen
    /// by the type of the next scene.
    /// </summary>
    public override void Dispose()
    {
      InGame.Hud.Dispose();
      InGame.Tags.Dispose();
      spriteset.Dispose();
      InGame.Temp.MessageWindow.Dispose();
      if (Main.Scene.GetType() == System.Type.GetType("SceneGameover"))
        Graphics.Transition(240);

      if (Main.Scene.GetType() == typeof(SceneTitle))
        Graphics.Transition();

      if (Main.Scene.GetType() != typeof(SceneTitle))
        return;

      Graphics.Transition();
    }

    public override void Update()
    {
      InGame.System.Update();
      // PlayTime gains one unit per 60 frames and stops counting while paused.
      if (Graphics.FrameCount % 60 == 0 && !InGame.Temp.IsGamePausing)
        ++InGame.Temp.PlayTime;

      if (InGame.Temp.IsGameover)
      {
        InGame.Hud.UpdateGameOver();
        // Totals and top scores are updated before saving starts, and the title scene is set only
        // after player 1 presses a key once the game-over display is finished.
        if (InGame.Hud.IsGameOverDisplayed && CustomInput1.AnyKey)
        {
          InGame.System.UpdateData();
          InGame.Map.UpdateTopScores();
          InGame.Temp.IsReadyToSave = false;
          Storage.StartSaving();
          Main.Scene = new SceneTitle();
        }
      }
      else
      {
        InGame.Temp.MessageWindow.Update();
        if (InGame.Temp.IsMessageWindowShowing)
          return;

        InGame.Temp.MessageWindow.Update();
        InGame.Hud.Update();
        if (InGame.Temp.IsGamePausing)
        {
          InGame.Hud.UpdatePause();
        }
        else
        {
          if (InGame.Temp.GameMode == GameMode.TwoPlayer && !Pad2.IsAssigned)
          {
            if (Graphics.FrameCount % 240 == 0)
              InGame.System.Tag(InGame.Player2, "To join", "", 120, true, false);

            if (Graphics.FrameCount % 240 == 120)
              InGame.System.Tag(InGame.Player2, "Hit Start", "", 120, true, false);

            if (Pad2.SetPlayerIndex())
              InGame.System.Tag(InGame.Player2, InGame.System.Player2Name, "", 120, true, false);
          }
          // Pauses on a Confirm from player 1, on one from player 2 outside single-player, when
          // the guide opens, when pad 1 drops, or when an assigned pad 2 drops. The rest of this
          // frame still runs, and the pause branch takes over from the next frame.
          if (CustomInput1.Confirm || 
                InGame.Temp.GameMode != GameMode.Single && CustomInput2.Confirm ||
                    (Guide.IsVisible || 
                        (!Pad.IsConnected || 
                            (InGame.Temp.GameMode != GameMode.Single && Pad2.IsAssigned && !Pad2.IsConnected))))
          {
            Audio.SoundEffectPlay(new AudioFile("Pause", 100, 100));
            // Goes through PlaySong, so nothing is replayed while music is off.
            InGame.System.PlaySong(new AudioFile(InGame.System.MusicName, 100, 30));
            GamerServices.IsTrialModeRefresh();
            InGame.Hud.InitializePause();
            InGame.Temp.IsGamePausing = true;
          }
          // World logic freezes during a player transfer or screen transition, but the spriteset
          // keeps updating so drawing continues.
          if (!InGame.Temp.IsTransferringPlayer && !Graphics.IsTransitioning)
          {
            InGame.Tags.Update();
            InGame.Map.Update();
            InGame.Player1.Update();
            if (InGame.Temp.GameMode != GameMode.Single)
              InGame.Player2.Update();

            InGame.Screen.Update();
          }
          spriteset.Update();
          if (!InGame.Temp.IsProcessingTransition)
            return;

          InGame.Temp.IsProcessingTransition = false;
          // An empty TransitionName gives a 20-frame default transition, otherwise a 40-frame one
          // using the named transition.
          if (InGame.Temp.TransitionName == "")
            Graphics.Transition(20);
          else
            Graphics.Transition(40, InGame.Temp.TransitionName);
        }
      }
    }
  }
}
