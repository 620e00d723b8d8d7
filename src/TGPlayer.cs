/*
 * Drives an isometric character sprite. Each frame it derives a draw depth from its position
 * relative to the controller's player target and copies that depth to the body and shadow sorting
 * orders. Moves run as coroutines: each waits for the previous move tween, flips and hops the
 * body, then tweens the IsoObject position at distance divided by speed. The fatal move blocks
 * input, sinks the body behind the last tile, raises a grave and calls GameOver. PlayerRelife
 * bounces the character back onto a tile and re-enables movement.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


public class TGPlayer : MonoBehaviour
{
	public IsoObject isoObject;
	/// <summary>
	/// Last tween started by IEMovePos. Both move coroutines poll it, so a queued move begins only
	/// after the previous one stops playing.
	/// </summary>
	Tween moveTween;
	/// <summary>
	/// Position PlayerRelife returns to. The fatal move sets it to where that move started.
	/// </summary>
	public Vector3 lastPos;
	/// <summary>
	/// Every TGPlayer's Update reads the controller player's targetPos as its depth reference
	/// point.
	/// </summary>
	public Vector3 targetPos;
	public Vector3 targetAvailabePos;
	public SpriteRenderer body;
	public SpriteRenderer shadow;

	public Transform hpOutGravePrefab;
	public Transform moveOutGravePrefab;
	public Transform moveOutGraveDustPrefab;
	public Transform stepDustPrefab;

	public bool canMove = true;

	/// <summary>
	/// While true, Update uses the sinking depth formula instead of the height-based one.
	/// </summary>
	public bool isDropingToDown=false;

	public int playerIndex = 0;

	public Transform dropStencilInstance;

	private float jumpY = 0.2f;

	// Use this for initialization
	void Awake()
	{
		isoObject = GetComponent<IsoObject>();
	}
	

	
	// Use this for initialization
	void Start()
	{
	}

	
	
	// Update is called once per frame
	void Update()
	{
//  可见性判断
		Bounds cambound=ROHelper.ViewPortInCamWorldBounds(null);

		// The reference point sits 30 units below the target on both axes, so depth measures
		// distance from behind the player.
		Vector2 mincamOffset=new Vector2(TGGameController.GetInstance().player.targetPos.x-30,TGGameController.GetInstance().player.targetPos.y-30);
		Rect a=new Rect();
		// The camera bounds are padded by 10 units on each side. Sprites outside them keep their
		// old Depth, although the sorting orders are still copied.
		a.min=new Vector2(cambound.min.x-10,cambound.min.y-10);
		a.max=new Vector2(cambound.max.x+10,cambound.max.y+10);
		SpriteRenderer sprend = this.GetComponent<SpriteRenderer>(); ;
		Rect b=new Rect(){min=new Vector2(sprend.bounds.min.x,sprend.bounds.min.y),max=new Vector2(sprend.bounds.max.x,sprend.bounds.max.y)};
		if(a.Overlaps(b)){

			int deltax=(int)this.isoObject.Position.x-(int)mincamOffset.x;
			int deltay=(int)this.isoObject.Position.y-(int)mincamOffset.y -10;
			// Squared distance from the reference, e.g. deltax 3 and deltay 4 give z 25. If either
			// delta is negative, z is negated.
			int z=deltax*deltax+deltay*deltay;
			if(deltax<0||deltay<0){
				z=-z;
			}
			int index=(int)this.isoObject.Position.z;
			if(this.GetComponent<TGMonster>()){
				index=1;
			}
			if(isDropingToDown)
			{
				this.isoObject.Depth =-z-30;
			}
			else
			{
				// Each height step adds 1000. For example, height 1 with z 25 gives Depth -25+1001
				// = 976.
				this.isoObject.Depth =-z+(1000*index+1);//反方向计算。小的在前面。大的在后面。
			}
		}

		this.body.sortingOrder = this.isoObject.Depth;
		// The shadow is one order below the body, so it always draws beneath it.
		this.shadow.sortingOrder = this.isoObject.Depth-1;




	}

	
	public void MoveToPos(Vector3 v,float speed=8)
	{
		if(canMove==false)return;
		StartCoroutine(IEMovePos(v,speed));
	}

	public void MoveToPosAndDie(Vector3 v,float speed=8){
		// Clearing canMove first makes later MoveToPos and MoveToPosAndDie calls no-ops until
		// PlayerRelife restores it.
		if(canMove==false)return;

		canMove=false;
		StartCoroutine(IEMovePosAndDie(v,speed));
	}

	IEnumerator IEMovePosAndDie(Vector3 v,float speed){
		while(moveTween!=null&&moveTween.IsPlaying())
		{
			yield return new WaitForEndOfFrame();
		}

		ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.failClip,this.transform.position,0.3f);

		// The body faces the destination through the sign of its x scale, and its offset is
		// mirrored to match.
		if(v.x>isoObject.Position.x)
		{
			body.transform.localScale= new Vector3(-1,1,1);
			body.transform.localPosition= new Vector3(0.18f,-0.15f,0);
		}
		else
		{
			body.transform.localScale= new Vector3(1,1,1);
			body.transform.localPosition= new Vector3(-0.18f,-0.15f,0);
		}
		
		Sequence seq=DOTween.Sequence();
		seq.Append(body.transform.DOLocalMoveY(jumpY,0.1f));
		seq.Append(body.transform.DOLocalMoveY(-jumpY,0.05f));


		canMove = false;
		
		Vector3 original=isoObject.Position;
		float dis=Vector3.Distance(this.isoObject.Position,v);
		// For example, 2 units at the default speed of 8 takes 0.25 s.
		float time=dis/speed;

		// Captured before the drop changes depth, and later used as the grave child's sorting
		// order.
		int playerOrder=this.isoObject.Depth;
		yield return DOTween.To(()=> this.isoObject.Position, x=> this.isoObject.Position = x, v, time).SetEase(Ease.Linear).WaitForCompletion();

		Vector3 dropPos=v;
		// Lowering iso z by 5 makes the body sink through the floor.
		dropPos.z-=5;
			



		body.DOFade(0,0.3f).SetEase(Ease.InCirc);

		this.isoObject.autoDepth = false;
		// With autoDepth off, a depth just below the last tile and the FrontBlocks layer, the
		// sinking body draws behind that tile.
		this.isoObject.Depth = TGGameController.GetInstance().lastTile.GetComponent<IsoObject>().Depth - 1;
		this.body.sortingLayerName = "FrontBlocks";

		isDropingToDown = true;


		Sequence seq1=DOTween.Sequence();
		seq1.AppendInterval(0.2f);
		seq1.AppendCallback(delegate() {
		});





		yield return DOTween.To (()=> this.isoObject.Position, x=> this.isoObject.Position = x, dropPos, 0.6f).SetEase(Ease.InSine).WaitForCompletion();

		Transform outGrave=Instantiate(moveOutGravePrefab);
		outGrave.parent=this.transform.parent;
		SpriteRenderer sr=outGrave.GetComponent<SpriteRenderer>();
		sr.sortingLayerName = body.sortingLayerName;
		sr.sortingOrder = body.sortingOrder;
		// The grave starts 1.5 world units above the projected drop point, invisible, then fades
		// in while its iso z bounces up by 4.3.
		Vector3 graveStartPos=this.isoObject.isoProjection(dropPos);
		graveStartPos.y+=1.5F;
		outGrave.position=graveStartPos;//坐标变量
		sr.color=new Color(1,1,1,0);
		sr.DOFade(1,0.3f);
		Vector3 graveEndPos=graveStartPos;
		graveEndPos.y+=1.7f;
		IsoObject outGraveIso=outGrave.GetComponent<IsoObject>();
		outGraveIso.Position=dropPos;
		Vector3 graveEndIsoPos=dropPos;
		graveEndIsoPos.z+=4.3f;

		Sequence ses=DOTween.Sequence();
		ses.AppendInterval(0.3f);
		ses.AppendCallback(delegate() {
		ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.tombClip,this.transform.position,1f);
		});

		DOTween.To (()=> outGraveIso.Position, x=> outGraveIso.Position = x, graveEndIsoPos, 0.6f).SetEase(Ease.OutBounce);
		Sequence seq2=DOTween.Sequence();
		seq2.AppendInterval(0.4f);
		seq2.AppendCallback(delegate() {
		outGraveIso.transform.GetChild(0).gameObject.SetActive(true);
		outGraveIso.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder=playerOrder;
		});

		TGGameController.GetInstance().lastGrave = outGrave;
		yield return new WaitForSeconds(0.3f);
		Transform dust=Instantiate(moveOutGraveDustPrefab);
		Vector3 dustPos=outGrave.position;
		dustPos.y+=0.5f;
		dust.position=dustPos;

		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(0.6f);
		
		// The fatal move starts at original, so relife returns the character to that spot after
		// roughly 1.4 s of effects.
		lastPos = original;
		TGGameController.GetInstance().GameOver();
	}

	public void PlayerRelife()
	{
		StartCoroutine(IEPlayerRelife());
	}

	//从坑里出来
	private IEnumerator IEPlayerRelife()
	{
		this.body.sortingLayerName = "Default";
		isDropingToDown=false;
		// When no tile exists at lastPos, the nearest reachable tile to the current position is
		// used. Because the comparison is strict, the first tile wins a tie.
		if(TGGameController.GetInstance().map.FindTileAt(lastPos)==null)
		{
			List<TGTile> tiles=TGGameController.GetInstance().map.GetAllCanReachTilesFromMap();
			
			float disx=int.MaxValue;
			Transform tf=null;
			foreach(var t in tiles)
			{
				
				float dis=Vector3.Distance(t.GetComponent<IsoObject>().Position,this.isoObject.Position);
				if(dis<disx)
				{
					tf=t.transform;
					disx=dis;
				}
			}
			
			lastPos=tf.GetComponent<IsoObject>().Position;
		}		
		
		// Height is forced to 1, and the character starts 20 above it so it can bounce down over
		// 0.6 s.
		lastPos.z=1;
		Vector3 overPos = lastPos;
		overPos.z += 20;
		this.isoObject.Position = overPos;
		
		
		targetPos=lastPos;
		yield return DOTween.To (()=> this.isoObject.Position, x=> this.isoObject.Position = x, lastPos, 0.6f).SetEase(Ease.OutBounce).WaitForCompletion();
		
		ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.jumpClip,Camera.main.transform.position,1f);

		// Movement is re-enabled only after the landing tween has completed.
		canMove = true;

	}


	public IEnumerator IEMovePos(Vector3 v, float speed)
	{
		while(moveTween!=null&&moveTween.IsPlaying())
		{
			yield return new WaitForEndOfFrame();
		}

		if(v.x>isoObject.Position.x)
		{
			body.transform.localScale= new Vector3(-1,1,1);
		}
		else
		{
			body.transform.localScale= new Vector3(1,1,1);
		}

		// Must run after the flip, because the offset depends on the sign of the x scale.
		UpdateBodyPos();

		Sequence seq=DOTween.Sequence();
		Vector3 ps=body.transform.localPosition;
		Vector3 psUp=ps;
		psUp.y+=jumpY;
		seq.Append(body.transform.DOLocalMove(psUp,0.1f));
		seq.Append(body.transform.DOLocalMove(ps,0.05f));

		Sequence seq2=DOTween.Sequence();
		seq2.Append(body.transform.DOScaleY(1.2f,0.1f));
		seq2.Append(body.transform.DOScaleY(1,0.05f));

		float dis=Vector3.Distance(this.isoObject.Position,v);
		float time=dis/speed;

		Transform dust=Instantiate(stepDustPrefab);
		Vector3 dustPos=transform.position;
		dustPos.y-=0.3f;
		dust.position=dustPos;


		// The tween is stored but not awaited, so the notification below fires when the move
		// starts, not when it arrives.
		moveTween=DOTween.To (()=> this.isoObject.Position, x=> this.isoObject.Position = x, v, time).SetEase(Ease.Linear);

		NotificationCenter.DefaultCenter.PostNotification(this,"playerPositionChangedAndStillAlive");
	}

	public void UpdateBodyPos(){
		// Uses the per-character offset. When flipped, x is forced positive; otherwise the offset
		// is used as stored.
		Vector3 targetRelativePosition=TGLogicManager.Instance.charInfos[playerIndex].bodyOffset;
		if( body.transform.localScale.x<0){
			targetRelativePosition.x=Mathf.Abs(targetRelativePosition.x);
			body.transform.localPosition=targetRelativePosition;
		}else{
			body.transform.localPosition=targetRelativePosition;
		}
	}

	/// <summary>
	/// Spawns the stencil at a small offset from the character and swaps the body to the drop
	/// material.
	/// </summary>
	public void CreateDropIntoWaterMask()
	{
		Vector3 pos=transform.position;
		pos.x+=0.1f;
		pos.y+=0.13f;
		dropStencilInstance=Instantiate(TGGameController.GetInstance().heroDropStencilPrefab,pos,Quaternion.identity);
		body.material = TGGameController.GetInstance().heroDropMat;
	}

	/// <summary>
	/// Expects CreateDropIntoWaterMask to have run, since it destroys that stencil instance.
	/// </summary>
	public void DismissDropIntoWaterMask()
	{
		body.material = TGGameController.GetInstance().defaultSpriteMat;
		Destroy(dropStencilInstance.gameObject);
		dropStencilInstance=null;
	}
}
