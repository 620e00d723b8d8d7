/*
 * Runs a field of drifting clouds. Each frame it moves every child cloud along speedVector scaled
 * by that cloud's speed and destroys clouds past the right or bottom of the view bounds. It counts
 * the rest as below or above the top edge, and when the timer runs out it spawns one cloud into
 * each band that holds fewer than maxCloudNum (5). CreateCloud tries up to 10 random positions
 * that stay 2.5 units away from existing clouds.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

public class TGSmokeEmmiter : MonoBehaviour {

    public Transform cloudPrefab;

    public Sprite[] cloudSprites;

    private Vector2 speedVector = new Vector2(0.36f, 0.5f);
    private float speedMax = 1f;
    private float speedMin = 0.3f;
    private float scaleMax = 1f;
    private float scaleMin = 0.6f;
    /// <summary>
    /// The first spawn happens after 0.4 s; later intervals come from the random reset below.
    /// </summary>
    private float timeToGenerateCloud = 0.4f;

    private int maxCloudNum = 5;

    List<Transform> toRemove = new List<Transform>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        timeToGenerateCloud -= Time.deltaTime;

        Bounds bs = ROHelper.ViewPortInCamWorldBounds(null);

        int childCount = transform.childCount;
        int topNum = 0;
        int bottomNum = 0;

        // Removal is deferred until after the loop so that the child indexes stay valid while
        // iterating.
        toRemove.Clear();
        for (int i = 0; i < childCount; i++)
        {
            Transform child = transform.GetChild(i);

            Vector3 childPos = child.position;
            // For example, a speed of 0.5 with deltaTime 0.02 gives a step of (0.0036, 0.005).
            Vector2 delta = speedVector * child.GetComponent<TGCloud>().speed * Time.deltaTime;
            childPos.x += delta.x;
            childPos.y += delta.y;
            child.position = childPos;

            // A cloud is removed once it is 3 units past the right edge or 7 units below the
            // bottom.
            if (child.position.x > bs.max.x + 3f || child.position.y < bs.min.y - 7f)
            {
                toRemove.Add(child);
            }
            else
            {
                if(child.position.y < bs.max.y)
                {
                    bottomNum++;
                }else{
                    topNum++;
                }
            }
        }

        foreach (Transform child in toRemove)
        {
            Destroy(child.gameObject);
        }

        if (timeToGenerateCloud <= 0)
        {
            // Random.Range with two ints excludes the upper bound, so the next interval is 1 or 2
            // seconds.
            timeToGenerateCloud = Random.Range(1, 3);

            if (bottomNum < maxCloudNum)
            {
                CreateCloud(bs, true);
            }

            if (topNum < maxCloudNum)
            {
                CreateCloud(bs, false);
            }
        }
	}

    void CreateCloud(Bounds bs, bool insideBounds)
    {
        Transform cloud = Instantiate(cloudPrefab);
        cloud.GetComponent<SpriteRenderer>().sprite = cloudSprites[Random.Range(0, cloudSprites.Length)];
        // The new cloud is parented before placement, so it appears among the children that
        // PosCollided checks.
        cloud.parent = transform;

        Vector3 pos = Vector3.zero;
        bool collided = true;
        // If all 10 tries collide, the last position tried is used anyway.
        for (int i = 0; i < 10 && collided; i++)
        {
            pos.x = bs.min.x - 2.3f;
            if (insideBounds)
            {
                // The lower band spans from 6 below the bottom to 6 below the top; the upper band
                // reaches 1.3 half-heights above the top.
                pos.y = Random.Range(bs.min.y - 6, bs.max.y - 6);
            }
            else
            {
                pos.y = Random.Range(bs.max.y - 6, bs.max.y + bs.extents.y * 1.3f);
            }


            bool isInner = false;
            // The int overload returns 0 or 1, so half of the clouds start at a random x inside
            // the bounds rather than just left of them.
            if (Random.Range(0, 2) == 1)
                isInner = true;

            if (isInner)
            {
                float x = Random.Range(bs.min.x, bs.max.x);
                pos.x = x;
            }

            collided = PosCollided(pos);

        }


        // The cloud starts fully transparent and fades in over 0.3 s.
        cloud.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        cloud.GetComponent<SpriteRenderer>().DOFade(1f, 0.3f);
        
        cloud.position = pos;

        cloud.GetComponent<TGCloud>().speed = Random.Range(speedMin, speedMax);

        float scale = Random.Range(scaleMin, scaleMax);
        
        cloud.localScale = new Vector3(scale,scale,scale);

    }

    /// <summary>
    /// Child positions convert to Vector2, so z is ignored in the distance.
    /// </summary>
    bool PosCollided(Vector2 vs)
    {
        int childCount = transform.childCount;

        for (int i = 0; i < childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (Vector2.Distance(vs, child.position) < 2.5f)
                return true;
        }

        return false;
    }
}
