/*
 * Turns analytics events and user-property updates into request URLs for a hosted HTTP analytics
 * endpoint, and Update sends them one at a time. Anything built before both the API key and the
 * device ID are set waits in a second queue until both arrive. A single send coroutine runs at a
 * time, guarded by m_bIsWaiting, and server errors are retried until five attempts have been made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AmplitudeNS.MiniJSON;
using UnityEngine.Networking;
using System.Globalization;

public class AmplitudeWrapper : MonoBehaviour
{
    private static AmplitudeWrapper _instance;
    private const string k_url = "https://api.amplitude.com/httpapi";

    Coroutine m_currentCoroutine;
    /// <summary>
    /// True while a send and its retries are in flight; Update starts no new send until it clears.
    /// </summary>
    bool m_bIsWaiting = false;

    string m_apiKey = string.Empty;
    string m_device_id = string.Empty;

    Queue<string> m_eventQueue = new Queue<string>();
    /// <summary>
    /// Holds payloads without the key prefix, built while the API key or device ID was still empty.
    /// </summary>
    Queue<string> m_waitingForApiKeyQueue = new Queue<string>();

    public static AmplitudeWrapper Instance
    {
        get
        {
            // Reuses a component already in the scene before creating a persistent one, so callers
            // never get null.
            if (_instance == null)
            {
                _instance = FindObjectOfType<AmplitudeWrapper>();

                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "AmplitudeWrapper";
                    _instance = go.AddComponent<AmplitudeWrapper>();
                    DontDestroyOnLoad(_instance);
                }
            }
            return _instance;
        }
    }

    void Update()
    {
        // Once both values are set, waiting payloads get the key prefix, and an empty device_id
        // field is filled in.
        if (m_apiKey != string.Empty && m_device_id != string.Empty && m_waitingForApiKeyQueue.Count > 0)
        {
            while (m_waitingForApiKeyQueue.Count > 0)
            {
                string urlToUse = "https://api.amplitude.com/httpapi?api_key=" + m_apiKey + "&event=" + m_waitingForApiKeyQueue.Dequeue();
                urlToUse = urlToUse.Replace(WWW.EscapeURL("\"device_id\":\"\""), WWW.EscapeURL("\"device_id\":\"" + m_device_id + "\""));
                m_eventQueue.Enqueue(urlToUse);
            }
        }

        // At most one item leaves per frame, and none while the device reports no network, so
        // items stay queued offline.
        if (!m_bIsWaiting && m_eventQueue.Count > 0 && Application.internetReachability != NetworkReachability.NotReachable)
            StartCoroutine(send(m_eventQueue.Dequeue(), 1));
    }

    public void init(string apiKey)
    {
        m_apiKey = apiKey;
    }

    public void SetDeviceID(string deviceID)
    {
        m_device_id = deviceID;
    }

    public void setUserProperty(string property, string value)
    {
        HandleUserProperty(property, value, "$set");
    }

    public void setUserProperty(string property, int value)
    {
        HandleUserProperty(property, value.ToString(), "$set");
    }

    public void appendUserProperty(string property, float value)
    {
        // F0 rounds to a whole number, so 2.6 is sent as 3.
        HandleUserProperty(property, value.ToString("F0"), "$append");
    }

    private void HandleUserProperty(string property, string value, string type)
    {
        Dictionary<string, object> userProperty = new Dictionary<string, object>();
        userProperty.Add("event_type", "$identify");
        userProperty.Add("device_id", m_device_id);
        string userPropString = "{" + '"' + property + '"' + ":" + '"' + value + '"' + "}";
        userProperty.Add(type, userPropString);
        string outString = Json.Serialize(userProperty);
        // The serializer writes the nested object as a quoted, escaped string; stripping
        // backslashes and the surrounding quotes embeds it raw, so "$set":"{\"level\":\"5\"}"
        // becomes "$set":{"level":"5"}.
        outString = outString.Replace(@"\", string.Empty);
        outString = outString.Replace(@"""{""", @"{""");
        outString = outString.Replace(@"""}""", @"""}");
        if (m_apiKey != string.Empty && m_device_id != string.Empty)
        {
            string urlToUse = "https://api.amplitude.com/httpapi?api_key=" + m_apiKey + "&event=" + WWW.EscapeURL(outString);
            m_eventQueue.Enqueue(urlToUse);
        }
        else
            m_waitingForApiKeyQueue.Enqueue(WWW.EscapeURL(outString));
    }

    public void logEvent(string evt, IDictionary<string, object> properties)
    {
        if (properties == null)
            properties = new Dictionary<string, object>();

        // Add changes the caller's dictionary and throws if it already has event_type or
        // insert_id.
        properties.Add("event_type", evt);
        properties.Add("insert_id", GenerateIdentityID(evt));
        string outString = Json.Serialize(properties);
        if (m_apiKey != string.Empty && m_device_id != string.Empty)
        {
            string urlToUse = "https://api.amplitude.com/httpapi?api_key=" + m_apiKey + "&event=" + WWW.EscapeURL(outString);
            m_eventQueue.Enqueue(urlToUse);
        }
        else
            m_waitingForApiKeyQueue.Enqueue(WWW.EscapeURL(outString));
    }

    private string GenerateIdentityID(string evt)
    {
        // Joins device ID, event name and UTC time to the second, so the same event logged twice
        // within one second gets the same ID.
        string ident = m_device_id + "_" + evt;
        ident = ident + "_" + DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);

        return ident;
    }

    private IEnumerator send(string outString, int iteration)
    {
        m_bIsWaiting = true;

        // Iteration starts at 1, so five attempts are made before the item is dropped.
        if (iteration > 5)
        {
            Debug.LogError("Failed to send message to Amplitude servers after 5 attempts!");
            m_bIsWaiting = false;
            yield break;
        }

        using (UnityWebRequest webOut = UnityWebRequest.Get(outString))
        {
            yield return webOut.SendWebRequest();

            // Server and gateway errors retry at once with m_bIsWaiting still true; any other
            // non-200 code is only logged and the item is not resent.
            if (webOut.responseCode == 500 || webOut.responseCode == 502 || webOut.responseCode == 503 || webOut.responseCode == 504)
            {
                StartCoroutine(send(outString, iteration+1));
                yield break;
            }
            else if (webOut.responseCode != 200)
                Debug.LogWarning("Error sending data to Amplitude service. Response code: " + webOut.responseCode);
            else
                Debug.Log("Amplitude send OK");
        }
        m_bIsWaiting = false;
    }
}
