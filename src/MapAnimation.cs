using UnityEngine;

public struct MapAnimation
{
    public AnimateObject animate_object;
    public Transform destination_transform;
}
