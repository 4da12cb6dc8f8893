using UnityEngine;

// Stands in a locator for an AnimateObject that is flying there (or will return there)
public class AnimatePlaceholder : MonoBehaviour
{
    private AnimateObject m_Owner;

    public AnimateObject GetOwner()
    {
        return m_Owner;
    }

    public void SetOwner(AnimateObject owner)
    {
        m_Owner = owner;
    }
}
