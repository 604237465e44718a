/*
 * Contract for an object that opens, closes, hides and gates a tutorial.
 */
using UnityEngine;

public interface ITutorialOperator
{
	bool TutorialHide{ get; set; }
	bool TutorialCondition();
	void OpenTutorial(Transform target = null);
	void CloseTutorial();
}
