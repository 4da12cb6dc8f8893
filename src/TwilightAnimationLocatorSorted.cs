/*
 * Keeps the children of this locator in an order defined by a caller-supplied comparison: a binary
 * search over the current child transforms picks the sibling index where a new placeholder or
 * animated object belongs. Until a compare function is set, the search returns -1, so a
 * placeholder keeps the position reparenting gives it and -1 is passed on to
 * PlaceOnAnimationLocator unchanged.
 */
using UnityEngine;

public class TwilightAnimationLocatorSorted : TwilightAnimationLocator
{
	public delegate int SortCompareFunction(Transform a, Transform b);

	SortCompareFunction m_SortCompareFunction;

	/******************************************************************************/
	// SetSortCompateFunction
	public void SetSortCompateFunction(SortCompareFunction func)
	{
		m_SortCompareFunction = func;
	}

	/******************************************************************************/
	// CalculateInsertSiblingIndex
	private int CalculateInsertSiblingIndex(GameObject insert)
	{
		if (m_SortCompareFunction == null)
		{
			return -1;
		}

		Transform insertTransform = insert.transform;

		// Sorted insert
		int rowcount = transform.childCount;
		int lowerBound = 0;
		int upperBound = rowcount;

		// Finds the first child that sorts after the new one, so equal items go after existing
		// ones; with keys 1,3,3,5 and a new 3, the probes land on index 2 then 3 and the result is
		// 3. The existing children must already be in this order.
		while (lowerBound != upperBound)
		{
			int distance = (upperBound - lowerBound) / 2;
			int index = lowerBound + distance;
			Transform indexTransform = transform.GetChild(index);

			if (m_SortCompareFunction(insertTransform, indexTransform) < 0)
			{
				upperBound = index;
			}
			else
			{
				lowerBound = index + 1;
			}
		}
		return lowerBound;
	}

	/******************************************************************************/
	// SetPlaceholderParent
	protected override void SetPlaceholderParent(GameObject placeholder)
	{
		if (placeholder == null)
		{
			return;
		}

		int siblingIndex = CalculateInsertSiblingIndex(placeholder);

		placeholder.transform.SetParent(transform, false);

		if (siblingIndex >= 0)
		{
			placeholder.transform.SetSiblingIndex(siblingIndex);
		}

		placeholder.transform.position = transform.position;
	}

	/******************************************************************************/
	// PlaceAnimateObject
	public override void PlaceAnimateObject(AnimateObject animate_object, bool bSetPosition = false, bool bSetRotation = false, bool bIgnoreOverride = false)
	{
		// An override locator takes the object unless bIgnoreOverride is set; this call forwards
		// rotation as true and does not skip the override's own override.
		if ((m_OverridePlaceLocator != null) && !bIgnoreOverride)
		{
			m_OverridePlaceLocator.PlaceAnimateObject(animate_object, bSetPosition, true, false);
		}
		else if (animate_object != null)
		{
			int siblingIndex = CalculateInsertSiblingIndex(animate_object.gameObject);

			animate_object.PlaceOnAnimationLocator(this, bSetPosition, bSetRotation, siblingIndex);
		}
	}
}
