using UnityEngine;

public class TGTile : MonoBehaviour {

    public SpriteRenderer spriteRenderer;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Sorting follows the iso depth every frame, so draw order tracks movement.
        int newSortDegree = GetComponent<IsoObject>().Depth;
        spriteRenderer.sortingOrder = newSortDegree;
	}
}
