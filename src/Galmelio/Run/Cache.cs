/*
 * Loads what lies in the Content folder beside the program: PNG pictures by folder, shared as one
 * texture each but handed to every caller as a Bitmap of its own (so texts drawn on a cached picture
 * stay with that holder), and the XML data files of Content/Data.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Galmelio.Run
{
    public static class Cache
    {
        public static ContentManager content;
        private static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        public static Bitmap Picture(string name)
        {
            return LoadBitmap("Pictures/", name);
        }

        public static Bitmap Animation(string name)
        {
            return LoadBitmap("Animations/", name);
        }

        public static Bitmap Icon(string name)
        {
            return LoadBitmap("Icons/", name);
        }

        public static Bitmap Character(string name)
        {
            return LoadBitmap("Characters/", name);
        }

        public static Bitmap Windowskin(string name)
        {
            return LoadBitmap("Windowskins/", name);
        }

        public static Bitmap LoadBitmap(string folder, string name)
        {
            return LoadBitmap(folder, name, 0);
        }

        /// <summary>
        /// The picture folder/name.png; the hue is not applied.
        /// </summary>
        public static Bitmap LoadBitmap(string folder, string name, int hue)
        {
            string path = Path.Combine(content.RootDirectory, folder, name + ".png");
            Texture2D texture;
            if (!textures.TryGetValue(path, out texture))
            {
                texture = Texture2D.FromFile(Graphics.Device, path, DefaultColorProcessors.PremultiplyAlpha);
                textures[path] = texture;
            }
            return new Bitmap(texture);
        }

        public static SystemData SystemData(string name)
        {
            return LoadData<SystemData>(name);
        }

        public static Animation[] AnimationData(string name)
        {
            return LoadData<Animation[]>(name);
        }

        public static Tileset TilesetData(string name)
        {
            return LoadData<Tileset>(name);
        }

        /// <summary>
        /// Reads Content/Data/name.xml with the XmlSerializer.
        /// </summary>
        public static T LoadData<T>(string name)
        {
            using (FileStream stream = File.OpenRead(Path.Combine(content.RootDirectory, "Data", name + ".xml")))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
