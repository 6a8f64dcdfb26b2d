// Stand-in for the GameSparks SDK (local backend), written from the game's callers: messages the server pushes.
using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    /// <summary>A pushed script message (e.g. "LEVEL_UP"); GSBackend.Push delivers them to Listener.</summary>
    public class ScriptMessage
    {
        /// <summary>Everyone listening for pushed messages; GSBackend.Reset clears it.</summary>
        public static Action<ScriptMessage> Listener;

        // Touching the listener makes sure GSBackend has hooked Host.OnReset.
        static ScriptMessage() { GSBackend.EnsureHooked(); }

        internal ScriptMessage(string extCode, GSData data) { ExtCode = extCode; Data = data; }

        public string ExtCode { get; private set; }
        public GSData Data { get; private set; }
    }
}

// The game imports these namespaces but uses nothing from them; each needs a type to exist.
namespace GameSparks.RT
{
    internal static class RealTimePlaceholder { }
}

namespace GameSparks.Platforms
{
    internal static class PlatformPlaceholder { }
}
