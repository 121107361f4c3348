/*
 * The engine's settings: window size, font, picture count and the TV safe area that Main scales
 * the whole frame by. Program sets them before the game runs; SceneAdjustScreen changes SafeArea.
 */
namespace Galmelio.Edit
{
    public static class GalmelioEdit
    {
        public static int GameWindowWidth = 1280;
        public static int GameWindowHeight = 720;
        public static int GameWindowCenterX { get { return GameWindowWidth / 2; } }
        public static int GameWindowCenterY { get { return GameWindowHeight / 2; } }
        // The playing field is the window cut into 32-pixel tiles.
        public static short GameMapWidth { get { return (short)(GameWindowWidth / 32); } }
        public static short GameMapHeight { get { return (short)(GameWindowHeight / 32); } }
        public static int NumberOfPictures;
        public static bool IsCollisionMaskOn;
        public static int MaxNumberOfBranch;
        public static bool IsFullScreen;
        public static string DefaultFont = "Font";
        public static int DefaultFontSize = 24;
        /// <summary>Share of the screen the frame is drawn into, about the centre (0.6 to 1).</summary>
        public static float SafeArea = 1f;
    }

    /// <summary>Player size that GameMap.SetupEventsSize reads.</summary>
    public static class GameOptions
    {
        public static int GamePlayerWidth = 32;
        public static int GamePlayerHeight = 32;
    }
}
