// Stand-in for Unity's animation types: Animator, Animation, AnimationClip, AnimationState and the
// animator controllers. They keep what is set on them; nothing is animated. A clip's length is 0
// unless set. A clip's animation events are data (ClipEvents): they call their methods on the
// object when the clip is entered, as Unity's do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] clips = new AnimationClip[0];

        public virtual AnimationClip[] animationClips
        {
            get { return clips; }
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                return overrides.TryGetValue(name, out clip) ? clip : null;
            }
            set { overrides[name] = value; }
        }

        public override AnimationClip[] animationClips
        {
            get
            {
                AnimationClip[] originals = runtimeAnimatorController == null ? clips : runtimeAnimatorController.animationClips;
                return originals.Select(c => c != null && this[c.name] != null ? this[c.name] : c).ToArray();
            }
        }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal List<ClipEvent> clipEvents = new List<ClipEvent>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            ClipEvents.Enter(this, name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new AnimatorClipInfo[0];
        }
    }

    public class AnimationState
    {
        public float normalizedTime { get; set; }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; } = new AnimationClip { name = "" };

        public bool isPlaying { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    state = states[name] = new AnimationState();
                }
                return state;
            }
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            this[animation].normalizedTime = 0f;
            isPlaying = true;
            return true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// One animation event of an Animator's clip: the state that plays the clip (a trigger, with the
    /// parameter values it needs, e.g. "Attack[AttackIndex=1]"; "enable" for the clip that plays when
    /// the object is enabled), the time after the clip starts, the method and its argument.
    /// </summary>
    public class ClipEvent
    {
        internal string state;
        internal Dictionary<string, string> conditions = new Dictionary<string, string>();
        internal float time;
        internal string method;
        internal string argument;

        /// <summary>Reads "STATE[PARAM=VALUE,...] TIME METHOD [ARGUMENT]".</summary>
        internal static ClipEvent Parse(string text)
        {
            string[] words = text.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            ClipEvent e = new ClipEvent { state = words[0], time = float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture),
                method = words[2], argument = words.Length > 3 ? words[3] : null };
            int open = e.state.IndexOf('[');
            if (open >= 0)
            {
                foreach (string[] pair in e.state.Substring(open + 1).TrimEnd(']').Split(',').Select(p => p.Split('=')))
                {
                    e.conditions[pair[0]] = pair[1];
                }
                e.state = e.state.Substring(0, open);
            }
            return e;
        }
    }

    /// <summary>
    /// Runs the animation events of the live animators: entering a state (a trigger, or the object
    /// enabled) starts that clip's events in place of the ones
    /// pending; they fire on scaled time after Update, and a disabled animator drops them.
    /// </summary>
    internal static class ClipEvents
    {
        class Player
        {
            public bool live;
            public List<KeyValuePair<float, ClipEvent>> pending = new List<KeyValuePair<float, ClipEvent>>();
        }

        static readonly Dictionary<Behaviour, Player> players = new Dictionary<Behaviour, Player>();

        static List<ClipEvent> EventsOf(Behaviour b)
        {
            return b is Animator animator ? animator.clipEvents : null;
        }

        /// <summary>Follows an animator of a live object (a prefab's copy) if its clips hold events.</summary>
        internal static void Track(Behaviour b)
        {
            List<ClipEvent> events = EventsOf(b);
            if (events != null && events.Count > 0)
            {
                players[b] = new Player();
            }
        }

        internal static void Enter(Behaviour b, string state)
        {
            Player player;
            if (!players.TryGetValue(b, out player) || !b.isActiveAndEnabled)
            {
                return;
            }
            Animator animator = b as Animator;
            List<ClipEvent> matching = EventsOf(b).Where(e => e.state == state && e.conditions.All(c => animator != null
                && animator.parameters.TryGetValue(c.Key, out object v) && string.Equals(v.ToString(), c.Value, StringComparison.OrdinalIgnoreCase))).ToList();
            if (matching.Count == 0)
            {
                return;
            }
            player.pending.Clear();
            player.pending.AddRange(matching.Select(e => new KeyValuePair<float, ClipEvent>(e.time, e)));
        }

        /// <summary>One frame: starts the clips of newly enabled animators and fires the events that are due.</summary>
        internal static void Update()
        {
            foreach (KeyValuePair<Behaviour, Player> entry in players.ToArray())
            {
                Behaviour b = entry.Key;
                Player player = entry.Value;
                if (b.destroyed)
                {
                    players.Remove(b);
                    continue;
                }
                if (!b.isActiveAndEnabled)
                {
                    player.live = false;
                    player.pending.Clear();
                    continue;
                }
                if (!player.live)
                {
                    player.live = true;
                    Enter(b, "enable");
                }
                List<KeyValuePair<float, ClipEvent>> due = new List<KeyValuePair<float, ClipEvent>>();
                for (int i = 0; i < player.pending.Count; i++)
                {
                    player.pending[i] = new KeyValuePair<float, ClipEvent>(player.pending[i].Key - Time.deltaTime, player.pending[i].Value);
                    if (player.pending[i].Key <= 1e-4f)
                    {
                        due.Add(player.pending[i]);
                    }
                }
                player.pending.RemoveAll(p => due.Contains(p));
                foreach (KeyValuePair<float, ClipEvent> fire in due)
                {
                    if (b.isActiveAndEnabled)
                    {
                        Send(b.gameObject, fire.Value);
                    }
                }
            }
        }

        /// <summary>Calls the event's method on each script of the object, its argument converted to the parameter's type.</summary>
        static void Send(GameObject go, ClipEvent e)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                System.Reflection.MethodInfo m = Engine.FindMethod(mb.GetType(), e.method, 1) ?? Engine.FindMethod(mb.GetType(), e.method, 0);
                if (m == null || !mb.enabled || mb.destroyed)
                {
                    continue;
                }
                object[] args = new object[0];
                if (m.GetParameters().Length == 1)
                {
                    Type type = m.GetParameters()[0].ParameterType;
                    args = new[] { e.argument == null ? (type.IsValueType ? Activator.CreateInstance(type) : null)
                        : type.IsEnum ? Enum.Parse(type, e.argument) : Convert.ChangeType(e.argument, type, System.Globalization.CultureInfo.InvariantCulture) };
                }
                Engine.Call(mb, e.method, args);
            }
        }

        internal static void Clear()
        {
            players.Clear();
        }
    }
}
