using UnityEngine;

// class def
public class ScreenTransitions : MonoBehaviour 
{
	// the persistent transition object
	public static ScreenTransitions m_ScreenTransitionObject;

	public static string s_shortFilename = "";
	public static string s_fullFilename = "";

	public static bool s_bLoadOfflineFile = false;

	// -----------------------
	// funcitons
	// -----------------------

	// on create
	void Awake()
	{
		// if the transition screen doesn't exist and this is the first one, make one
		if(m_ScreenTransitionObject == null)
		{
			DontDestroyOnLoad(gameObject);
			m_ScreenTransitionObject = this;
		}
		// if our transition screen still exists and is not this, get rid of this
		else if(m_ScreenTransitionObject != this)
		{
			Destroy (gameObject);
		}
	}

	// init
	void Start () 
	{
	}

	// update
	void Update () 
	{
	}


	// --------------------
	// public functions
	// --------------------
	public void GoToStartScreen()
	{
		Application.LoadLevel("StartScreen");
	}

	public void GoToLoginScreen()
	{
		Application.LoadLevel("LoginScreen");
	}

	// for now, loading in the other (left) half of the screen while the right is showing up impressively
	public void GoToMainMenuScreen()
	{
		Application.LoadLevelAdditive("MainMenuScreen");
	}

	public void GoToOfflineGameListScreen()
	{
		Application.LoadLevel("OfflineGameListScreen");
	}

	public void GoToOfflineCreateGameScreen()
	{
		Application.LoadLevel("OfflineCreateGameScreen");
	}

	public void GoToOnlineLobbyScreen()
	{
		Application.LoadLevel("OnlineLobbyScreen");
	}

	public void GoToOnlineGameListScreen()
	{
		Application.LoadLevel("OnlineGameList");
	}

	public void GoToOnlineCreateGameScreen()
	{
		Application.LoadLevel("OnlineCreateGame");
	}

	public void GoToOnlineFindGameScreen()
	{
		Application.LoadLevel("OnlineFindGame");
	}
}
