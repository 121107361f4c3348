/*
 * Keeps the game system between runs: a SavedGame written as XML (XmlSerializer) to
 * Galmelio/SavedGame.xml in the user's local application data folder. Loading a file makes its
 * GameSystem the new InGame.System; without a file the one there stays. Both run at once, so
 * Status is always Idle.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Galmelio.Run;
using Galmelio.Play.Rpg.Game;

namespace Galmelio.Play.Custom
{
    public class Storage : GameComponent
    {
        public enum StorageGameStatus
        {
            Idle
        }

        public Storage(Game game)
            : base(game)
        {
        }

        public static StorageGameStatus Status
        {
            get { return StorageGameStatus.Idle; }
        }

        private static string FolderPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Galmelio"); }
        }

        private static string FilePath
        {
            get { return Path.Combine(FolderPath, "SavedGame.xml"); }
        }

        public static void StartLoading()
        {
            if (!File.Exists(FilePath))
                return;

            XmlSerializer serializer = new XmlSerializer(typeof(SavedGame));
            using (FileStream stream = File.OpenRead(FilePath))
            {
                SavedGame savedGame = (SavedGame)serializer.Deserialize(stream);
                InGame.System = savedGame.GameSystem;
            }
        }

        public static void StartSaving()
        {
            Directory.CreateDirectory(FolderPath);
            SavedGame savedGame = new SavedGame();
            savedGame.GameSystem = InGame.System;
            XmlSerializer serializer = new XmlSerializer(typeof(SavedGame));
            using (FileStream stream = File.Create(FilePath))
            {
                serializer.Serialize(stream, savedGame);
            }
        }
    }
}
