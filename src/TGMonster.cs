/*
 * Drives one monster on an isometric tile map that hops toward the player, changes its face
 * sprite, and dies on contact with the player. Each frame, Update steps the monster one tile along
 * +x or +y when the player is close enough, checks whether the monster now shares the player's
 * target tile, and keeps sprite sorting and shadow offset in line with the iso depth. Moves are
 * queued through IEMovePos, so a new step starts only after the previous position tween finishes.
 * ShowAtPos drops the monster in from above and sets isAlive, which Update requires before it
 * moves the monster or checks for contact. A notification from the player can also fade out and
 * destroy monsters that are too far away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ProD;

public class TGMonster : MonoBehaviour {

	public bool isAlive;
	/// <summary>
	/// Seconds since the last step attempt; it is reset whenever it passes targetMoveDuration,
	/// whether or not a free tile was found.
	/// </summary>
	private float currentMoveDuration;
	public float targetMoveDuration = 2f;
	public IsoObject isoObject;
	/// <summary>
	/// Position tween of the step in progress; IEMovePos polls it so that steps never overlap.
	/// </summary>
	private Tween moveTween;
	public Transform deadEffect;
	public SpriteRenderer body;

	public Sprite faceTypeShock;
	public Sprite faceTypeHappy;
	public Sprite faceTypeChaos;
	public Sprite faceTypeCalm;
	public Sprite faceTypeHurt;

	public int tontDis = 10;
	/// <summary>
	/// Manhattan tile distance under which the monster chases and at or beyond which the
	/// notification handler removes it; re-rolled after each step from tontDis.
	/// </summary>
	private float currentTontDis = 10f;
	public SpriteRenderer shadow;

	public int mIndex;
	public int mmIndex;

	/// <summary>
	/// These strings are the exact values that ShowFace compares against; Update picks one of them
	/// at random.
	/// </summary>
	public static string[] faceTypes = new string[]{"shock","happy","chaos","calm","hurt"};
	private SpriteRenderer face;
	private float currentCountingTimeToChangeFace = 0f;

	public Vector3 bodyFaceLeftPos = new Vector3(-0.18f,-0.15f,0f);
	public Vector3 bodyFaceRightPos = new Vector3(0.18f,-0.15f,0f);

	private float nextTargetTimeToChangeFace = 2f;

	// Use this for initialization
	void Start () {
		isoObject = this.GetComponent<IsoObject>();
		shadow = this.transform.FindChild("shadow").GetComponent<SpriteRenderer>();
		NotificationCenter.DefaultCenter.AddObserver(this,"playerPositionChangedAndStillAlive");
		face = this.transform.FindChild("face").GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Runs when the notification registered in Start is posted. The monster fades out and is
	/// destroyed only when the player cannot move to its position and it is at least currentTontDis
	/// tiles away.
	/// </summary>
	void playerPositionChangedAndStillAlive (){
		//check if player is moving to a location without enough distance, dead monsters
		if(!TGUtility.CanPlayerMoveTo(TGGameController.GetInstance().player.isoObject.Position,isoObject.Position)){
			int manhDis = ManhatonDistanceWith(TGGameController.GetInstance().player.isoObject.Position);
			if(manhDis >= currentTontDis){
				body.DOFade(0f,0.8f).OnComplete(()=>{
					GameObject.Destroy(this.gameObject);
				});
			}
		}
	}
			
	// Update is called once per frame
	void Update () {
		if(TGGameController.GetInstance().isGaming == false){
			return;
		}

		// isAlive is false until the drop-in finishes and after a hit, so a monster that is
		// falling or flying off neither moves nor scores again.
		if(isAlive && TGGameController.GetInstance().player.canMove){
			currentMoveDuration += Time.deltaTime;
			int dis = ManhatonDistanceWith(TGGameController.GetInstance().player.isoObject.Position);
			if(currentMoveDuration > targetMoveDuration  && dis < currentTontDis){
				currentMoveDuration = 0f;
				// Only +x and +y are candidates; shuffling makes the choice of which to try first
				// random, and the first existing tile free of other monsters wins.
				List<Vector2> tPoses = new List<Vector2>();
				tPoses.Add(new Vector2(isoObject.Position.x+1,isoObject.Position.y));
				tPoses.Add(new Vector2(isoObject.Position.x,isoObject.Position.y+1));
				MethodLibrary.Shuffle(tPoses);
				//choose one blank to move
				foreach (Vector2 xx in tPoses) {
					TGTile to = TGGameController.GetInstance().map.FindTileAt(xx);
					if(to){
						if(!IsWorldMapHasMonsterInBlockPos(xx)){
							MoveToPos(new Vector3(xx.x,xx.y,isoObject.Position.z),6f);
							// The threshold is rebuilt as 0.8 × tontDis plus a random term, so
							// chase range varies per step; with tontDis 10 the base part is 8.
							currentTontDis = tontDis * 0.8f + Random.Range(tontDis,tontDis*0.4f);
							break;
						}
					}
				}
			}

			// Monster coordinates are rounded by adding 0.5 and truncating, and the player's
			// target is truncated. A sum of two absolute integers is below 1 only when both are 0,
			// so this fires only when the monster's tile equals the tile the player is heading to.
			float px2MonsterDis = Mathf.Abs((int)(isoObject.Position.x + 0.5f) - (int)TGGameController.GetInstance().player.targetPos.x) + Mathf.Abs((int)(isoObject.Position.y + 0.5f )- (int) TGGameController.GetInstance().player.targetPos.y);
			if(px2MonsterDis < 1f){//monster get px's
				Instantiate(deadEffect,transform.position,Quaternion.identity);
				TGGameController.GetInstance().GetScoreMeatAtPos(transform.position,1);
				isAlive = false;
				Vector3 targetPos = transform.position;
				Bounds vb  = ROHelper.ViewPortInCamWorldBounds();
				// A 50/50 pick between flying off right or left, 1.5 view half-widths sideways and
				// 8 units up.
				bool direction = Random.Range(0,2) == 1 ? false : true;
				if(direction){
					targetPos.x = targetPos.x + vb.extents.x *1.5f;
				}else{
					targetPos.x = targetPos.x - vb.extents.x *1.5f;
				}
				targetPos.y = targetPos.y + 8;
				// Disabling the IsoObject appears intended to let the plain transform tweens below
				// move the sprite freely while it spins away.
				isoObject.enabled = false;

				Camera.main.DOShakePosition(0.1f,0.5f,3,40f);
				ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.hitClip,transform.position,1);

				transform.DORotate(new Vector3(0,0,720),1.4f,RotateMode.FastBeyond360);
				transform.DOMove(targetPos,1f).OnComplete(()=>{
					GameObject.Destroy(this.gameObject);
				});
			}
			currentCountingTimeToChangeFace += Time.deltaTime;
			if(currentCountingTimeToChangeFace >= nextTargetTimeToChangeFace){
				currentCountingTimeToChangeFace = 0f;
				ShowFace(faceTypes[Random.Range(0,faceTypes.Length)]);
			}

		}
		//change depth
		float distance = Mathf.Sqrt(Mathf.Pow(isoObject.Position.x - TGGameController.GetInstance().player.isoObject.Position.x,2f)+Mathf.Pow(isoObject.Position.y - TGGameController.GetInstance().player.isoObject.Position.y,2f));
		// Shadow is drawn one order below the body and the face one above, so the three stay
		// stacked as the iso depth changes.
		body.sortingOrder = isoObject.Depth;
		shadow.sortingOrder = body.sortingOrder-1;
		face.sortingOrder  = body.sortingOrder+1;
		Vector3 tBodyPos = body.transform.localPosition;
		// A positive x scale means facing left (see IEMovePos), and the shadow shifts 0.1 to the
		// matching side.
		if(body.transform.localScale.x > 0f){
			shadow.transform.localPosition = new Vector3(tBodyPos.x+0.1f,tBodyPos.y-0.3f,0);
		}else{
			shadow.transform.localPosition = new Vector3(tBodyPos.x-0.1f,tBodyPos.y-0.3f,0);
		}
	}

	/// <summary>
	/// True when any other monster lies within 0.4 units of pos; the monster itself is skipped so
	/// its own tile never blocks it.
	/// </summary>
	public bool IsWorldMapHasMonsterInBlockPos(Vector2 pos){
		foreach (TGMonster tm in TGGameController.GetInstance().monsters) {
			if(Vector2.Distance(tm.isoObject.Position,pos) <= 0.4f && tm != this){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each axis difference is truncated toward zero before summing, e.g. differences 1.7 and -0.6
	/// give 1 + 0 = 1.
	/// </summary>
	int ManhatonDistanceWith(Vector2 pos){
		return Mathf.Abs((int)(isoObject.Position.x - pos.x)) + Mathf.Abs((int)(isoObject.Position.y - pos.y));
	}
	public void ShowAtPos(Vector3 pos){
		StartCoroutine(IEShowAtPos(pos));
	}

	/// <summary>
	/// Fetches IsoObject itself so it does not depend on Start having run. Starts 20 units higher
	/// in z and bounces down over 0.2 s, and only then sets isAlive.
	/// </summary>
	IEnumerator IEShowAtPos(Vector3 pos){
		Vector3 overPos = pos;
		isoObject = this.GetComponent<IsoObject>();
		overPos.z += 20.0f;
		isoObject.Position = overPos;
		yield return DOTween.To(()=> isoObject.Position, x=> isoObject.Position = x, pos, 0.2f).SetEase(Ease.OutBounce).WaitForCompletion();
		isAlive = true;
	}

	public void MoveToPos(Vector3 v,float speed= 8){
		StartCoroutine(IEMovePos(v,speed));
	}
	public IEnumerator IEMovePos(Vector3 v,float speed){
		// Waits for the previous step's tween, so calls made while moving are run one after
		// another rather than together.
		while(moveTween != null && moveTween.IsPlaying()){
			yield return new WaitForEndOfFrame();
		}
		// Moving to a larger x mirrors the body (scale -1) and uses the right-facing offset;
		// otherwise it is unmirrored with the left offset.
		if(v.x >  isoObject.Position.x ){
			body.transform.localScale = new Vector3(-1,1,1);
			body.transform.localPosition = bodyFaceRightPos;
		}else{
			body.transform.localScale = new Vector3(1,1,1);
			body.transform.localPosition = bodyFaceLeftPos;
		}
		Sequence seq = DOTween.Sequence();
		// A short hop of the body sprite, up to 0.15 in 0.1 s and then down to -0.15 in 0.05 s,
		// played alongside the slide.
		seq.Append(body.transform.DOLocalMoveY(0.15f,0.1f));
		seq.Append(body.transform.DOLocalMoveY(-0.15f,0.05f));

		float dis = Vector3.Distance(isoObject.Position , v);
		// Duration scales with distance, e.g. one tile at Update's speed 6 takes about 0.17 s.
		float time = dis/speed;
		moveTween = DOTween.To(()=> isoObject.Position, x=> isoObject.Position = x, v , time).SetEase(Ease.Linear);
	}

	public void UpdateMonsterBodyPos(){

		// Chooses the face offsets by sprite name; a name not listed leaves the previous offsets
		// unchanged.
		string sName = body.sprite.name;
		if (sName == ("mr_lemon_duck_01")) {
			bodyFaceLeftPos = new Vector3(-0.054f,-0.108f,0f);
			bodyFaceRightPos = new Vector3(0.038f,-0.108f,0f);
		} else if(sName == ("mr_lemon_duck")) {
			bodyFaceLeftPos = new Vector3(-0.054f,-0.108f,0f);
			bodyFaceRightPos = new Vector3(0.038f,-0.108f,0f);
		} else if(sName == ("mr_lemon_blackduck")) {
			bodyFaceLeftPos = new Vector3(-0.046f,-0.142f,0f);
			bodyFaceRightPos = new Vector3(0.072f,-0.125f,0f);
		} else if(sName == ("mr_lemon_blackduck_01")) {
			bodyFaceLeftPos = new Vector3(-0.046f,-0.142f,0f);
			bodyFaceRightPos = new Vector3(0.072f,-0.125f,0f);
		} else if(sName == ("mr_lemon_chick")) {
			bodyFaceLeftPos = new Vector3(-0.046f,-0.142f,0f);
			bodyFaceRightPos = new Vector3(0.072f,-0.125f,0f);
		} else if(sName == ("mr_lemon_chick_01")) {
			bodyFaceLeftPos = new Vector3(-0.046f,-0.142f,0f);
			bodyFaceRightPos = new Vector3(0.072f,-0.125f,0f);
		} else if(sName == ("mr_lemon_cow")) {
			bodyFaceLeftPos = new Vector3(-0.005f,-0.023f,0f);
			bodyFaceRightPos = new Vector3(0.029f,-0.04f,0f);
		} else if(sName == ("mr_lemon_cow_01")) {
			bodyFaceLeftPos = new Vector3(-0.013f,-0.066f,0f);
			bodyFaceRightPos = new Vector3(0.004f,-0.074f,0f);
		} else if(sName == ("mr_lemon_dog")) {
			bodyFaceLeftPos = new Vector3(-0.064f,0.027f,0f);
			bodyFaceRightPos = new Vector3(0.095f,0.002f,0f);
		} else if(sName == ("mr_lemon_dog_01")) {
			bodyFaceLeftPos = new Vector3(-0.064f,0.027f,0f);
			bodyFaceRightPos = new Vector3(0.095f,0.002f,0f);
		} else if(sName == ("mr_lemon_goose")) {
			bodyFaceLeftPos = new Vector3(-0.082f,-0.099f,0f);
			bodyFaceRightPos = new Vector3(0.077f,-0.099f,0f);
		} else if(sName == ("mr_lemon_goose_01")) {
			bodyFaceLeftPos = new Vector3(-0.082f,-0.099f,0f);
			bodyFaceRightPos = new Vector3(0.077f,-0.099f,0f);
		} else if(sName == ("mr_lemon_horse")) {
			bodyFaceLeftPos = new Vector3(-0.066f,0.060f,0f);
			bodyFaceRightPos = new Vector3(0.127f,0.060f,0f);
		} else if(sName == ("mr_lemon_horse_01")) {
			bodyFaceLeftPos = new Vector3(-0.066f,0.085f,0f);
			bodyFaceRightPos = new Vector3(0.077f,0.102f,0f);
		} else if(sName == ("mr_lemon_horse_02")) {
			bodyFaceLeftPos = new Vector3(-0.066f,0.085f,0f);
			bodyFaceRightPos = new Vector3(0.077f,0.102f,0f);
		} else if(sName == ("mr_lemon_pig")) {
			bodyFaceLeftPos = new Vector3(0.051f,-0.091f,0f);
			bodyFaceRightPos = new Vector3(-0.041f,-0.074f,0f);
		} else if(sName == ("mr_lemon_pig_01")) {
			bodyFaceLeftPos = new Vector3(-0.092f,-0.066f,0f);
			bodyFaceRightPos = new Vector3(0.084f,-0.066f,0f);
		} else if(sName == ("mr_lemon_pig_02")) {
			bodyFaceLeftPos = new Vector3(-0.092f,-0.066f,0f);
			bodyFaceRightPos = new Vector3(0.084f,-0.066f,0f);
		} else if(sName == ("mr_lemon_pig_03")) {
			bodyFaceLeftPos = new Vector3(-0.092f,-0.066f,0f);
			bodyFaceRightPos = new Vector3(0.084f,-0.066f,0f);
		} else if(sName == ("mr_lemon_rabbit")) {
			bodyFaceLeftPos = new Vector3(-0.017f,-0.125f,0f);
			bodyFaceRightPos = new Vector3(0.033f,-0.100f,0f);
		} else if(sName == ("mr_lemon_rabbit_01")) {
			bodyFaceLeftPos = new Vector3(-0.017f,-0.125f,0f);
			bodyFaceRightPos = new Vector3(0.033f,-0.100f,0f);
		} else if(sName == ("mr_lemon_sheep")) {
			bodyFaceLeftPos = new Vector3(-0.076f,0.018f,0f);
			bodyFaceRightPos = new Vector3(0.058f,-0.016f,0f);
		} 

		// Reapplies the offset that matches the current facing, using the same scale test as the
		// shadow code in Update.
		if(body.transform.localScale.x > 0f){
			body.transform.localPosition = bodyFaceLeftPos;
		}else{
			body.transform.localPosition = bodyFaceRightPos;
		}
	}

	/// <summary>
	/// Shrinks the face to zero over 0.3 s, swaps the sprite while it is invisible, waits 0.3 s,
	/// then grows it back; an unknown type keeps the current sprite.
	/// </summary>
	public void ShowFace(string type){
		Sequence seq = DOTween.Sequence();
		seq.Append(face.transform.DOScale(0f,0.3f).SetEase(Ease.InBack));
		seq.AppendCallback(()=>{
			if(type == "shock"){
				face.sprite = faceTypeShock;
			}else if(type == "happy"){
				face.sprite = faceTypeHappy;
			}
			if(type == "chaos"){
				face.sprite = faceTypeChaos;
			}
			if(type == "calm"){
				face.sprite = faceTypeCalm;
			}
			if(type == "hurt"){
				face.sprite = faceTypeHurt;
			}
		});
		seq.AppendInterval(0.3f);
		seq.Append(face.transform.DOScale(1f,0.3f).SetEase(Ease.OutBack));
	}

	//destroy this monster
	void DestroyMonster(){
		GameObject.Destroy(this.gameObject);
	}

}
