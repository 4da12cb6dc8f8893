/*
 * Holds the state one animated object carries between flights: its AnimationManager, the locator
 * it sits in, its scale, an optional placeholder, and three lists of callbacks. OnBeginAnimation,
 * OnReachDestination and OnEndAnimation each run their list with this object and the source and
 * destination locators they are given. PlaceOnAnimationLocator moves the object into a locator at
 * once and then runs the end callbacks itself, from the previous locator to the new one. A scale
 * set through SetTargetScale is applied to localScale on the next Update, and the placeholder is
 * made only on request and destroyed together with this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// An object the AnimationManager moves between locators (cards, influence and VP markers)
public class AnimateObject : MonoBehaviour
{
    /// <summary>
    /// Either set through SetAnimationManager or, on a first placement while it is still null,
    /// taken from the locator.
    /// </summary>
    private AnimationManager m_AnimationManager;
    /// <summary>
    /// Null until the object is first placed or set, so the first OnEndAnimation from
    /// PlaceOnAnimationLocator gets a null source.
    /// </summary>
    private AnimationLocator m_CurrentLocator;
    private GameObject m_Placeholder;

    private float m_CurrentScale = 1.0f;
    private float m_TargetScale = 1.0f;
    /// <summary>
    /// Nothing in this class clears the flag once it is set; GetDestroyAfterAnimation only reports
    /// it.
    /// </summary>
    private bool m_bDestroyAfterAnimation = false;

    private List<Action<AnimateObject, AnimationLocator, AnimationLocator>> m_OnBeginAnimationCallbacks = new List<Action<AnimateObject, AnimationLocator, AnimationLocator>>();
    private List<Action<AnimateObject, AnimationLocator, AnimationLocator>> m_OnReachDestinationCallbacks = new List<Action<AnimateObject, AnimationLocator, AnimationLocator>>();
    private List<Action<AnimateObject, AnimationLocator, AnimationLocator>> m_OnEndAnimationCallbacks = new List<Action<AnimateObject, AnimationLocator, AnimationLocator>>();

    /// <summary>
    /// The change is a jump, not an ease: when the target differs, the whole step is made in one
    /// frame, so a SetTargetScale(2) shows at full size on the next Update.
    /// </summary>
    void Update()
    {
        if (m_CurrentScale != m_TargetScale)
        {
            SetCurrentScale(m_TargetScale);
        }
    }

    /// <summary>
    /// The placeholder is a separate root object, so it would outlive this object if it were not
    /// destroyed here.
    /// </summary>
    void OnDestroy()
    {
        if (m_Placeholder != null)
        {
            Destroy(m_Placeholder);
        }
    }

    public void SetAnimationManager(AnimationManager animationManager)
    {
        m_AnimationManager = animationManager;
    }

    public AnimationManager GetAnimationManager()
    {
        return m_AnimationManager;
    }

    public AnimationLocator GetCurrentLocator()
    {
        return m_CurrentLocator;
    }

    public void SetCurrentLocator(AnimationLocator locator)
    {
        m_CurrentLocator = locator;
    }

    public void AddOnBeginAnimationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> callback)
    {
        m_OnBeginAnimationCallbacks.Add(callback);
    }

    public void AddOnReachDestinationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> callback)
    {
        m_OnReachDestinationCallbacks.Add(callback);
    }

    public void RemoveOnReachDestinationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> callback)
    {
        m_OnReachDestinationCallbacks.Remove(callback);
    }

    public void AddOnEndAnimationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> callback)
    {
        m_OnEndAnimationCallbacks.Add(callback);
    }

    public void RemoveOnEndAnimationCallback(Action<AnimateObject, AnimationLocator, AnimationLocator> callback)
    {
        m_OnEndAnimationCallbacks.Remove(callback);
    }

    public void OnBeginAnimation(AnimationLocator source, AnimationLocator destination)
    {
        // Runs over a copy of the list, so a callback may add or remove callbacks, itself
        // included, without breaking the loop; such changes count from the next call.
        foreach (Action<AnimateObject, AnimationLocator, AnimationLocator> callback in m_OnBeginAnimationCallbacks.ToArray())
        {
            callback(this, source, destination);
        }
    }

    public void OnReachDestination(AnimationLocator source, AnimationLocator destination)
    {
        foreach (Action<AnimateObject, AnimationLocator, AnimationLocator> callback in m_OnReachDestinationCallbacks.ToArray())
        {
            callback(this, source, destination);
        }
    }

    public void OnEndAnimation(AnimationLocator source, AnimationLocator destination)
    {
        foreach (Action<AnimateObject, AnimationLocator, AnimationLocator> callback in m_OnEndAnimationCallbacks.ToArray())
        {
            callback(this, source, destination);
        }
    }

    public float GetCurrentScale()
    {
        return m_CurrentScale;
    }

    /// <summary>
    /// Only x and y take the scale; z stays 1. The scale and localScale are set together, so Update
    /// sees no difference afterwards.
    /// </summary>
    public void SetCurrentScale(float scale)
    {
        m_CurrentScale = scale;
        transform.localScale = new Vector3(scale, scale, 1.0f);
    }

    public float GetTargetScale()
    {
        return m_TargetScale;
    }

    public void SetTargetScale(float scale)
    {
        m_TargetScale = scale;
    }

    public void SetDestroyAfterAnimation()
    {
        m_bDestroyAfterAnimation = true;
    }

    public bool GetDestroyAfterAnimation()
    {
        return m_bDestroyAfterAnimation;
    }

    // the placeholder this object flies to; created on request
    public GameObject GetPlaceholder(bool bCreate)
    {
        if (m_Placeholder == null && bCreate)
        {
            m_Placeholder = new GameObject("Placeholder: " + name);
            m_Placeholder.AddComponent<AnimatePlaceholder>().SetOwner(this);
        }
        return m_Placeholder;
    }

    // puts the object straight into a locator; a flight in progress ends here
    public void PlaceOnAnimationLocator(AnimationLocator locator, bool bSetPosition, bool bSetRotation, int siblingIndex)
    {
        // Kept before the manager is touched, so the end callbacks learn where the object came
        // from.
        AnimationLocator previousLocator = m_CurrentLocator;
        if (m_AnimationManager != null)
        {
            // Any flight this manager is running for the object is stopped before the object is
            // moved.
            m_AnimationManager.StopAnimation(this);
        }
        else
        {
            // An object with no manager yet adopts the locator's manager and has nothing to stop.
            m_AnimationManager = locator.GetAnimationManager();
        }

        // With worldPositionStays false the local offset is kept under the new parent, so the
        // object only lines up with the locator when bSetPosition and bSetRotation ask for it.
        transform.SetParent(locator.transform, false);
        // A negative index leaves the object where SetParent puts it, as the parent's last child.
        if (siblingIndex >= 0)
        {
            transform.SetSiblingIndex(siblingIndex);
        }
        if (bSetPosition)
        {
            transform.position = locator.transform.position;
        }
        if (bSetRotation)
        {
            transform.rotation = locator.transform.rotation;
        }

        m_CurrentLocator = locator;
        // the object takes its place as at the end of a flight there
        OnEndAnimation(previousLocator, locator);
    }
}
