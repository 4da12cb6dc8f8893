using UnityEngine;

#region Documentation

/* 
 * This state machine behaviour will fire once the player has entered the intro.  The intro will represent
 * the popup "coming to life" 
 * 
 */

/// <summary>
/// UISM announce intro.
/// </summary>

#endregion Documentation

public class UISM_AnnounceIntro : StateMachineBehaviour
{

	#region Variables

	private Popup_Base m_popupScript;

	#endregion Variables
	
	#region OnStateExit

	/// <summary>
	/// Raises the state exit event.
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="stateInfo">State info.</param>
	/// <param name="layerIndex">Layer index.</param>
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{


		m_popupScript = animator.gameObject.GetComponent<Popup_Base>();


		if(m_popupScript != null)
		{
			// The announce has ended, start the timer.
			m_popupScript.StartTimer();

		}// End if we have a valid popup script.


	}// End OnStateExit.

	#endregion OnStateExit
}
