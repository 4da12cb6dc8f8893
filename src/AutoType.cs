/*
 * Types a Text's content out one character at a time, with an optional sound on each letter.
 * Enabling takes the current text as the message and clears the Text; disabling stops the typing
 * and restores the full message. SetMessage restarts the typing with new text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AutoType : MonoBehaviour
    {
    public AudioClip	sound;
    string				message;
    IEnumerator			routine;
 
    public float		letterPause = 0.01f;
 
    void OnEnable ()
		{
        message = gameObject.GetComponent<Text>().text;
        gameObject.GetComponent<Text>().text = string.Empty;
 
        routine = TypeText();
        StartCoroutine(routine);
        }

    void OnDisable()
    {
        StopCoroutine(routine);
        gameObject.GetComponent<Text>().text = message;
    }
    IEnumerator TypeText()
		{
        foreach (char letter in message.ToCharArray())
			{
            this.gameObject.GetComponent<Text>().text+=letter;
            if(sound) this.GetComponent<AudioSource>().PlayOneShot(sound);
            yield return new WaitForSeconds(letterPause);
			}
		}

    public void SetMessage(string newMessage)
    {
        // Stopping the old routine first keeps two coroutines from appending letters to the same
        // Text.
        StopCoroutine(routine);
        message = newMessage;
        gameObject.GetComponent<Text>().text = string.Empty;

        routine = TypeText();
        StartCoroutine(routine);
    }
}
