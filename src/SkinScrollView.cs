/*
 * Runs a carousel of four child groups that drag gestures rotate through fixed slots. Awake
 * records each child's starting position, scale and alpha as the slot layout. From then on,
 * m_UIStart says which group sits in slot 0 and m_SceneStart which logical group is current. Each
 * LateUpdate reads mouse input and turns a released vertical drag into MoveOneTick, or a
 * horizontal one into the current group's own MoveOneTick. It then advances any running slide:
 * MoveOneTick shifts the indices, _OnFillUI starts the timer and sends active/inactive messages,
 * and _OnItemsMove blends every group between neighbouring slots until the timer runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class SkinScrollView : MonoBehaviour
{
	[SerializeField]
	private SkinScrollView.enumCDScrollType m_ScrollType;

	[SerializeField]
	private SkinScrollViewGroup[] m_listView;

	[SerializeField]
	private GameObject m_ActiveReceiver;

	private const int MAX_COUNT = 5;

	/// <summary>
	/// Number of logical items; at 0 or 1, LateUpdate skips input and animation entirely, and
	/// OnReset sets it to 0.
	/// </summary>
	private int m_totalItemCnt;

	/// <summary>
	/// Slot layout indexed by slot, not by group, so groups can move between entries while the
	/// entries stay fixed.
	/// </summary>
	[SerializeField]
	private SkinScrollView.stTransOrg[] m_listTransOrg;

	/// <summary>
	/// Index of the group currently occupying slot 0; slot i holds group (m_UIStart + i) % 4.
	/// </summary>
	[SerializeField]
	private int m_UIStart;

	[SerializeField]
	private int m_SceneStart;

	/// <summary>
	/// Slot treated as the centre; with four groups (4 - 1) / 2 gives 1.
	/// </summary>
	[SerializeField]
	private int m_HalfOffset;

	/// <summary>
	/// Used as the slide duration in seconds: progress is elapsed time divided by this value.
	/// </summary>
	[SerializeField]
	private float m_fMoveSpeed = 0.25f;

	[SerializeField]
	private bool m_bClkingInside;

	/// <summary>
	/// Largest signed drag distance seen per axis since the press began, kept separately for x and
	/// y.
	/// </summary>
	[SerializeField]
	private Vector2 m_MaxOffset;

	[SerializeField]
	private Vector2 m_ClkPos;

	[SerializeField]
	private bool m_bMoveLower;

	/// <summary>
	/// -1 while idle and 0 or more as seconds elapsed during a slide; MoveOneTick refuses to move
	/// while it lies between -0.5 and 1.
	/// </summary>
	[SerializeField]
	private float m_MoveTimeLabor;

	[SerializeField]
	private bool m_bPressFlag;

	private void Awake()
	{
		this.m_ActiveReceiver = base.gameObject;
		this.m_listView = new SkinScrollViewGroup[4];
		for (int i = 0; i < 4; i++)
		{
			// Expects children named Group0 to Group3, each with a SkinScrollViewGroup; Awake
			// fails if one is absent.
			this.m_listView[i] = base.transform.Find("Group" + i).GetComponent<SkinScrollViewGroup>();
		}
		this.m_HalfOffset = (this.m_listView.Length - 1) / 2;
		this.m_listTransOrg = new SkinScrollView.stTransOrg[this.m_listView.Length];
		for (int j = 0; j < this.m_listView.Length; j++)
		{
			SkinScrollView.stTransOrg org = new SkinScrollView.stTransOrg();
			SkinScrollViewGroup group = this.m_listView[j];
			org._position = new Vector3(group.transform.localPosition.x, group.transform.localPosition.y, group.transform.localPosition.z);
			org._scale = new Vector3(group.transform.localScale.x, group.transform.localScale.y, group.transform.localScale.z);
			org._alpha = group.GetComponent<CanvasGroup>().alpha;
			this.m_listTransOrg[j] = org;
		}
		// Init needs m_listView filled and m_listTransOrg captured first, so it must stay at the
		// end of Awake.
		this.Init(4);
	}

	private void LateUpdate()
	{
		if (this.m_totalItemCnt <= 1)
		{
			return;
		}
		this._OnCheckSlidItemsArea();
		this._OnItemsMove();
	}

	public void Init(int count)
	{
		this.m_totalItemCnt = count;
		this.m_bClkingInside = false;
		this.m_MaxOffset = Vector2.zero;
		this.m_ClkPos = Vector2.zero;
		this.m_MoveTimeLabor = -1f;
		this.m_bMoveLower = true;
		for (int i = 0; i < 3; i++)
		{
			if (this.m_listView.Length > i)
			{
				this.m_listView[i].gameObject.GetComponent<uiSkinGroup>().SetItem(i);
			}
		}
		int itemCount;
		if (this.m_totalItemCnt >= this.m_listView.Length)
		{
			itemCount = this.m_totalItemCnt;
		}
		else
		{
			itemCount = this.m_listView.Length;
		}
		// Gives the last two groups the last two item indices, so that moving lower wraps onto
		// them; group 2 is overwritten here. With count 4, group 2 gets 2 and group 3 gets 3.
		for (int j = 2; j > 0; j--)
		{
			this.m_listView[this.m_listView.Length - j].gameObject.GetComponent<uiSkinGroup>().SetItem(itemCount - j);
		}
		this._OnSetLogicActiveIndex(0);
	}

	public int GetActiveLogicIndex()
	{
		// Assumes four items per group: group 1 with inner index 2 gives 6.
		return this.m_SceneStart * 4 + this.m_listView[this.m_SceneStart].GetActiveLogicIndex();
	}

	public bool MoveOneTick(bool bLower)
	{
		// Blocks a new move while a slide is running, so the indices cannot change mid-animation.
		if (1f > this.m_MoveTimeLabor && -0.5f < this.m_MoveTimeLabor)
		{
			return false;
		}
		int uiStart = this.m_UIStart;
		int sceneStart = this.m_SceneStart;
		this.m_bMoveLower = bLower;
		int itemCount;
		if (this.m_totalItemCnt >= this.m_listView.Length)
		{
			itemCount = this.m_totalItemCnt;
		}
		else
		{
			itemCount = this.m_listView.Length;
		}
		if (this.m_bMoveLower)
		{
			// Adding Length before the modulo keeps the result non-negative: from 0 this gives 3.
			uiStart = (uiStart - 1 + this.m_listView.Length) % this.m_listView.Length;
			sceneStart = (sceneStart - 1 + itemCount) % itemCount;
		}
		else
		{
			uiStart = (uiStart + 1) % this.m_listView.Length;
			sceneStart = (sceneStart + 1) % itemCount;
		}
		// With fewer items than groups, a step landing past the last item is refused. For example,
		// with 2 items, a lower step from 0 wraps to 3, so nothing moves.
		if (this.m_totalItemCnt < this.m_listView.Length && sceneStart >= this.m_totalItemCnt)
		{
			return false;
		}
		this.m_UIStart = uiStart;
		this.m_SceneStart = sceneStart;
		Debug.Log(string.Format("update Data  : uistart= {0}, sceneStart={1} ", this.m_UIStart, this.m_SceneStart));
		this._OnFillUI();
		return true;
	}

	public void OnReset()
	{
		for (int i = 0; i < this.m_listView.Length; i++)
		{
			this.m_listView[i].transform.localPosition = this.m_listTransOrg[i]._position;
			this.m_listView[i].transform.localScale = this.m_listTransOrg[i]._scale;
			this.m_listView[i].GetComponent<CanvasGroup>().alpha = this.m_listTransOrg[i]._alpha;
		}
		this.m_bPressFlag = false;
		this.m_UIStart = 0;
		this.m_SceneStart = 0;
		// A count of 0 makes LateUpdate return early until Init is called again.
		this.m_totalItemCnt = 0;
	}

	public Transform GetCardItem(int _idx)
	{
		if (this.m_listView != null && 0 <= _idx && _idx < this.m_listView.Length)
		{
			return this.m_listView[_idx].transform;
		}
		return null;
	}

	public void MoveByIndex(int index)
	{
		// Splits a flat index into group and inner item, four per group: 6 gives group 1, item 2.
		int groupIndex = index / 4;
		int itemIndex = index % 4;
		this.m_SceneStart = groupIndex;
		this.m_UIStart = groupIndex;
		for (int i = 0; i < this.m_listView.Length; i++)
		{
			SkinScrollView.stTransOrg org = this.m_listTransOrg[i];
			int viewIndex = (this.m_UIStart + i) % this.m_listView.Length;
			Component item = this.m_listView[viewIndex];
			// Snaps without animating; positions are rounded to whole units, as at the end of a
			// slide.
			item.transform.localPosition = new Vector3(Mathf.Round(org._position.x), Mathf.Round(org._position.y), org._position.z);
			item.transform.localScale = new Vector3(org._scale.x, org._scale.y, org._scale.z);
			item.GetComponent<CanvasGroup>().alpha = org._alpha;
		}
		this.m_listView[this.m_SceneStart].MoveByIndex(itemIndex);
	}

	private void _OnItemsMove()
	{
		if (-0.5f > this.m_MoveTimeLabor)
		{
			return;
		}
		bool finished = false;
		// Slot j receives the group that was in the neighbouring slot before the index shift, so
		// each group glides from its old slot into its new one.
		this.m_MoveTimeLabor += Time.deltaTime;
		float progress = this.m_MoveTimeLabor / this.m_fMoveSpeed;
		if (1f <= progress)
		{
			progress = 1f;
			this.m_MoveTimeLabor = -1f;
			finished = true;
		}
		if (finished)
		{
			for (int i = 0; i < this.m_listView.Length; i++)
			{
				SkinScrollView.stTransOrg org = this.m_listTransOrg[i];
				int viewIndex = (this.m_UIStart + i) % this.m_listView.Length;
				Component item = this.m_listView[viewIndex];
				item.transform.localPosition = new Vector3(Mathf.Round(org._position.x), Mathf.Round(org._position.y), org._position.z);
				item.transform.localScale = new Vector3(org._scale.x, org._scale.y, org._scale.z);
				item.GetComponent<CanvasGroup>().alpha = org._alpha;
			}
			return;
		}
		for (int j = 0; j < this.m_listView.Length; j++)
		{
			int fromIndex = j;
			if (this.m_bMoveLower)
			{
				// When moving lower, m_UIStart was decremented, so the group now in slot j came
				// from slot j - 1; moving the other way, it came from j + 1.
				fromIndex = (fromIndex - 1 + this.m_listView.Length) % this.m_listView.Length;
			}
			else
			{
				fromIndex = (fromIndex + 1) % this.m_listView.Length;
			}
			SkinScrollView.stTransOrg from = this.m_listTransOrg[fromIndex];
			SkinScrollView.stTransOrg to = this.m_listTransOrg[j];
			int viewIndex = (this.m_UIStart + j) % this.m_listView.Length;
			Component item = this.m_listView[viewIndex];
			Vector3 localPosition = Vector3.Lerp(from._position, to._position, progress);
			// z is taken from the destination slot rather than interpolated, and x and y are
			// rounded to whole units.
			localPosition.z = to._position.z;
			localPosition.x = Mathf.Round(localPosition.x);
			localPosition.y = Mathf.Round(localPosition.y);
			item.transform.localPosition = localPosition;
			item.transform.localScale = Vector3.Lerp(from._scale, to._scale, progress);
			item.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(from._alpha, to._alpha, progress);
		}
	}

	private void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			// Only the press edge matters; the flag is consumed on the next _OnCheckSlidItemsArea
			// call.
			this.m_bPressFlag = true;
		}
	}

	private void _OnCheckSlidItemsArea()
	{
		Vector2 pointerPos = Vector2.zero;
		bool pressing = false;
		if (Input.GetMouseButtonDown(0))
		{
			pressing = true;
			pointerPos = Input.mousePosition;
			this.m_bPressFlag = true;
		}
		if (Input.GetMouseButton(0))
		{
			pointerPos = Input.mousePosition;
			pressing = true;
		}
		if (Input.GetMouseButtonUp(0))
		{
			pressing = false;
		}
		// The press frame only records the start point and clears the offset; measuring begins on
		// the following frames.
		if (this.m_bPressFlag)
		{
			this.m_bPressFlag = false;
			this.m_bClkingInside = true;
			this.m_bClkingInside = true;
			this.m_ClkPos = pointerPos;
			this.m_MaxOffset = Vector2.zero;
			return;
		}
		if (this.m_bClkingInside && !pressing)
		{
			this.m_bClkingInside = pressing;
			// The larger absolute offset picks the axis; a tie goes to the vertical branch. A drag
			// of (10, -45) is vertical, reaches the 30-unit threshold, and calls
			// MoveOneTick(true).
			if (Mathf.Abs(this.m_MaxOffset.x) > Mathf.Abs(this.m_MaxOffset.y))
			{
				if (30f <= Mathf.Abs(this.m_MaxOffset.x))
				{
					// Horizontal swipes are handed to the group in slot 0, with a positive
					// (rightward) offset passed as true.
					this.m_listView[this.m_UIStart].MoveOneTick(0f < this.m_MaxOffset.x);
				}
			}
			else if (30f <= Mathf.Abs(this.m_MaxOffset.y))
			{
				this.MoveOneTick(!(0f < this.m_MaxOffset.y));
			}
			this.m_MaxOffset.x = 0f;
			this.m_MaxOffset.y = 0f;
			return;
		}
		if (pressing && this.m_bClkingInside)
		{
			float deltaX = pointerPos.x - this.m_ClkPos.x;
			float deltaY = pointerPos.y - this.m_ClkPos.y;
			// Keeps the signed delta with the largest magnitude, so a drag that overshoots and
			// comes back still counts its peak.
			this.m_MaxOffset.x = ((Mathf.Abs(this.m_MaxOffset.x) < Mathf.Abs(deltaX)) ? deltaX : this.m_MaxOffset.x);
			this.m_MaxOffset.y = ((Mathf.Abs(this.m_MaxOffset.y) < Mathf.Abs(deltaY)) ? deltaY : this.m_MaxOffset.y);
		}
	}

	private void _OnSetLogicActiveIndex(int index)
	{
		if (null != this.m_ActiveReceiver)
		{
			// DontRequireReceiver means that no error is raised if no component handles the
			// message.
			this.m_ActiveReceiver.SendMessage("OnCDScrollSetActive", index, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void _OnFillUI()
	{
		this.m_MoveTimeLabor = 0f;
		this._OnSetLogicActiveIndex(this.m_SceneStart);
		// The centre group is the one sitting in slot m_HalfOffset. For example, with m_UIStart 3,
		// (3 + 1 + 4) % 4 gives group 0.
		int centerIndex = (this.m_UIStart + this.m_HalfOffset + this.m_listTransOrg.Length) % this.m_listTransOrg.Length;
		for (int i = 0; i < this.m_listView.Length; i++)
		{
			// Visits every group exactly once; only the centre group receives OnActive.
			int viewIndex = (this.m_UIStart + i) % this.m_listTransOrg.Length;
			if (viewIndex == centerIndex)
			{
				this.m_listView[viewIndex].transform.SendMessage("OnActive", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				this.m_listView[viewIndex].transform.SendMessage("OnDisactive", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	[Serializable]
	private class stTransOrg
	{
		public Vector3 _position;

		public Vector3 _scale;

		public float _alpha;
	}

	public enum enumCDScrollType
	{
		enumCDScrollType_Horizontal,
		enumCDScrollType_Vertical
	}
}
