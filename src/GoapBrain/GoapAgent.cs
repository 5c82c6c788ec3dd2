using System;
using System.Collections.Generic;
using System.Reflection;
using Common;
using UnityEngine;

namespace GoapBrain
{
    /// <summary>
    /// Runs a character's plans. It plans for the first of its goals that its domain can bring
    /// about, then runs the plan's actions one after the other, the atom actions of each in order,
    /// frame by frame. When a plan is done, fails, or Replan drops it, the agent plans again at
    /// once; when none of its goals can be reached, it tries again a little later.
    /// An agent runs its own copies of the domain's atom actions and resolvers; the atom actions'
    /// selection variables ([EditorHint("Selection")]) are the agent's variables of those names,
    /// so that one atom action can read what another wrote.
    /// </summary>
    public class GoapAgent : MonoBehaviour
    {
        /// <summary>
        /// Seconds before planning again when no goal could be reached.
        /// </summary>
        private const float RETRY_DELAY = 1f;

        private const string SELECTION_HINT = "Selection";

        private static readonly MethodInfo MEMBERWISE_CLONE = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        [SerializeField]
        private GoapDomain domain;

        private readonly List<ConditionId> goals = new List<ConditionId>();
        private readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();
        private readonly Dictionary<GoapAction, GoapAtomAction[]> atomActions = new Dictionary<GoapAction, GoapAtomAction[]>();
        private readonly Dictionary<ConditionId, ConditionResolver> resolvers = new Dictionary<ConditionId, ConditionResolver>();
        private readonly Dictionary<ConditionId, bool> resolved = new Dictionary<ConditionId, bool>();
        private readonly List<GoapAtomAction> startedInPlan = new List<GoapAtomAction>();
        private Func<ConditionId, bool> world;

        private List<GoapAction> plan;
        private int actionIndex;
        private int atomIndex;
        private bool atomStarted;
        private bool replanRequested;
        private float retryTime;

        private void Awake()
        {
            Assertion.AssertNotNull(domain, "Domain");

            world = IsTrue;
            foreach (KeyValuePair<ConditionId, ConditionResolver> pair in domain.Resolvers)
            {
                resolvers[pair.Key] = pair.Value.Copy();
            }
            foreach (GoapAction action in domain.Actions)
            {
                var copies = new GoapAtomAction[action.AtomActions.Count];
                for (int i = 0; i < copies.Length; i++)
                {
                    copies[i] = action.AtomActions[i].Copy();
                    BindSelectionVariables(copies[i]);
                }
                atomActions[action] = copies;
            }
        }

        /// <summary>
        /// The name of the action that its plan runs; null while it has no plan.
        /// </summary>
        public string CurrentActionName => plan?[actionIndex].Name;

        /// <summary>
        /// Adds a goal after the ones it has: the named condition made true.
        /// </summary>
        public void AddGoal(string conditionName)
        {
            goals.Add(domain.GetConditionId(conditionName));
        }

        public void ClearGoals()
        {
            goals.Clear();
        }

        /// <summary>
        /// On the next update, once the current plan has run its frame, drops the plan and plans
        /// again at once.
        /// </summary>
        public void Replan()
        {
            replanRequested = true;
        }

        private void OnDisable()
        {
            DropPlan();
            replanRequested = false;
            retryTime = 0;
        }

        /// <summary>
        /// Runs the plan's frame; then, when a new plan was asked for or there is none, plans and
        /// starts the new plan in the same frame.
        /// </summary>
        private void Update()
        {
            if (plan != null)
            {
                RunPlan();
            }

            if (replanRequested)
            {
                replanRequested = false;
                DropPlan();
                retryTime = 0;
            }

            if (plan != null)
            {
                return;
            }
            retryTime -= Time.deltaTime;
            if (retryTime > 0)
            {
                return;
            }
            plan = MakePlan();
            if (plan == null)
            {
                retryTime = RETRY_DELAY;
                return;
            }
            actionIndex = 0;
            atomIndex = 0;
            atomStarted = false;
            RunPlan();
        }

        /// <summary>
        /// The plan for the first goal that can be reached; null when none can, or when the goals
        /// already hold and there is nothing to do.
        /// </summary>
        private List<GoapAction> MakePlan()
        {
            resolved.Clear();
            foreach (ConditionId goal in goals)
            {
                List<GoapAction> found = GoapPlanner.Plan(domain, goal, world);
                if (found != null)
                {
                    return found.Count > 0 ? found : null;
                }
            }
            return null;
        }

        /// <summary>
        /// A condition as its resolver tells it, asked once for each plan; false without one.
        /// </summary>
        private bool IsTrue(ConditionId condition)
        {
            if (resolved.TryGetValue(condition, out bool value))
            {
                return value;
            }
            value = resolvers.TryGetValue(condition, out ConditionResolver resolver) && resolver.ResolveFor(this);
            resolved[condition] = value;
            return value;
        }

        /// <summary>
        /// Runs atom actions until one is in progress or the plan ends. Atom actions that are done
        /// at once run in the same frame as the next ones.
        /// </summary>
        private void RunPlan()
        {
            while (plan != null)
            {
                GoapAtomAction[] atoms = atomActions[plan[actionIndex]];
                if (atomIndex >= atoms.Length)
                {
                    FinishAction(atoms.Length);
                    if (plan == null)
                    {
                        return;
                    }
                    actionIndex++;
                    atomIndex = 0;
                    if (actionIndex >= plan.Count)
                    {
                        plan = null;
                        startedInPlan.Clear();
                    }
                    continue;
                }

                GoapAtomAction atom = atoms[atomIndex];
                GoapResult result;
                if (atomStarted)
                {
                    result = atom.Update(this);
                }
                else
                {
                    atomStarted = true;
                    startedInPlan.Add(atom);
                    result = atom.Start(this);
                }

                if (plan == null || result == GoapResult.INPROGRESS)
                {
                    // The agent was disabled while the atom action ran, or the action goes on.
                    return;
                }
                if (result == GoapResult.Failed)
                {
                    FailPlan();
                    return;
                }
                atomIndex++;
                atomStarted = false;
            }
        }

        private void FailPlan()
        {
            foreach (GoapAtomAction atom in startedInPlan)
            {
                atom.OnFail(this);
            }
            FinishAction(atomIndex + 1);
            plan = null;
            startedInPlan.Clear();
        }

        /// <summary>
        /// Ends the current action and plan, as when a new plan is asked for.
        /// </summary>
        private void DropPlan()
        {
            if (plan == null)
            {
                return;
            }
            FinishAction(atomStarted ? atomIndex + 1 : atomIndex);
            plan = null;
            startedInPlan.Clear();
        }

        /// <summary>
        /// Tells the current action's atom actions that have started that the action is over.
        /// </summary>
        private void FinishAction(int startedCount)
        {
            GoapAtomAction[] atoms = atomActions[plan[actionIndex]];
            for (int i = 0; i < startedCount; i++)
            {
                atoms[i].OnActionOwnerFinished(this);
            }
            atomStarted = false;
        }

        /// <summary>
        /// Points the atom action's selection variables at the agent's variables of their names,
        /// made from the domain's on first use.
        /// </summary>
        private void BindSelectionVariables(GoapAtomAction atom)
        {
            foreach (PropertyInfo property in atom.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var hint = property.GetCustomAttribute<EditorHintAttribute>();
                if (hint == null || hint.Hint != SELECTION_HINT || !typeof(NamedVariable).IsAssignableFrom(property.PropertyType))
                {
                    continue;
                }
                var template = (NamedVariable)property.GetValue(atom);
                if (template == null)
                {
                    continue;
                }
                if (!variables.TryGetValue(template.Name, out NamedVariable variable))
                {
                    variable = (NamedVariable)MEMBERWISE_CLONE.Invoke(template, null);
                    variables[template.Name] = variable;
                }
                Assertion.Assert(property.PropertyType.IsInstanceOfType(variable), "The variable " + template.Name + " has another type");
                property.SetValue(atom, variable);
            }
        }
    }
}
