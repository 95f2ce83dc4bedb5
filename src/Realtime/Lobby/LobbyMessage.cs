/*
 * Defines the serializable lobby payloads and a LobbyMessage base that gives every subclass an
 * integer key. The base's static constructor scans all loaded assemblies once. After that,
 * GetTypeKey and GetTypeFromKey translate between a type and its key, and GetDefault returns one
 * shared instance per type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Realtime.Lobby
{
    [Serializable]
    public class UserDetails : LobbyMessage, IEquatable<UserDetails>
    {
        public string UserId;
        public string UserName;
        
        public long JoinedLobby = -1;
        public long JoinedRoom = -1;

        /// <summary>
        /// This is true only inside a room whose authority has the same UserId, as compared by
        /// Equals below.
        /// </summary>
        public bool IsAuthority { get { return LobbyService.Instance.InRoom && LobbyService.Instance.RoomAuthority.Equals(this); } }
        public bool IsSelf { get { return UserId == LobbyService.Instance.User.UserId; } }

        /// <summary>
        /// Identity rests on UserId alone, and null is never equal.
        /// </summary>
        public bool Equals(UserDetails other)
        {
            return other != null && UserId == other.UserId;
        }
    }

    [Serializable]
    public class RoomDetails : LobbyMessage
    {
        public string RoomId;
        public string RoomName;
        public string RoomMetadata;

        public bool Visible;
    }

    [Serializable]
    public class UserFindRequest : LobbyMessage
    {
        public string UserId;
        public string RoomId;
    }

    [Serializable]
    public class UserFindResponse : LobbyMessage
    {
        public UserDetails User;
        public string RoomId;
    }

    [Serializable]
    public class RoomFindRequest : LobbyMessage
    {
        public string UserId;
    }

    [Serializable]
    public class RoomFindResponse : LobbyMessage
    {
        public RoomDetails Room;
        public UserDetails[] Users = new UserDetails[0];

        public UserDetails Host
        {
            get
            {
                // The host is the user with the earliest positive JoinedRoom, so the -1 default is
                // excluded. With values -1, 50 and 20, the user with 20 is chosen, and an empty
                // array yields null.
                return Users
                    .Where(o => o.JoinedRoom > 0)
                    .OrderBy(o => o.JoinedRoom)
                    .FirstOrDefault();
            }
        }
    }

    [Serializable]
    public class UserLeaveMessage : LobbyMessage
    {
        public string RoomId;
        public string UserId;
    }

    [Serializable]
    public class ChatMessage : LobbyMessage
    {
        public string UserId;
        public string Content;
    } 

    [Serializable]
    public class LobbyMessage {
        private static Dictionary<int, Type> KeyMap = new Dictionary<int, Type>();
        private static Dictionary<Type, int> TypeMap = new Dictionary<Type, int>();
        private static Dictionary<Type, object> Defaults = new Dictionary<Type, object>();

        static LobbyMessage()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            var defaults = assemblies.SelectMany(t => GetLoadableTypes(t))
                .Where((o) => o.IsSubclassOf(typeof(LobbyMessage)));

            var i = 1;
            // Keys start at 1 and follow the order in which assemblies and their types are
            // enumerated, which leaves 0 for GetTypeKey to report an unknown type.
            KeyMap = defaults.ToDictionary(k => i++, v => v);            
            TypeMap = KeyMap.ToDictionary(k => k.Value, v => v.Key);          
            // Each subclass is built here once through its parameterless constructor and shared by
            // every GetDefault caller.
            Defaults = KeyMap.ToDictionary(k => k.Value, k => Activator.CreateInstance(k.Value));            
        }

        private static Type[] GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        public static int GetTypeKey(Type id)
        {
            if (TypeMap.ContainsKey(id))
            {
                return TypeMap[id];
            }

            return 0;
        }

        public static Type GetTypeFromKey(int id)
        {
            if (KeyMap.ContainsKey(id))
            {
                return KeyMap[id];
            }

            return null;
        }

        public static T GetDefault<T>()
            where T : LobbyMessage
        {
            return Defaults[typeof(T)] as T;
        }
    }
}
