using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Snaps a horizontal ScrollRect to the nearest child panel and highlights the centred one.
/// </summary>
public class ScrollRectSnap : MonoBehaviour
{
	private float[] points;
	public ScrollRect scroll;
	private bool LerpH;
	private float targetH;
	public int tarIndex;
	private bool isMovingByButton = false;
	
	private int lastIndex = -1;
	
	void Start()
	{
		scroll = gameObject.GetComponent<ScrollRect>();
		// Inertia is off so content stops when the drag ends and the snap lerp has sole control.
		scroll.inertia = false;
		int ct = scroll.content.childCount;//Number of panels
		points = new float[ct];//you can add more panels and this will handle it.   
		for( int i =0;i < ct; i++ )
		{
			Transform child = scroll.content.GetChild(i);
			// Negated so that putting the content at this x brings child i to the origin.
			points[i] = -child.localPosition.x ; //can change to y if scrolling vertically
		}

		// Starts on the saved character index; an index beyond the panel count would make DragEnd
		// throw.
		MoveTo(PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX, 0));
	}

	
	void Update()
	{
		if (LerpH) {//if I am lerping go to target
			//Mathf.Lerp takes 2 values a and b and moves a towards b at value t with time so imagine being at point a 
			//and the rubber band is pulling you towards b! c is your new a lol
			float c = Mathf.Lerp(scroll.content.transform.localPosition.x, targetH, 20f * scroll.elasticity * Time.deltaTime);
			Vector3 v =  scroll.content.transform.localPosition;
			v.x = c;
			scroll.content.localPosition = v;
			// Mathf.Approximately may never match during an exponential approach, so LerpH can
			// stay true until a drag clears it.
			if(Mathf.Approximately(scroll.content.transform.localPosition.x, targetH))EndLerp();
		}
		UpdateIndex();
		UpdateChildren();
	}
	
	
	public void SnapMoveToTarget ()
	{
		float temp = scroll.content.transform.localPosition.x;
		Vector3 u =  scroll.content.transform.localPosition;
		u.x = temp;
		scroll.content.localPosition = u;
	}
	
	public void EndLerp()
	{
		LerpH = false;
	}
	
	//here is where we take care of appearance so you can set just a wide range of options here and have it effect 
	//all children differently
	public void UpdateChildren()
	{
		// While dragging, the highlight follows the live content position, so it changes mid-drag,
		// not just after a snap; a button move keeps its chosen index.
		if (!isMovingByButton) tarIndex = FindNearest(scroll.content.transform.localPosition.x, points);
		
		int count = scroll.content.childCount;
		for(int i = 0; i < count; i++)
		{
			Transform child = scroll.content.GetChild(i);

			float scale = 0.7f;
			float alpha = 0.2f;
			if (i == tarIndex) {
				scale = 1f;
				alpha = 1f;
			}
			// Velocity is reset every frame, so SmoothDamp acts as a plain per-frame easing, not
			// true damping.
			float curV = 0.3f;
			if (!ROHelper.FloatsNearValue(scale, child.localScale.x, 0.03f)) {
				float x = Mathf.SmoothDamp(child.localScale.x, scale, ref curV, 0.1f);
				child.localScale = new Vector3(x, x, 1);
				
			} else {
				child.localScale = new Vector3(scale, scale, 1);
			}

			Image img = child.GetComponentInChildren<Image> ();
			float curV2 = 0.3f;
			Color tc = img.color;
			tc.a = Mathf.Min(1f, Mathf.SmoothDamp(tc.a, alpha, ref curV2, 0.3f));
			img.color = tc;
		}
	}
	
	public void DragEnd()
	{
		if(scroll.horizontal)//if I am horizontal
		{         
			// Button and MoveTo moves keep the chosen index; a finger drag snaps to the nearest
			// point.
			tarIndex = isMovingByButton ? tarIndex : FindNearest(scroll.content.transform.localPosition.x, points);
			targetH = points[tarIndex];
			LerpH = true;//lerp to target
		}  
	}
	
	public void OnDrag()
	{
		LerpH = false;
		isMovingByButton = false;
	}
	
	
	/// <summary>
	/// Returns 0 for an empty array; ties keep the lower index because the test is strict.
	/// </summary>
	private int FindNearest(float f, float[] array)
	{
		float distance = Mathf.Infinity;
		int output = 0;
		for(int index = 0; index < array.Length; index++)
		{ 
			if(Mathf.Abs(array[index] - f) < distance)
			{
				distance = Mathf.Abs(array[index] - f);
				output = index;
			}
		}
		return output;
	}

	public void MoveNext()
	{
		int count = scroll.content.childCount;
		if (tarIndex + 1 < count) {
			tarIndex++;
			isMovingByButton = true;
			DragEnd(); //trigger the lerp
		}
	}
	
	public void MovePrevious()
	{
		if (tarIndex - 1 > -1) {
			tarIndex--;
			isMovingByButton = true;
			DragEnd(); //trigger the lerp
		}
	}


	/// <summary>
	/// Posts once per index change, through NotificationCenter and SendMessageUpwards.
	/// </summary>
	public void UpdateIndex()
	{
		if (lastIndex != tarIndex) {
			lastIndex = tarIndex;
			Hashtable indexTable = new Hashtable();
			indexTable.Add("index", lastIndex);
			NotificationCenter.DefaultCenter.PostNotification (this, "REC_ScrollRectChangeToIndex", indexTable);
			SendMessageUpwards("REC_ScrollRectChangeToIndex", lastIndex);
		}
	}

	public void MoveTo(int index)
	{
		tarIndex = index;
		isMovingByButton = true;
		DragEnd(); //trigger the lerp
	}

}
