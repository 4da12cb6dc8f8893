using UnityEngine;
using UnityEngine.UI;

public class MobileHideImageAndMask : MonoBehaviour
{
    public Image[] m_ImageObjects;
    public Mask[] m_MaskObjects;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(this);
    }
}
