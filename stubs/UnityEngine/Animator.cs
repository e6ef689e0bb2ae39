// Stand-in for Unity's Animator and animator controllers: named states with a length in seconds
// and StateMachineBehaviours, and transitions on a trigger or at exit time. No clips are played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        /// <summary>
        /// Only an exact match with the state's own name counts here. Unity's IsName also accepts
        /// the layer-qualified path: the layer name, a dot, then the state name.
        /// </summary>
        public bool IsName(string stateName) { return name == stateName; }
    }

    /// <summary>
    /// A controller built in code: the first state added is the default. A transition from null
    /// leaves Any State; one with no trigger fires at exit time (normalizedTime >= 1).
    /// </summary>
    public class RuntimeAnimatorController
    {
        internal class State
        {
            public string name;
            public float length;
            public StateMachineBehaviour[] behaviours;
            public List<GameObject> shows = new List<GameObject>();
        }

        internal class Transition
        {
            public string from, to, trigger;
        }

        internal List<State> states = new List<State>();
        internal List<Transition> transitions = new List<Transition>();

        public RuntimeAnimatorController AddState(string name, float length = 1, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, length = length, behaviours = behaviours });
            return this;
        }

        public RuntimeAnimatorController AddTransition(string from, string to, string trigger = null)
        {
            transitions.Add(new Transition { from = from, to = to, trigger = trigger });
            return this;
        }

        /// <summary>Entering the state sets the object active, as a clip that animates it would.</summary>
        public RuntimeAnimatorController Shows(string state, GameObject go)
        {
            states.First(s => s.name == state).shows.Add(go);
            return this;
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            // In Unity, GetBehaviour is a member of Animator, not of the controller. Here it
            // searches every state's behaviours and returns the first of type T, or null.
            return states.SelectMany(s => s.behaviours).OfType<T>().FirstOrDefault();
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        HashSet<string> triggers = new HashSet<string>();
        RuntimeAnimatorController.State current;
        double stateTime;

        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public bool GetBool(string name) { return triggers.Contains(name); }

        /// <summary>
        /// The layer index is ignored, since this stub has a single layer, whereas Unity reports
        /// the state of the layer it is given.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo
            {
                name = current.name,
                length = current.length,
                normalizedTime = current.length > 0 ? (float)(stateTime / current.length) : 1
            };
        }

        /// <summary>
        /// One frame after Update: advance the state, call OnStateUpdate and OnStateMove, then take
        /// at most one transition, Any State first.
        /// </summary>
        internal void Tick()
        {
            if (runtimeAnimatorController == null || !enabled) return;
            if (current == null)
            {
                Enter(runtimeAnimatorController.states[0]);
                return;
            }
            stateTime += Time.deltaTime;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in current.behaviours) EngineLoop.Call(() => b.OnStateUpdate(this, info, 0));
            foreach (StateMachineBehaviour b in current.behaviours) EngineLoop.Call(() => b.OnStateMove(this, GetCurrentAnimatorStateInfo(0), 0));

            List<RuntimeAnimatorController.Transition> all = runtimeAnimatorController.transitions;
            RuntimeAnimatorController.Transition taken =
                all.FirstOrDefault(t => t.from == null && t.trigger != null && triggers.Contains(t.trigger))
                ?? all.FirstOrDefault(t => t.from == current.name &&
                    (t.trigger != null ? triggers.Contains(t.trigger) : GetCurrentAnimatorStateInfo(0).normalizedTime >= 1));
            if (taken == null) return;
            if (taken.trigger != null) triggers.Remove(taken.trigger);
            AnimatorStateInfo leaving = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in current.behaviours) EngineLoop.Call(() => b.OnStateExit(this, leaving, 0));
            Enter(runtimeAnimatorController.states.First(s => s.name == taken.to));
        }

        void Enter(RuntimeAnimatorController.State state)
        {
            current = state;
            stateTime = 0;
            foreach (GameObject go in state.shows) go.SetActive(true);
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in state.behaviours) EngineLoop.Call(() => b.OnStateEnter(this, info, 0));
        }
    }
}
