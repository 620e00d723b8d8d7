/*
 * Keeps child sprites layered with respect to the object's iso depth. Start records each child
 * renderer's authored sortingOrder as an offset, and Update sets each order to the depth plus that
 * offset.
 */
using UnityEngine;

using System.Collections.Generic;

public class TGSceneObject : MonoBehaviour {

    Dictionary<SpriteRenderer, int> childDict = new Dictionary<SpriteRenderer, int>();

	// Use this for initialization
	void Start () {
        SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in srs)
	    {
            // Only renderers present at Start are recorded, and the Update lookup needs every
            // current child to be among them.
            childDict.Add(sr, sr.sortingOrder);
	    }
	}
	
	// Update is called once per frame
	void Update () {
        SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in srs)
        {
            // Using the stored offset stops the order from growing each frame. For example, an
            // offset of 2 at depth 10 gives 12.
            sr.sortingOrder = GetComponent<IsoObject>().Depth + childDict[sr];
        }
	}
}
