using Galmelio.Play.Custom;
using System;

namespace Galmelio.Play.Rpg.Game
{
    /// <summary> 
    /// This object can be used to hold every value you'll ever need! 
    /// </summary>
    public static class InGame
    {
        // Classes
        public static HeadUpDisplay Hud;
        public static GameParty Party;
        public static GamePlayer Player1;
        public static GamePlayer Player2;
        public static GameScreen Screen;
        public static GameMap Map;
        public static GameSystem System;
        public static Tags Tags;

        // Other
        public static Random Rnd = new Random();
        public static GameTemp Temp = new GameTemp();
    }
}
