/*
 * Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net (Xbox LIVE and system-link network sessions),
 * which MonoGame does not have. Only the members the game calls. With nobody signed in no session
 * can be created or joined, and a search finds none.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        SystemLink,
        PlayerMatch
    }

    public enum NetworkSessionState
    {
        Playing
    }

    public class NetworkSessionProperties
    {
        public int? this[int index]
        {
            set { }
        }
    }

    public class AvailableNetworkSession
    {
        public string HostGamertag { get; }
    }

    public class AvailableNetworkSessionCollection : IDisposable
    {
        private List<AvailableNetworkSession> sessions = new List<AvailableNetworkSession>();

        public IEnumerator<AvailableNetworkSession> GetEnumerator()
        {
            return sessions.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class PacketReader
    {
    }

    public class NetworkGamer
    {
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        public bool IsDataAvailable
        {
            get { return false; }
        }

        public void ReceiveData(PacketReader reader, out NetworkGamer sender)
        {
            sender = null;
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
    }

    public sealed class NetworkSession : IDisposable
    {
        // No session is ever made, so neither event is raised.
        public event EventHandler<GamerJoinedEventArgs> GamerJoined { add { } remove { } }
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded { add { } remove { } }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; }

        public NetworkSessionState SessionState { get; }

        /// <summary>
        /// A session needs a signed-in gamer, and nobody is signed in.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            throw new InvalidOperationException("No gamer is signed in.");
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            throw new InvalidOperationException("No gamer is signed in.");
        }

        /// <summary>
        /// Finds no session.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, NetworkSessionProperties searchProperties)
        {
            return new AvailableNetworkSessionCollection();
        }

        public void Dispose()
        {
        }
    }
}
