using UnityEngine;

#region Documentation

/* 
 * This state machine behaviour will fire once the player has entered the outro.  The popup will
 * then close.  
 *
 * It will also call EndAnnounce for the popup so that the popup can return to
 * the object pool.
 * 
 */

/// <summary>
/// UISM announce outro.
/// </summary>

#endregion Documentation

public class UISM_AnnounceOutro : StateMachineBehaviour
{

	#region Variables

	private Popup_Base m_popupScript;

	#endregion Variables
	
	#region OnStateEnter

	/// <summary>
	/// Raises the state enter event.
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="stateInfo">State info.</param>
	/// <param name="layerIndex">Layer index.</param>
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{


		m_popupScript = animator.gameObject.GetComponent<Popup_Base>();


		if(m_popupScript != null)
		{
			// The announce has ended, return the object to the pool and make
			// it inactive.
			// End Announce
			m_popupScript.EndAnnounce();

		}// End if we have a valid popup script.


	}// End OnStateEnter.

	#endregion OnStateEnter
	
}
