/*
 * Sets the engine's window, picture, font and screen options on GalmelioEdit, then runs the game with
 * SceneStart as its first scene.
 */
namespace Galmelio.Play.Rpg
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            Edit.GalmelioEdit.GameWindowWidth = 1280;
            Edit.GalmelioEdit.GameWindowHeight = 720;
            Edit.GalmelioEdit.NumberOfPictures = 2;
            Edit.GalmelioEdit.IsCollisionMaskOn = false;
            Edit.GalmelioEdit.MaxNumberOfBranch = 1;
            Edit.GalmelioEdit.IsFullScreen = false;
            Edit.GalmelioEdit.DefaultFont = "Font";
            Edit.GalmelioEdit.DefaultFontSize = 24;

            // StartScene is assigned once the game object exists and before Run is called; the
            // using block disposes the game when Run returns.
            using (Run.Main game = new Run.Main())
            {    
                Run.Main.StartScene = new Scene.SceneStart();
                game.Run();
            }
        }
    }
}
