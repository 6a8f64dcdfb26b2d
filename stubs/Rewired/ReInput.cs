// Stand-in for Rewired (input): players whose actions' axes and buttons the host sets
// (ReInput.SetAxis / SetButton); registered input event delegates fire, before Update, on the
// frames their event type holds for their action. An action's button is pressed while its value
// is not zero.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public enum UpdateLoopType { Update }

    /// <summary>Event types a delegate listens for; combined, it fires when any of them holds.</summary>
    [Flags]
    public enum InputActionEventType
    {
        ButtonJustPressed = 1,
        ButtonPressed = 2,
        ButtonJustReleased = 4,
        AxisActiveOrJustInactive = 8,
        AxisJustInactive = 16,
    }

    /// <summary>What a delegate gets about the event: the game reads nothing from it, so it carries nothing.</summary>
    public struct InputActionEventData { }

    public static class ReInput
    {
        static readonly PlayerHelper helper = new PlayerHelper();

        static ReInput()
        {
            Host.OnReset += () => helper.players.Clear();
            Host.BeforeUpdate += () => { foreach (var p in helper.players.Values.ToList()) p.Tick(); };
        }

        public static PlayerHelper players { get { return helper; } }

        /// <summary>Host side (not Rewired's): sets an action's axis value for a player.</summary>
        public static void SetAxis(int playerId, string actionName, float value) { helper.GetPlayer(playerId).values[actionName] = value; }

        /// <summary>Host side (not Rewired's): holds or releases an action's button for a player.</summary>
        public static void SetButton(int playerId, string actionName, bool pressed) { SetAxis(playerId, actionName, pressed ? 1 : 0); }

        public class PlayerHelper
        {
            internal readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                if (!players.TryGetValue(playerId, out var player)) players[playerId] = player = new Player();
                return player;
            }
        }
    }

    public class Player
    {
        class Registration
        {
            public Action<InputActionEventData> callback;
            public InputActionEventType eventType;
            public string actionName;
        }

        internal readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly Dictionary<string, float> previous = new Dictionary<string, float>();
        readonly List<Registration> registrations = new List<Registration>();

        public float GetAxisRaw(string actionName) { return Value(values, actionName); }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            registrations.Add(new Registration { callback = callback, eventType = eventType, actionName = actionName });
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            registrations.RemoveAll(r => r.callback == callback);
        }

        static float Value(Dictionary<string, float> from, string actionName)
        {
            return from.TryGetValue(actionName, out var v) ? v : 0;
        }

        /// <summary>Fires the delegates whose event holds this frame, then remembers the values for the next.</summary>
        internal void Tick()
        {
            foreach (var r in registrations.ToList())
            {
                if (!registrations.Contains(r)) continue;
                bool now = Value(values, r.actionName) != 0, before = Value(previous, r.actionName) != 0;
                if (Holds(r.eventType, now, before))
                    Host.Guard(() => r.callback(new InputActionEventData()));
            }
            previous.Clear();
            foreach (var pair in values) previous[pair.Key] = pair.Value;
        }

        static bool Holds(InputActionEventType type, bool now, bool before)
        {
            return (type.HasFlag(InputActionEventType.ButtonJustPressed) && now && !before)
                || (type.HasFlag(InputActionEventType.ButtonPressed) && now)
                || (type.HasFlag(InputActionEventType.ButtonJustReleased) && !now && before)
                || (type.HasFlag(InputActionEventType.AxisActiveOrJustInactive) && (now || before))
                || (type.HasFlag(InputActionEventType.AxisJustInactive) && !now && before);
        }
    }
}
