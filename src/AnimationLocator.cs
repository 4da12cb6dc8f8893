using UnityEngine;

// A place animate objects are put in and fly to (a tray, a headline slot, a popup's card slot, ...)
public class AnimationLocator : MonoBehaviour
{
    public AnimationLocator m_OverridePlaceLocator;

    private AnimationManager m_AnimationManager;

    public void SetAnimationManager(AnimationManager animationManager)
    {
        m_AnimationManager = animationManager;
    }

    public AnimationManager GetAnimationManager()
    {
        return m_AnimationManager;
    }

    public virtual void PlaceAnimateObject(AnimateObject animate_object, bool bSetPosition = false, bool bSetRotation = false, bool bIgnoreOverride = false)
    {
        if ((m_OverridePlaceLocator != null) && !bIgnoreOverride)
        {
            m_OverridePlaceLocator.PlaceAnimateObject(animate_object, bSetPosition, true, false);
        }
        else if (animate_object != null)
        {
            animate_object.PlaceOnAnimationLocator(this, bSetPosition, bSetRotation, -1);
        }
    }

    // keeps the place of an object that is on its way here
    public GameObject ReservePlaceholder(AnimateObject animate_object)
    {
        if (m_OverridePlaceLocator != null)
        {
            return m_OverridePlaceLocator.ReservePlaceholder(animate_object);
        }

        GameObject placeholder = animate_object.GetPlaceholder(true);
        SetPlaceholderParent(placeholder);
        return placeholder;
    }

    protected virtual void SetPlaceholderParent(GameObject placeholder)
    {
        if (placeholder == null)
        {
            return;
        }

        placeholder.transform.SetParent(transform, false);
        placeholder.transform.position = transform.position;
    }
}
