/*
 * Drives a UI panel whose open state is the Animator bool "IsOpen". The panel accepts input and
 * blocks raycasts only while the animator's base layer is in the "Open" state.
 */
using UnityEngine;

public class Menu : MonoBehaviour {
	private Animator _animator;
	private CanvasGroup _canvasGroup;

	public bool IsOpen
	{
		get { return _animator.GetBool("IsOpen"); }
		set { _animator.SetBool("IsOpen", value); }
	}

	public void Awake () 
	{
        _animator = GetComponent<Animator>();
        _canvasGroup = GetComponent<CanvasGroup>();
        RectTransform rectTransform = GetComponent<RectTransform>();
        // Zero offsets put the panel's edges exactly on its anchors.
        rectTransform.offsetMax = rectTransform.offsetMin = new Vector2(0, 0);
	}

    public void Update()
    {
        if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Open"))
        {
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;
        }
        else
        {
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;
        }
    }
}
