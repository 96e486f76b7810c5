// Stand-in for Unity's Animator, RuntimeAnimatorController, AnimatorStateInfo and StateMachineBehaviour: named states entered by triggers.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A controller with named states, each with its behaviours and a length in seconds (0 = stays).
    /// The first state added is the default state. A trigger enters the state of the same name.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public string name;
            public float length;
            public StateMachineBehaviour[] behaviours;
        }

        internal readonly List<State> states = new List<State>();

        /// <summary>Stand-in builder: adds a state; a state with a length returns to the default state once played.</summary>
        public RuntimeAnimatorController AddState(string name, float length = 0f, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, length = length, behaviours = behaviours });
            return this;
        }

        internal State Find(string name)
        {
            return states.Find(s => s.name == name);
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        private static int updates;

        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly List<string> triggers = new List<string>();
        private RuntimeAnimatorController.State current;
        private float time;
        private int updatedAt = -1;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Ignored while the animator is inactive, as Unity.</summary>
        public void SetTrigger(string name)
        {
            if (isActiveAndEnabled && !triggers.Contains(name))
            {
                triggers.Add(name);
            }
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out var v) && v;
        }

        private void Enter(RuntimeAnimatorController.State state)
        {
            if (current != null)
            {
                foreach (var b in current.behaviours)
                {
                    b.OnStateExit(this, default(AnimatorStateInfo), 0);
                }
            }
            current = state;
            time = 0f;
            foreach (var b in state.behaviours)
            {
                b.OnStateEnter(this, default(AnimatorStateInfo), 0);
            }
        }

        /// <summary>
        /// One animator update: an animator that was inactive at the last update restarts in the
        /// default state; then the first trigger that names a state enters that state, else a state
        /// with a length that has played returns to the default state.
        /// </summary>
        private void Tick(float dt)
        {
            var controller = runtimeAnimatorController;
            if (updatedAt != updates - 1)
            {
                current = null;
            }
            updatedAt = updates;
            if (controller == null || controller.states.Count == 0)
            {
                return;
            }
            if (current == null)
            {
                Enter(controller.states[0]);
            }
            var next = triggers.Find(t => controller.Find(t) != null);
            if (next != null)
            {
                triggers.Remove(next);
                Enter(controller.Find(next));
                return;
            }
            time += dt;
            if (current.length > 0f && time >= current.length)
            {
                Enter(controller.states[0]);
            }
        }

        internal static void UpdateAll(float dt)
        {
            updates++;
            foreach (var animator in FindObjectsOfType<Animator>())
            {
                if (animator.enabled && animator.gameObject.activeInHierarchy)
                {
                    animator.Tick(dt);
                }
            }
        }
    }
}
