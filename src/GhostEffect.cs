/*
 * Draws an afterimage trail behind a sprite. While the trail is active and the game is not paused,
 * it spawns a pooled copy of the current sprite every third frame. Each copy is despawned 15
 * frames later, and every frame the live copies are faded from newest to oldest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class GhostEffect : MonoBehaviour {

    private Color color = new Color(255, 255, 255, 100);
    private List<SpriteRenderer> ghostList = new List<SpriteRenderer>();
    public Transform ghostPrefabs;
	private SpawnPool effectPool;
	public SpriteRenderer spriteRenderer;

	private bool isActive;

    Transform m_Trans;
    private int destroyFrame = 15;
    private float alpha;
    private int frameSpawn;

    // Use this for initialization
    void Start()
    {
        m_Trans = transform;
        effectPool = PoolManager.Pools["InGameEffect"];
        alpha = color.a; 
    }

    public void SetSprSortingOrder(int order) {
        spriteRenderer.sortingOrder = order;
    }

    public void RunGhostFx(Color _color) {
        isActive = true;
        this.color = _color;
        alpha = color.a;
    }

    public void StopGhostFx() {
        isActive = false;
    }


    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale == 0)
            return;

		if (isActive) {

            //Sinh ra quỹ đạo Ghost trail
            if (frameSpawn <= 0)
            {
                SpawnTrailPart();
                // Set to 2 so that the next two frames only count down: spawn, skip, skip, spawn.
                frameSpawn = 2;
            }
            else {
                frameSpawn -= 1;
            }
			float _alpha = alpha;
			// Alpha steps down evenly toward the oldest part: alpha 0.6 with three parts gives
			// 0.4, 0.2 and 0. With no parts the division gives infinity, but the loop does not
			// run.
			float steps = alpha / ghostList.Count;
			for(int i = ghostList.Count - 1;i >= 0; i--){
				_alpha -= steps;
				color.a = _alpha;
				ghostList[i].color = color;
			}
		}

    }




    void SpawnTrailPart()
    {
        Transform ghost = effectPool.Spawn(ghostPrefabs);
        ghost.transform.position = spriteRenderer.transform.position;
        ghost.transform.localScale = spriteRenderer.transform.localScale;
        ghost.transform.rotation = spriteRenderer.transform.rotation;

        SpriteRenderer trailPartRenderer = ghost.GetComponent<SpriteRenderer>();
        trailPartRenderer.sprite = spriteRenderer.sprite;
        trailPartRenderer.sortingOrder = spriteRenderer.sortingOrder;

        // A negative x scale on this object marks it as mirrored, so the copy flips its sprite to
        // match.
        if (m_Trans.localScale.x < 0)
        {
            trailPartRenderer.flipX = true;
        }
        else
        {
            trailPartRenderer.flipX = false;
        }

        ghostList.Add(trailPartRenderer);

		StartCoroutine(FadeTrailPart(trailPartRenderer));

    }

    IEnumerator FadeTrailPart(SpriteRenderer trailPartRenderer)
    {
        // Counts frames, not seconds, so a trail part's life depends on the frame rate.
        int wait = destroyFrame;
        while (wait > 0) {
            wait -= 1;
            yield return null;
        }

        ghostList.Remove(trailPartRenderer);
		effectPool.Despawn(trailPartRenderer.transform);
	}
}
