/*
 * Starts analytics with logging on as the object wakes, using the development key in the editor or
 * debug builds and the production key otherwise.
 */
using UnityEngine;

public class ThirdPartyInit : MonoBehaviour {

	string device_id;
	string session_id;

	void Awake()
	{

		var amplitude = AmplitudeWrapper.Instance;
		Amplitude.Instance.logging = true;

		if (Application.isEditor || Debug.isDebugBuild)
		{

			amplitude.init("AMPLITUDE_DEV_API_KEY"); //dev

		}
		else
		{

			amplitude.init("AMPLITUDE_PROD_API_KEY"); //prod

		}
	}

}
