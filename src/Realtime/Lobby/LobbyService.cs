/*
 * Stands in for the Realtime messaging SDK's LobbyService (the part its lobby add-on in this
 * folder reads). It sits here, not under stubs/, because its members are typed with this folder's
 * UserDetails. No messaging host is ever called: the service stays outside any room.
 */
namespace Realtime.Lobby
{
    public class LobbyService
    {
        private static readonly LobbyService _instance = new LobbyService();
        public static LobbyService Instance { get { return _instance; } }

        /// <summary>Never connected here, so never in a room.</summary>
        public bool InRoom { get { return false; } }

        /// <summary>The room's authority; none outside a room.</summary>
        public UserDetails RoomAuthority { get { return null; } }

        /// <summary>The local user, not signed in: no UserId.</summary>
        public UserDetails User { get; private set; } = new UserDetails();
    }
}
