/*
 * Signals a transition once AnalyzeAction's dash has reached its stored target.
 */
using UnityEngine;

public class AnalyzeDecision : DecisionEnemy
{
	public AnalyzeDecision() { }

	public override bool Decide(StateControlEnemy controller)
	{

		return controller.dash == true;


	}

}
