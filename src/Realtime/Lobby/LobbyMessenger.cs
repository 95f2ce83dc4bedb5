/*
 * Routes lobby messages by message type. Each closed LobbyMessenger<T> has its own static event,
 * so a subscriber receives only messages of the exact T it subscribed to, together with their
 * channel. The non-generic class publishes when the type is known only at runtime, reaching the
 * same generic Publish through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Realtime.Lobby
{
    /// <summary>
    /// LobbyMessengers are the event handling infrastructure in the lobby service.
    /// They are useful for loosely-coupling components together, particularly for networking.
    /// 
    /// You can dispatch/receive any message type in a strongly-typed fashion.
    /// 
    ///     // setup event handler
    ///     LobbyMessenger&lt;ChatMessage&gt;.Subscribe( OnChat );
    ///     
    ///     // publish an event
    ///     LobbyMessenger&lt;ChatMessage&gt;.Publish( channel, new ChatMessage() );
    ///     
    /// </summary>
    public static class LobbyMessenger<T>
        where T : class
    {
        public delegate void LobbyMessageDelegate(string channel, T message);
        /// <summary>
        /// Starting with an empty delegate lets Publish invoke the event even when no handler is
        /// subscribed.
        /// </summary>
        public static event LobbyMessageDelegate OnMessage = delegate {};

        public static void Publish(string channel, T message)
        {
            OnMessage(channel, message);
        }

        public static void Subscribe(LobbyMessageDelegate handler)
        {
            OnMessage += handler;
        }

        public static void Unsubscribe(LobbyMessageDelegate handler)
        {
            OnMessage -= handler;
        }
    }

    public static class LobbyMessenger
    {
        public static void Publish(string channel, object message, Type type)
        {
            // The Publish MethodInfo for each type is found by reflection once and then cached.
            // Invoke gets a null target because Publish is static.
            if (!_cache.ContainsKey(type))
            {
                _cache.Add(type, typeof(LobbyMessenger<>)
                    .MakeGenericType(type)
                    .GetMethod("Publish"));
            }

            _cache[type].Invoke(null, new object[] { channel, message });
        }

        private static Dictionary<Type, MethodInfo> _cache = new Dictionary<Type, MethodInfo>();    
    }
}
