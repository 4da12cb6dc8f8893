/*
 * Flies AnimateObjects between locators that are registered under a type and an instance id packed
 * into one long key. Each start method builds an Animation and stops whatever the object was
 * already doing. BeginAnimation then reserves a placeholder at the destination, lifts the object
 * into the animation layer and fires the begin callbacks. Update moves each running animation
 * toward its placeholder and calls ReachDestination when the flight time is used up. It calls
 * EndAnimation once the delay after arrival has passed, and EndAnimation fires the end callbacks
 * and starts the object's next queued animation. PauseForAnimationManager lets the caller wait
 * until nothing is headed to chosen locator types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Moves AnimateObjects to registered locators (type + instance id) or to placeholders.
// A flight takes m_AnimationTime; on arrival the object takes its place at the destination and
// stays there for the entry's delay before the animation ends and the next queued one starts.
public class AnimationManager : MonoBehaviour
{
    // locator types of the crisis popup, after the EAnimateLocator values (16 holds the crisis results)
    public enum AnimationLocators
    {
        AL_CrisisCard = 13,
        AL_StatecraftCard = 14,
        AL_StatecraftDiscard = 15,
    }

    /// <summary>
    /// While flying, objects are reparented under this layer with their world position kept; if it
    /// is unset they stay under their current parent.
    /// </summary>
    [SerializeField]
    private GameObject m_DefaultAnimationLayer;
    /// <summary>
    /// Seconds a flight takes. At zero or below, t is 1 at once and the object arrives on its first
    /// Update.
    /// </summary>
    [SerializeField]
    private float m_AnimationTime = 0.25f;

    /// <summary>
    /// One run of an AnimateObject; only its m_Entry leaves the manager, through the query methods.
    /// </summary>
    private class Animation
    {
        public AnimationEntry m_Entry;
        public int m_SourceLocatorIndex;
        public int m_SourceLocatorInstanceID;
        public int m_DestinationLocatorIndex;
        public AnimationLocator m_SourceLocator;
        public AnimationLocator m_DestinationLocator;
        public GameObject m_Destination;
        /// <summary>
        /// True when BeginAnimation reserved the placeholder itself, which is then destroyed on
        /// arrival. A placeholder passed to StartAnimationToPlaceholder stays until EndAnimation or
        /// StopAnimation destroys it.
        /// </summary>
        public bool m_bReservedPlaceholder;
        public float m_Delay;
        /// <summary>
        /// Seconds since the flight began; on arrival the flight time is taken off, so afterwards
        /// it counts the time spent waiting at the destination.
        /// </summary>
        public float m_Time;
        public Vector3 m_StartPosition;
        public bool m_bReachedDestination;
        /// <summary>
        /// Set by IgnoreMatchingAnimationEntry so that one animation answers a match only once.
        /// </summary>
        public bool m_bMatched;
    }

    /// <summary>
    /// Keyed by LocatorKey; values may be null, which lookups treat as absent.
    /// </summary>
    private Dictionary<long, AnimationLocator> m_AnimationLocators = new Dictionary<long, AnimationLocator>();
    /// <summary>
    /// Running animations. Every start path stops the object's running one first, so one per object
    /// is expected and GetAnimation takes the first match.
    /// </summary>
    private List<Animation> m_Animations = new List<Animation>();
    /// <summary>
    /// Waiting animations in the order they were queued; EndAnimation takes the first one for the
    /// object. Their locators are resolved only when they begin.
    /// </summary>
    private List<Animation> m_QueuedAnimations = new List<Animation>();
    /// <summary>
    /// Locator types that PauseForAnimationManager keeps reporting until nothing running or queued
    /// heads to them.
    /// </summary>
    private List<int> m_WaitForDestinations = new List<int>();

    /// <summary>
    /// Arguments are the object, the source type and instance id, then the destination type and
    /// instance id. Both lists are copied before being run, so a callback may add callbacks.
    /// </summary>
    private List<Action<AnimateObject, int, int, int, int>> m_OnBeginAnimationCallbacks = new List<Action<AnimateObject, int, int, int, int>>();
    private List<Action<AnimateObject, int, int, int, int>> m_OnEndAnimationCallbacks = new List<Action<AnimateObject, int, int, int, int>>();

    public void AddOnBeginAnimationCallback(Action<AnimateObject, int, int, int, int> callback)
    {
        m_OnBeginAnimationCallbacks.Add(callback);
    }

    public void AddOnEndAnimationCallback(Action<AnimateObject, int, int, int, int> callback)
    {
        m_OnEndAnimationCallbacks.Add(callback);
    }

    public GameObject GetDefaultAnimationLayer()
    {
        return m_DefaultAnimationLayer;
    }

    /******************************************************************************/
    // Locators

    static long LocatorKey(int locatorType, int instanceID)
    {
        // Type goes in the high 32 bits and id in the low 32. The uint cast stops a negative id
        // from being sign-extended over the type bits: type 13 with id -1 gives 0xDFFFFFFFF rather
        // than -1.
        return ((long)locatorType << 32) | (uint)instanceID;
    }

    public void SetAnimationLocator(int locatorType, int instanceID, AnimationLocator locator)
    {
        // A null locator is stored too and overwrites any earlier one for that key;
        // FindAnimationLocator skips it.
        m_AnimationLocators[LocatorKey(locatorType, instanceID)] = locator;
        if (locator != null)
        {
            locator.SetAnimationManager(this);
        }
    }

    public void SetAnimationLocator(AnimationLocators locatorType, int instanceID, AnimationLocator locator)
    {
        SetAnimationLocator((int)locatorType, instanceID, locator);
    }

    public void RemoveAnimationLocator(int locatorType, int instanceID)
    {
        // Only the exact key is removed; a shared id-0 locator of the same type still answers
        // lookups for this instance.
        m_AnimationLocators.Remove(LocatorKey(locatorType, instanceID));
    }

    public void RemoveAllAnimationLocators()
    {
        m_AnimationLocators.Clear();
    }

    // the locator of that type for the instance, else the one shared by all instances (id 0)
    private AnimationLocator FindAnimationLocator(int locatorType, int instanceID)
    {
        AnimationLocator locator;
        if (m_AnimationLocators.TryGetValue(LocatorKey(locatorType, instanceID), out locator) && locator != null)
        {
            return locator;
        }
        // Fallback case: asking for type 14 with id 3 when only (14, 0) is registered returns that
        // shared locator.
        if (m_AnimationLocators.TryGetValue(LocatorKey(locatorType, 0), out locator) && locator != null)
        {
            return locator;
        }
        return null;
    }

    /// <summary>
    /// Reverse lookup by scanning every key, decoded the way LocatorKey packed it; the cast through
    /// uint restores negative ids. Returns type -1 and id 0 when the locator is null or not
    /// registered.
    /// </summary>
    private bool FindLocatorKey(AnimationLocator locator, out int locatorType, out int instanceID)
    {
        foreach (KeyValuePair<long, AnimationLocator> pair in m_AnimationLocators)
        {
            if (pair.Value == locator && locator != null)
            {
                locatorType = (int)(pair.Key >> 32);
                instanceID = (int)(uint)pair.Key;
                return true;
            }
        }
        locatorType = -1;
        instanceID = 0;
        return false;
    }

    /******************************************************************************/
    // Starting animations

    public bool StartAnimation(AnimateObject animateObject, int sourceLocatorIndex, int sourceLocatorInstanceID, int destinationLocatorIndex, int destinationLocatorInstanceID, int animationHint)
    {
        return StartAnimation(animateObject, sourceLocatorIndex, sourceLocatorInstanceID, destinationLocatorIndex, destinationLocatorInstanceID, animationHint, 0.0f);
    }

    public bool StartAnimation(AnimateObject animateObject, int sourceLocatorIndex, int sourceLocatorInstanceID, int destinationLocatorIndex, int destinationLocatorInstanceID, int animationHint, float delay)
    {
        // Only the destination is checked; a missing source locator falls back to the object's
        // current locator in BeginAnimation.
        if (animateObject == null || FindAnimationLocator(destinationLocatorIndex, destinationLocatorInstanceID) == null)
        {
            return false;
        }

        Animation animation = CreateAnimation(animateObject, sourceLocatorIndex, sourceLocatorInstanceID, destinationLocatorIndex, destinationLocatorInstanceID, animationHint, delay);
        // The object's running and queued animations end here without end callbacks.
        StopAnimation(animateObject);
        BeginAnimation(animation);
        return true;
    }

    // runs after the object's current (and already queued) animations
    public void QueueAnimation(AnimateObject animateObject, int sourceLocatorIndex, int sourceLocatorInstanceID, int destinationLocatorIndex, int destinationLocatorInstanceID, int animationHint, float delay)
    {
        if (animateObject == null)
        {
            return;
        }

        Animation animation = CreateAnimation(animateObject, sourceLocatorIndex, sourceLocatorInstanceID, destinationLocatorIndex, destinationLocatorInstanceID, animationHint, delay);
        if (GetAnimation(animateObject) == null)
        {
            // With nothing running, the animation starts now; if its destination locator is not
            // registered, it is dropped without notice.
            if (FindAnimationLocator(destinationLocatorIndex, destinationLocatorInstanceID) != null)
            {
                BeginAnimation(animation);
            }
            return;
        }
        // Otherwise it waits, and EndAnimation starts it when the running one ends, checking the
        // destination locator only then.
        m_QueuedAnimations.Add(animation);
    }

    public bool StartAnimationToLocator(AnimateObject animateObject, AnimationLocator locator)
    {
        return StartAnimationToLocator(animateObject, locator, 0, null, 0.0f);
    }

    public bool StartAnimationToLocator(AnimateObject animateObject, AnimationLocator locator, int animationHint, AnimationLocator sourceLocator, float delay)
    {
        if (animateObject == null || locator == null)
        {
            return false;
        }

        int destinationLocatorIndex;
        int destinationLocatorInstanceID;
        // The return value is ignored, so an unregistered locator still works as a destination but
        // is reported to callbacks and queries as type -1, id 0.
        FindLocatorKey(locator, out destinationLocatorIndex, out destinationLocatorInstanceID);

        Animation animation = new Animation();
        animation.m_Entry = new AnimationEntry();
        animation.m_Entry.m_AnimateObject = animateObject;
        animation.m_Entry.m_AnimationHint = animationHint;
        animation.m_Entry.m_DestinationLocatorInstanceID = destinationLocatorInstanceID;
        animation.m_DestinationLocatorIndex = destinationLocatorIndex;
        animation.m_DestinationLocator = locator;
        // Without a given source, the object's current locator is used and is then looked up the
        // same way for its type and id.
        animation.m_SourceLocator = (sourceLocator != null) ? sourceLocator : animateObject.GetCurrentLocator();
        FindLocatorKey(animation.m_SourceLocator, out animation.m_SourceLocatorIndex, out animation.m_SourceLocatorInstanceID);
        animation.m_Delay = delay;

        // The locator gets this manager only if it has none; one already tied to another manager
        // keeps it.
        if (locator.GetAnimationManager() == null)
        {
            locator.SetAnimationManager(this);
        }

        StopAnimation(animateObject);
        BeginAnimation(animation);
        return true;
    }

    // flies to the given placeholder; the locator the placeholder sits in (if any) is the destination locator
    public bool StartAnimationToPlaceholder(AnimateObject animateObject, GameObject placeholder, int destinationLocatorIndex, int destinationLocatorInstanceID, float delay, int animationHint)
    {
        if (animateObject == null || placeholder == null)
        {
            return false;
        }

        Animation animation = new Animation();
        animation.m_Entry = new AnimationEntry();
        animation.m_Entry.m_AnimateObject = animateObject;
        animation.m_Entry.m_AnimationHint = animationHint;
        animation.m_Entry.m_DestinationLocatorInstanceID = destinationLocatorInstanceID;
        animation.m_DestinationLocatorIndex = destinationLocatorIndex;
        // This is the placeholder's parent if that carries an AnimationLocator; otherwise it is
        // null, and arrival leaves the object's current locator unchanged.
        animation.m_DestinationLocator = (placeholder.transform.parent != null) ? placeholder.transform.parent.GetComponent<AnimationLocator>() : null;
        // Because this is set, BeginAnimation reserves nothing and ReachDestination leaves this
        // placeholder in place; EndAnimation destroys it after the end callbacks.
        animation.m_Destination = placeholder;
        animation.m_SourceLocator = animateObject.GetCurrentLocator();
        FindLocatorKey(animation.m_SourceLocator, out animation.m_SourceLocatorIndex, out animation.m_SourceLocatorInstanceID);
        animation.m_Delay = delay;

        StopAnimation(animateObject);
        BeginAnimation(animation);
        return true;
    }

    private Animation CreateAnimation(AnimateObject animateObject, int sourceLocatorIndex, int sourceLocatorInstanceID, int destinationLocatorIndex, int destinationLocatorInstanceID, int animationHint, float delay)
    {
        Animation animation = new Animation();
        animation.m_Entry = new AnimationEntry();
        animation.m_Entry.m_AnimateObject = animateObject;
        animation.m_Entry.m_AnimationHint = animationHint;
        animation.m_Entry.m_DestinationLocatorInstanceID = destinationLocatorInstanceID;
        animation.m_SourceLocatorIndex = sourceLocatorIndex;
        animation.m_SourceLocatorInstanceID = sourceLocatorInstanceID;
        animation.m_DestinationLocatorIndex = destinationLocatorIndex;
        animation.m_Delay = delay;
        return animation;
    }

    private void BeginAnimation(Animation animation)
    {
        AnimateObject animateObject = animation.m_Entry.m_AnimateObject;

        // locators of queued animations are looked up when they start
        if (animation.m_Destination == null && animation.m_DestinationLocator == null)
        {
            // Only CreateAnimation leaves both fields empty, so this path serves StartAnimation,
            // QueueAnimation and dequeued entries, whose callers checked that the destination
            // locator exists.
            animation.m_DestinationLocator = FindAnimationLocator(animation.m_DestinationLocatorIndex, animation.m_Entry.m_DestinationLocatorInstanceID);
            animation.m_SourceLocator = FindAnimationLocator(animation.m_SourceLocatorIndex, animation.m_SourceLocatorInstanceID);
            if (animation.m_SourceLocator == null)
            {
                // An unregistered source is not an error: the object's current locator is used
                // instead, while the callbacks still get the requested source type and id.
                animation.m_SourceLocator = animateObject.GetCurrentLocator();
            }
        }
        if (animation.m_Destination == null)
        {
            // Through ReservePlaceholder, a locator with an override keeps the place in the
            // override locator, but m_DestinationLocator stays the one asked for.
            animation.m_Destination = animation.m_DestinationLocator.ReservePlaceholder(animateObject);
            animation.m_bReservedPlaceholder = true;
        }

        if (animateObject.GetAnimationManager() == null)
        {
            animateObject.SetAnimationManager(this);
        }

        // CardManager creates cards inactive, so their first flight is what shows them.
        animateObject.gameObject.SetActive(true);
        if (m_DefaultAnimationLayer != null)
        {
            // worldPositionStays true keeps the object where it is on screen, so the flight starts
            // from its current spot.
            animateObject.transform.SetParent(m_DefaultAnimationLayer.transform, true);
        }
        animation.m_StartPosition = animateObject.transform.position;
        animation.m_Time = 0.0f;
        animation.m_bReachedDestination = false;

        // The animation is added before the callbacks run, so OnBeginAnimation and the callbacks
        // can already find it through GetCurrentAnimationEntry.
        m_Animations.Add(animation);

        animateObject.OnBeginAnimation(animation.m_SourceLocator, animation.m_DestinationLocator);
        foreach (Action<AnimateObject, int, int, int, int> callback in m_OnBeginAnimationCallbacks.ToArray())
        {
            callback(animateObject, animation.m_SourceLocatorIndex, animation.m_SourceLocatorInstanceID, animation.m_DestinationLocatorIndex, animation.m_Entry.m_DestinationLocatorInstanceID);
        }
    }

    // drops the object's animations without finishing them, and the place kept for it at their destination
    // (a return placeholder too: the object goes elsewhere)
    public void StopAnimation(AnimateObject animateObject)
    {
        // Queued ones go first, so nothing the object was waiting to do starts after this stop.
        m_QueuedAnimations.RemoveAll(a => a.m_Entry.m_AnimateObject == animateObject);

        Animation animation = GetAnimation(animateObject);
        if (animation != null)
        {
            m_Animations.Remove(animation);
            if (animation.m_Destination != null)
            {
                // Destroyed at once: this is a reserved placeholder not yet reached, or one given
                // to StartAnimationToPlaceholder, since after arrival a reserved one is already
                // gone.
                DestroyImmediate(animation.m_Destination);
            }
        }
    }

    /******************************************************************************/
    // Running animations

    void Update()
    {
        // A snapshot is walked because arrival and end callbacks may start, stop or end
        // animations; the Contains check skips any animation removed earlier in this frame.
        foreach (Animation animation in m_Animations.ToArray())
        {
            if (!m_Animations.Contains(animation))
            {
                continue;
            }

            AnimateObject animateObject = animation.m_Entry.m_AnimateObject;
            // Unity's null test is also true for a destroyed object, whose animation is dropped
            // with no callbacks.
            if (animateObject == null)
            {
                m_Animations.Remove(animation);
                if (animation.m_Destination != null)
                {
                    DestroyImmediate(animation.m_Destination);
                }
                continue;
            }

            animation.m_Time += Time.deltaTime;

            if (!animation.m_bReachedDestination)
            {
                // Fraction of the flight done, clamped to 1. With m_AnimationTime 0.25 and 0.1 s
                // elapsed, t is 0.4 and the object sits 40% of the way from its start to the
                // placeholder.
                float t = (m_AnimationTime > 0.0f) ? Mathf.Min(animation.m_Time / m_AnimationTime, 1.0f) : 1.0f;
                // Without a placeholder nothing is moved, but the flight time still has to pass
                // before arrival.
                if (animation.m_Destination != null)
                {
                    Vector3 from = animation.m_StartPosition;
                    // The destination is read each frame, so the object follows a placeholder that
                    // moves.
                    Vector3 to = animation.m_Destination.transform.position;
                    animateObject.transform.position = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
                }
                if (t < 1.0f)
                {
                    continue;
                }

                ReachDestination(animation);
                // The overshoot is kept as waiting time: if a frame brings m_Time to 0.27 with a
                // 0.25 flight, 0.02 counts toward the delay, and with delay 0 the animation ends
                // in this same frame.
                animation.m_Time -= m_AnimationTime;
            }

            if (animation.m_bReachedDestination && animation.m_Time >= animation.m_Delay)
            {
                EndAnimation(animation);
            }
        }
    }

    /// <summary>
    /// Runs once per animation, when the flight time is up.
    /// </summary>
    private void ReachDestination(Animation animation)
    {
        AnimateObject animateObject = animation.m_Entry.m_AnimateObject;
        animation.m_bReachedDestination = true;

        // the object takes the place kept for it
        GameObject placeholder = animation.m_Destination;
        if (placeholder != null)
        {
            // The index is read before the object joins that parent; inserting the object there
            // pushes the placeholder one place later, so the object takes its slot in the sibling
            // order.
            int siblingIndex = placeholder.transform.GetSiblingIndex();
            // Local values are kept here, and the world position is then set from the placeholder.
            animateObject.transform.SetParent(placeholder.transform.parent, false);
            animateObject.transform.SetSiblingIndex(siblingIndex);
            animateObject.transform.position = placeholder.transform.position;

            if (animation.m_bReservedPlaceholder)
            {
                // DestroyImmediate removes the placeholder from the hierarchy now, where Destroy
                // would wait until the end of the frame. Clearing m_Destination keeps EndAnimation
                // and StopAnimation from destroying it again.
                DestroyImmediate(placeholder);
                animation.m_Destination = null;
            }
        }
        if (animation.m_DestinationLocator != null)
        {
            animateObject.SetCurrentLocator(animation.m_DestinationLocator);
        }

        animateObject.OnReachDestination(animation.m_SourceLocator, animation.m_DestinationLocator);
    }

    private void EndAnimation(Animation animation)
    {
        AnimateObject animateObject = animation.m_Entry.m_AnimateObject;

        // the entry stays current while the end callbacks run
        animateObject.OnEndAnimation(animation.m_SourceLocator, animation.m_DestinationLocator);
        foreach (Action<AnimateObject, int, int, int, int> callback in m_OnEndAnimationCallbacks.ToArray())
        {
            callback(animateObject, animation.m_SourceLocatorIndex, animation.m_SourceLocatorInstanceID, animation.m_DestinationLocatorIndex, animation.m_Entry.m_DestinationLocatorInstanceID);
        }

        // Remove also fails if a callback stopped the object's animation.
        if (!m_Animations.Remove(animation))
        {
            return;  // a callback started another animation for the object
        }
        // This is still set only for a placeholder given to StartAnimationToPlaceholder, since a
        // reserved one was destroyed on arrival.
        if (animation.m_Destination != null)
        {
            DestroyImmediate(animation.m_Destination);
        }

        // Checked after the callbacks, which may have destroyed the object.
        if (animateObject == null)
        {
            return;
        }
        if (animateObject.GetDestroyAfterAnimation())
        {
            // The object's queued animations are dropped with it; Destroy takes effect at the end
            // of the frame.
            m_QueuedAnimations.RemoveAll(a => a.m_Entry.m_AnimateObject == animateObject);
            Destroy(animateObject.gameObject);
            return;
        }

        // The next animation is the earliest one queued for this object.
        Animation next = m_QueuedAnimations.Find(a => a.m_Entry.m_AnimateObject == animateObject);
        if (next != null)
        {
            // It leaves the queue even when its destination locator is gone; in that case it is
            // dropped and nothing starts now.
            m_QueuedAnimations.Remove(next);
            if (FindAnimationLocator(next.m_DestinationLocatorIndex, next.m_Entry.m_DestinationLocatorInstanceID) != null)
            {
                BeginAnimation(next);
            }
        }
    }

    private Animation GetAnimation(AnimateObject animateObject)
    {
        return m_Animations.Find(a => a.m_Entry.m_AnimateObject == animateObject);
    }

    /******************************************************************************/
    // Queries

    public AnimationEntry GetCurrentAnimationEntry(AnimateObject animateObject)
    {
        Animation animation = GetAnimation(animateObject);
        return (animation != null) ? animation.m_Entry : null;
    }

    /// <summary>
    /// Only running animations count, and the instance id must match exactly, with no id-0 fallback
    /// here.
    /// </summary>
    public List<AnimationEntry> GetCurrentAnimationEntriesToDestination(int destinationLocatorIndex, int destinationLocatorInstanceID)
    {
        List<AnimationEntry> entries = new List<AnimationEntry>();
        foreach (Animation animation in m_Animations)
        {
            if (animation.m_DestinationLocatorIndex == destinationLocatorIndex && animation.m_Entry.m_DestinationLocatorInstanceID == destinationLocatorInstanceID)
            {
                entries.Add(animation.m_Entry);
            }
        }
        return entries;
    }

    /// <summary>
    /// Public form for ushort types; the int overload does the work.
    /// </summary>
    public bool IsAnimationToDestination(ushort destinationLocatorIndex)
    {
        return IsAnimationToDestination((int)destinationLocatorIndex);
    }

    private bool IsAnimationToDestination(int destinationLocatorIndex)
    {
        // Matches any instance id of the type, and counts queued animations as well as running
        // ones.
        return m_Animations.Exists(a => a.m_DestinationLocatorIndex == destinationLocatorIndex) ||
            m_QueuedAnimations.Exists(a => a.m_DestinationLocatorIndex == destinationLocatorIndex);
    }

    // the game waits until nothing is on its way to that locator type
    public void AddWaitForDestination(int destinationLocatorIndex)
    {
        // A type is listed once however often it is added.
        if (!m_WaitForDestinations.Contains(destinationLocatorIndex))
        {
            m_WaitForDestinations.Add(destinationLocatorIndex);
        }
    }

    public bool PauseForAnimationManager()
    {
        // Types nothing is headed to are dropped from the list, so a wait ends for good once it
        // clears. For example, adding type 15 while a card flies there gives true on each call
        // until that animation ends, then false, and the type must be added again to wait once
        // more.
        m_WaitForDestinations.RemoveAll(destination => !IsAnimationToDestination(destination));
        return m_WaitForDestinations.Count > 0;
    }

    // an animation started here with IGNORE_MATCHING_ENTRIES already shows the engine's matching one
    public bool IgnoreMatchingAnimationEntry(int destinationLocatorIndex, int destinationLocatorInstanceID)
    {
        foreach (Animation animation in m_Animations)
        {
            // Takes the first unmatched running animation to exactly this type and id whose hint
            // has the 0x10000 bit, so a hint of 0x10001 qualifies. Marking it matched means each
            // such animation answers true for one call only.
            if (!animation.m_bMatched &&
                animation.m_DestinationLocatorIndex == destinationLocatorIndex &&
                animation.m_Entry.m_DestinationLocatorInstanceID == destinationLocatorInstanceID &&
                (animation.m_Entry.m_AnimationHint & (int)AnimationEntry.EAnimationHint.IGNORE_MATCHING_ENTRIES) != 0)
            {
                animation.m_bMatched = true;
                return true;
            }
        }
        return false;
    }
}
