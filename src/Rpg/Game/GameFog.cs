/*
 * Holds one fog layer's settings as plain public fields, filled all at once by the full
 * constructor or left at defaults by the empty one; nothing here draws or animates.
 */
using System;


namespace Galmelio.Play.Rpg.Game
{
    public class GameFog
    {
        // The next 8 parameters define the fog
        public int FogId; // n° of the fog
        public string FogFile; // Chemin vers le fog
        public int FogOpacity; // Opacity en %
        public int FogOx; // Position en x
        public int FogOy; // Position en y
        public Int16 FogBlend; // Fondu de l'image
        public int FogPause; // Temps en frames depuis l'apparition du fog
        public bool IsFogRefracting; // True : Le fog emet de la lumière, Falsse : le fog bloque la lumière

        // Constructor
        public GameFog(int id, String file, byte opacity, int ox, int oy, Int16 blend, int pause, bool isRefracting)
        {
            FogId = id;
            FogFile = file;
            // The constructor takes a byte, so opacity set through it always lies in 0–255.
            FogOpacity = opacity;
            FogOx = ox;
            FogOy = oy;
            FogBlend = blend;
            FogPause = pause;
            IsFogRefracting = isRefracting;
        }

        //Constructor
        public GameFog()
        {
        }
    }
}
