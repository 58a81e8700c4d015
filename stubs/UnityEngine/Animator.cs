// Stand-in for Unity's Animator and StateMachineBehaviour: no animation is played. The Animator
// records Play/SetTrigger/SetBool; a state change enters and leaves the state at once, calling the
// StateMachineBehaviours that the scene's skeleton attached to that state. Enabling the Animator
// enters its default state.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length { get { return 0f; } }
        public float normalizedTime { get { return 1f; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, List<StateMachineBehaviour>> stateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        readonly Dictionary<string, string> transitions = new Dictionary<string, string>();

        /// <summary>The state entered when the Animator is enabled (set by the skeleton).</summary>
        public string defaultState;

        /// <summary>Every state entered, in order.</summary>
        public readonly List<string> playedStates = new List<string>();

        public string currentState { get; private set; }

        /// <summary>The skeleton attaches a StateMachineBehaviour to a state.</summary>
        public void AddStateBehaviour(string state, StateMachineBehaviour behaviour)
        {
            if (!stateBehaviours.TryGetValue(state, out var list)) stateBehaviours[state] = list = new List<StateMachineBehaviour>();
            list.Add(behaviour);
        }

        /// <summary>The skeleton names the state a trigger, or a bool set to true, moves to.</summary>
        public void AddTransition(string parameter, string toState) { transitions[parameter] = toState; }

        void OnEnable()
        {
            if (defaultState != null) Play(defaultState);
        }

        public void Play(string stateName) { Play(stateName, -1); }

        public void Play(string stateName, int layer)
        {
            // As Unity: an Animator on an inactive or disabled object plays nothing.
            if (!isActiveAndEnabled) { Debug.LogWarning("Animator is not playing an AnimatorController"); return; }
            currentState = stateName;
            playedStates.Add(stateName);
            var info = new AnimatorStateInfo();
            if (!stateBehaviours.TryGetValue(stateName, out var list)) return;
            foreach (var b in list.ToArray()) Call(() => b.OnStateEnter(this, info, 0));
            foreach (var b in list.ToArray()) Call(() => b.OnStateExit(this, info, 0));
        }

        static void Call(System.Action a)
        {
            try { a(); }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        /// <summary>Plays a state by its hash; the stand-in's states are named, so it records the hash.</summary>
        public void Play(int stateNameHash) { Play(stateNameHash.ToString(), -1); }

        public void Stop() { }

        public void SetTrigger(string name)
        {
            if (transitions.TryGetValue(name, out var to)) Play(to);
        }

        public void SetBool(string name, bool value)
        {
            if (value && transitions.TryGetValue(name, out var to)) Play(to);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }
    }
}
