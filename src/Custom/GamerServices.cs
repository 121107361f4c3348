/*
 * Wraps XNA Gamer Services for the player on Pad.ActivePlayer. Static properties read sign-in
 * state, privileges, gamertag and trial mode; each catches exceptions and turns them into false,
 * null or placeholder text, often after a warning box from ShowWarningMessage. ShowMarketplace and
 * TellAFriend open Guide screens only when the Guide is not already visible, and IsLicenseKeyValid
 * checks an activation key letter by letter against a fixed string. The instance keeps one
 * NetworkSession: CreateSession or JoinServerSession fills it, the SessionEnded handler disposes
 * and clears it, and ReadData drains incoming packets, so it needs a session to exist.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Galmelio.Run;
using Galmelio.Play.Rpg.Game;

namespace Galmelio.Play.Custom
{
    /// <summary>
    /// A class to manage online game networking.
    /// </summary>
    public sealed class GamerServices : GameComponent
    {
        /// <summary>
        /// Used to validate activation keys.
        /// </summary>
        private const string MAGIC_KEY_NUMBER = "INSANEZOMBIE";
        /// <summary>
        /// The maximum number of players that can be in a session.
        /// </summary>
        private const int maxGamers = 2;
        /// <summary>
        /// The maximum number of local players that can join.
        /// </summary>
        private const int maxLocalGamers = 2;
        /// <summary>
        /// GameTag of the host for all online game.
        /// </summary>
        private const string XBOX_SERVER_GAMERTAG = "LobbyHost";
        /// <summary>
        /// This member holds the current network session.
        /// </summary>
        private NetworkSession networkSession;
        /// <summary>
        /// Initialize the guide to check for trial mode.
        /// </summary>
        private static bool isTrialMode = true;

        /// <summary>
        /// Beyond the base class, the component does no work per frame; on disposal it disposes
        /// the session it holds. Only the session members need an instance, everything else is static.
        /// </summary>
        public GamerServices(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && networkSession != null)
                networkSession.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called each frame to update the component.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Property: Determent the current signed in player.
        /// It can use if online capability is required.
        /// </summary>
        /// <param name="CurrentSignedInGamer">Signed in Player</param>
        public static SignedInGamer CurrentSignedInGamer
        {
            get
            {
                try
                {
                    // Indexes the signed-in gamers by the active pad's player; if no gamer sits at
                    // that index, the catch shows a warning and returns null, so callers must
                    // handle null.
                    return Gamer.SignedInGamers[Pad.ActivePlayer];
                }
                catch
                {
                    ShowWarningMessage("No Gamer is signed in to Xbox Live");
                    return null;
                }
            }
        }

        /// <summary>
        /// Property: Determent whether the game is running in trial mode.
        /// </summary>
        /// <param name="IsTrialMode">true if the game is playing in trial mode; otherwise, false.</param>
        public static bool IsTrialMode
        {
            // Returns the cached flag, which starts true and only changes when IsTrialModeRefresh
            // reads Guide.IsTrialMode.
            get { return isTrialMode; }
        }

        /// <summary>
        /// Property: Determent if any player is signed in to Xbox LIVE
        /// </summary>
        /// <param name="IsConnectionAvailable">true if a player is signed in to Xbox LIVE; otherwise, false.</param>
        public static bool IsConnectionAvailable
        {
            get
            {
                try
                {
                    // Any signed-in gamer counts, not only the active player; an exception while
                    // reading the collection gives false without a warning.
                    return Gamer.SignedInGamers.Count > 0;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Property: Determent if the current player is signed in Xbox LIVE
        /// </summary>
        /// <param name="IsSignedToLive">true if signed in Xbox LIVE; otherwise, false.</param>
        public static bool IsSignedToLive
        {
            get
            {
                try
                {
                    // The count check runs first, but a gamer may still be missing at the active
                    // index, which lands in the catch and warns.
                    if (IsConnectionAvailable)
                    {
                        return Gamer.SignedInGamers[Pad.ActivePlayer].IsSignedInToLive;
                    }
                    else
                        return false;
                }
                catch
                {
                    ShowWarningMessage("No active connection to Xbox LIVE exists.");
                    return false;
                }
            }
        }

        /// <summary>
        /// Property: Determent whether the signed in profile is allowed to purchase content.
        /// </summary>
        /// <param name="IsAllowPurchaseContent">true whether the profile is allowed to purchase content.; otherwise, false.</param>
        public static bool IsAllowPurchaseContent
        {
            get
            {
                try
                {
                    if (IsConnectionAvailable)
                    {
                        return Gamer.SignedInGamers[Pad.ActivePlayer].Privileges.AllowPurchaseContent;
                    }
                    else
                        return false;
                }
                catch
                {
                    ShowWarningMessage("A Problem occured while checking your Profile Privileges");
                    return false;
                }
            }
        }

        /// <summary>
        /// This is for refreshing the trial mode: very usefull
        /// </summary>
        /// <param name="IsTrialMode">Refresh the trial mode utility in this script</param>
        public static void IsTrialModeRefresh()
        {
            // This is the only place the cached flag is updated; ShowMarketplace calls it right
            // after opening the marketplace.
            isTrialMode = Guide.IsTrialMode;
        }

        /// <summary>
        /// Property: Determent the name of the signed in profile.
        /// </summary>
        /// <param name="GamerTag">The name of the profile.</param>
        public static string GamerTag()
        {
            try
            {
                // IsSignedToLive catches its own failures and returns false, so this catch only
                // covers the gamertag read; both paths return the same placeholder text.
                if (IsSignedToLive)
                {
                    return Gamer.SignedInGamers[Pad.ActivePlayer].Gamertag;
                }
                else
                {
                    return "<NotSignedIn>";
                }
            }
            catch
            {
                return "<NotSignedIn>";
            }
        }

        /// <summary>
        /// Property: Determent whether the signed in profile is allowed to send messages
        /// </summary>
        /// <param name="IsAllowCommunication">true whether the profile is allowed to send messages.; otherwise, false.</param>
        public static bool IsAllowCommunication
        {
            get
            {
                try
                {
                    // Everyone and FriendsOnly both count as allowed; only Blocked gives false,
                    // and a missing gamer gives false after a warning.
                    return (Gamer.SignedInGamers[Pad.ActivePlayer].Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked);
                }
                catch
                {
                    ShowWarningMessage("A Problem occured while checking your Profile Privileges");
                    return false;
                }
            }
        }

        /// <summary>
        /// This method allow the current player to TellAFriend about your game.
        /// </summary>
        /// <param name="TellAFriend">Method to send message and invite a friend to play the game.</param>
        public static void TellAFriend(string message)
        {
            try
            {
                // Does nothing when communication is blocked or the Guide is already on screen,
                // since opening a Guide screen while one is visible throws; any other exception is
                // swallowed.
                if ((IsAllowCommunication) && (!Guide.IsVisible))
                {
                    // The compose screen opens for the active pad's player with the given text,
                    // passing the player's friends as recipients.
                    Guide.ShowComposeMessage(Pad.ActivePlayer, message, CurrentSignedInGamer.GetFriends());
                }
            }
            catch { }
        }

        /// <summary>
        /// This is for showing your GAME messages
        /// </summary>
        /// <param name="message">Message Text</param>
        public static void ShowWarningMessage(string message)
        {
            try
            {
                // Shows nothing when the Guide is already visible, so a warning raised while
                // another Guide screen is open is dropped rather than queued.
                if (!Guide.IsVisible)
                {
                    string msgTitle = "Warning!";
                    string msg = message;
                    var buttonNames = new List<string>();
                    buttonNames.Add("Ok");
                    // The box is asynchronous with no callback and default button 0, so the
                    // pressed button is never read; the surrounding catch keeps this method from
                    // throwing, which lets the catch blocks of the properties call it without
                    // raising a second exception.
                    Guide.BeginShowMessageBox(msgTitle, msg, buttonNames, 0, MessageBoxIcon.Warning, null, null);
                }
            }
            catch { }
        }

        /// <summary>
        /// This is for showing the content pages you want
        /// </summary>
        public static void ShowMarketplace()
        {
            try
            {
                // Either check failing, including a missing gamer, gives the sign-in warning and
                // returns before the Guide is touched.
                if (!IsSignedToLive || !IsAllowPurchaseContent)
                {
                    ShowWarningMessage("Please Sign in with a Live Enabled profile, hit Xbox button to Sign in");
                    return;
                }

                if (!Guide.IsVisible)
                {
                    Guide.ShowMarketplace(Pad.ActivePlayer);
                    // Re-reads the trial flag from the Guide each time the marketplace is opened,
                    // so IsTrialMode is refreshed here.
                    IsTrialModeRefresh();
                }
            }
            catch
            {
                // Any failure in the calls above shows a warning and plays the system buzzer
                // sound.
                ShowWarningMessage("A problem occured while accessing Market Place");
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
            }
        }

        /// <summary>
        /// The check key function
        /// </summary>
        /// <param name="Activation Code">A string containing the activation code.</param>
        /// <returns>Return true if key is valid</returns>
        public static bool IsLicenseKeyValid(string key)
        {
            // Simple activation key checking. To reduce the possibility of pirating, you
            // should try not to copy this algorithm or use the MAGIC_KEY_NUMBER in your game.

            for (int i = 3; i < key.Length - 1; i++)
            {
                // Each character from index 3 to the second-to-last must equal its predecessor
                // shifted forward by the matching letter of MAGIC_KEY_NUMBER, mod 26; characters 0
                // to 2 and the last one are never checked themselves, and a key of 4 characters or
                // fewer passes without any comparison.
                int previousKeyValue = key[i - 1] - 'A';
                // All offsets are positions counted from 'A', so uppercase letters map to 0 to 25.
                int number = MAGIC_KEY_NUMBER[i - 3] - 'A';
                int currentKeyValue = key[i] - 'A';

                // Example: for i = 3 the offset is MAGIC_KEY_NUMBER[0], 'I', which is 8; if key[2]
                // is 'C' (2), key[3] must be 'K', since (2 + 8) % 26 = 10.
                if ((previousKeyValue + number) % 26 != currentKeyValue)
                    return false;
            }

            // The first mismatch returns false, so reaching here means every checked position
            // matched.
            return true;
        }
        #region Session Methods
        public bool AllowOnlineSessions
        {
            get
            {
                try
                {
                    // The short-circuit reads the online-session privilege only for a player
                    // signed in to Live.
                    return IsSignedToLive && Gamer.SignedInGamers[Pad.ActivePlayer].Privileges.AllowOnlineSessions;
                }
                catch
                {
                    ShowWarningMessage("A Problem occured while trying the check if you are allow to Online Session");
                    return false;
                }
            }
        }

        /// <summary>
        /// Property: Determent whether there is a session.
        /// </summary>
        /// <param name="IsSessionActive">true if there is a session; otherwise, false.</param>
        public bool IsSessionActive
        {
            get { return (networkSession != null) && (networkSession.SessionState == NetworkSessionState.Playing); }
        }

        /// <summary>
        /// This method allow the current player to Join on the current session.
        /// </summary>
        /// <param name="JoinServerSession">Method to Join on the server session.</param>
        public bool JoinServerSession
        {
            get
            {
                //search for a server session that is advertising support for this particular game
                NetworkSessionProperties properties = new NetworkSessionProperties();
                // Setting slot 0 to 0 limits Find to sessions that advertise the same value in
                // that property.
                properties[0] = 0; // this will be used to identify which game we want to join

                AvailableNetworkSessionCollection sessions;
                try
                {
                    // Searches player-match sessions for the current signed-in gamer; a null gamer
                    // or any search failure ends in false.
                    sessions = NetworkSession.Find(NetworkSessionType.PlayerMatch, new SignedInGamer[] { GamerServices.CurrentSignedInGamer }, properties);
                }
                catch (Exception)
                {
                    return false;
                }

                using (sessions)
                foreach (AvailableNetworkSession availableSession in sessions)
                {
                    //we join the first session hosted by the server
                    if (availableSession.HostGamertag == XBOX_SERVER_GAMERTAG)
                    {
                        // Only the first session whose host has the fixed server gamertag is
                        // joined and stored; later results are ignored.
                        networkSession = NetworkSession.Join(availableSession);
                        HookSessionEvents();
                        return true;
                    }
                }
                // Reached when no listed session has that host, leaving networkSession unchanged.
                return false; //no session hosted by the server was found
            }
        }

        #region session controler
        /// <summary>
        /// This method allow the current player to start an online match.
        /// </summary>
        /// <param name="CreateSession">Method to Create a session.</param>
        public void CreateSession()
        {
            try
            {
                // Creates a system-link session for up to 2 gamers, up to 2 of them local, in place
                // of any session held before; if creation throws, no session is held, so
                // IsSessionActive reads false, and no events are hooked.
                if (networkSession != null)
                    networkSession.Dispose();
                networkSession = NetworkSession.Create(NetworkSessionType.SystemLink, maxLocalGamers, maxGamers);
                HookSessionEvents();
            }
            catch
            {
                networkSession = null;
            }
        }

        /// <summary>
        /// Event Hook: allow to hook game session
        /// </summary>
        private void HookSessionEvents()
        {
            // Hooking right after creating or joining makes SessionEnded clear networkSession when
            // this session ends.
            networkSession.GamerJoined += GamerJoinedEventHandler;
            networkSession.SessionEnded += SessionEndedEventHandler;
        }

        /// <summary>
        /// Event Handler: called when a gamer joins the session
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GamerJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
        }

        /// <summary>
        /// Event Handler: releases the session when it ends
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SessionEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            // Disposing and nulling here lets a later CreateSession or JoinServerSession start
            // from an empty field.
            networkSession.Dispose();
            networkSession = null;
        }
        #endregion
        #endregion
        #region Sending, Receiving Data

        #region Reading and processing the messages from gamers
        public void ReadData()
        {
            // One reader is reused for every packet, and each ReceiveData call refills it and
            // reports the sender in networkSender.
            PacketReader reader = new PacketReader();

            // Reads networkSession.LocalGamers directly, so a session must exist; each local
            // gamer's queue is drained until IsDataAvailable is false, consuming every pending
            // packet in one call.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                while (gamer.IsDataAvailable)
                {
                    NetworkGamer networkSender;
                    gamer.ReceiveData(reader, out networkSender);
                }
            }
        }
        #endregion
        #endregion
    }
}
