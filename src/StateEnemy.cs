using UnityEngine;

/// <summary>
/// A state of the enemy state machine. As a ScriptableObject asset it is shared by every enemy in
/// that state, so it holds no per-enemy data: its actions and decisions read and write the
/// controller passed in.
/// </summary>
[CreateAssetMenu(menuName = "Enemy/State")]
public class StateEnemy : ScriptableObject
{
    public EnemyAction[] actions;
    public TransitionEnemy[] transitions;

    /// <summary>
    /// Runs every action of the state, then checks the transitions in order.
    /// </summary>
    public void UpdateState(StateControlEnemy controller)
    {
        DoActions(controller);
        CheckTransitions(controller);
    }

    private void DoActions(StateControlEnemy controller)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].Act(controller);
        }
    }

    private void CheckTransitions(StateControlEnemy controller)
    {
        for (int i = 0; i < transitions.Length; i++)
        {
            bool decisionSucceeded = transitions[i].decision.Decide(controller);

            if (decisionSucceeded)
            {
                controller.TransitionToState(transitions[i].trueState);
            }
            else
            {
                controller.TransitionToState(transitions[i].falseState);
            }

            // Once a transition has changed the state, the remaining ones belong to the old state
            // and are not checked.
            if (controller.currentState != this)
            {
                return;
            }
        }
    }
}

/// <summary>
/// A decision and the states to go to when it returns true or false; the controller's remainState
/// means "stay in the current state".
/// </summary>
[System.Serializable]
public class TransitionEnemy
{
    public DecisionEnemy decision;
    public StateEnemy trueState;
    public StateEnemy falseState;
}
