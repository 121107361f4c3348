/*
 * Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, the Guide and
 * the marketplace), which MonoGame does not have. Only the members the game calls. Nobody is
 * signed in, the game is a trial (unpaid), and the Guide screens it would open are written to
 * standard output instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerCollection<T> : IEnumerable<T>
    {
        private List<T> gamers = new List<T>();

        public int Count
        {
            get { return gamers.Count; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return gamers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The gamers signed in on this machine: none.
    /// </summary>
    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        /// <summary>
        /// The gamer signed in on that controller: nobody, so null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public abstract class Gamer
    {
        private static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive { get; }

        public GamerPrivileges Privileges { get; }

        /// <summary>
        /// The gamer's friends: none here.
        /// </summary>
        public GamerCollection<Gamer> GetFriends()
        {
            return new GamerCollection<Gamer>();
        }
    }

    public enum GamerPrivilegeSetting
    {
        Blocked
    }

    public class GamerPrivileges
    {
        public GamerPrivilegeSetting AllowCommunication { get; }

        public bool AllowOnlineSessions { get; }

        public bool AllowPurchaseContent { get; }
    }

    public enum MessageBoxIcon
    {
        Warning
    }

    public static class Guide
    {
        /// <summary>
        /// Always true: the game is unpaid.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return true; }
        }

        /// <summary>
        /// No Guide screen is ever on show.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Writes the message box to standard output; no button is ever pressed.
        /// </summary>
        public static void BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("[Guide] Message box (" + icon + ") " + title + ": " + text + " [" + string.Join(", ", buttons) + "]");
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("[Guide] Marketplace for player " + player);
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            Console.WriteLine("[Guide] Message from player " + player + ": " + text);
        }
    }
}
