using UnityEngine;
using DG.Tweening;

public class TGCharacter : MonoBehaviour
{
    public Transform dropStencilPrefab;
	public Material dropMat;
	public Material defaultSpriteMat;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	

	public void DropIntoWater()
	{
	}
}
