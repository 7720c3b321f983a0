/*
 * Beam skill that grows forward from startPoint at a constant moveSpeed, stretching a three-part
 * sprite and its BoxCollider2D to the current length. StartSkill caches sprite widths once per
 * pooled instance and resets the length and the per-cast hit list. Each frame, Update grows the
 * beam and then overlap-checks it. The check destroys any KI_BLAST, applies ULTIMATE_MOVE_0 data
 * to hitboxes and spawns that effect at the contact point.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class FingerBeam : BaseSkill {
	public float height;
	public Transform startPoint;
	public Transform midPoint;
	public Transform endPoint;

	public float moveSpeed;

	float midSprWidth;
	float startSprWidth;
	float endSprWidth;
	Material currentMaterial;

	float currentDistance;
	float moveDirection;
	BoxCollider2D boxCollider2D;
	SpawnPool spawnPool;
	List<int> hitedId;

	public override void StartSkill(BaseCharacter _owner) {
		base.StartSkill(_owner);
		// The cache is built only on the first start, and later starts of the pooled instance just
		// clear hitedId.
		if (hitedId == null) {
			hitedId = new List<int>();
			currentMaterial = midPoint.GetComponent<SpriteRenderer>().material;
			startSprWidth = startPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x;
			midSprWidth = midPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x;
			endSprWidth = endPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x;
			boxCollider2D = GetComponent<BoxCollider2D>();
		} else {
			hitedId.Clear();
		}
		ResetSkill();
	}

	private void ResetSkill() {
		moveDirection = (transform.localScale.x > 0f) ? 1 : -1;
		// The starting length is the sum of the three sprite widths, e.g. 40 + 20 + 40 = 100, with
		// the middle piece at scale 1.
		currentDistance = startSprWidth + midSprWidth + endSprWidth ;
		// endPoint position
		Vector3 v3 = startPoint.right * moveDirection;
		endPoint.position = startPoint.position + v3 * currentDistance;
		
		// boxcollider 2d
		Vector2 v2 = boxCollider2D.size;
		// The collider width equals the length and its x offset is half of it, so the box runs
		// from the object's origin out to the tip.
		v2.x = currentDistance;
		boxCollider2D.size = v2;
		v2.y = 0;
		v2.x /=  2;
		boxCollider2D.offset = v2;

		Vector3 v3scale = midPoint.localScale;
		v3scale.x = 1;
		midPoint.localScale = v3scale;
	}

	#region METHODS
	private void OnSpawned(SpawnPool pool) {
		spawnPool = pool;
	}

	void Update () {
		Move();
		CheckHit();
	}

	void Move () {
		
		Vector3 v3 = startPoint.right * moveDirection;
		currentDistance += moveSpeed * Time.deltaTime;
		endPoint.position = startPoint.position + v3 * currentDistance;
		
		// boxcollider 2d
		Vector2 vector2 = boxCollider2D.size;
		vector2.x = currentDistance;
		boxCollider2D.size = vector2;
		vector2.y = 0;
		vector2.x /=  2;
		boxCollider2D.offset = vector2;

		Vector3 v3scale = midPoint.localScale;
		// The middle piece fills what the end pieces leave. For example, length 160 with widths
		// 40, 20, 40 gives (160 - 80) / 20 = 4, and mainTextureScale gets the same 4 along x.
		v3scale.x = (currentDistance - startSprWidth - endSprWidth)/midSprWidth;
		midPoint.localScale = v3scale;
		currentMaterial.mainTextureScale = new Vector2(v3scale.x, 1);
	}

	private void CheckHit() {
		Vector3 center = (startPoint.position + endPoint.position)/2;
		Vector2 boxSize = new Vector2(Vector3.Distance(startPoint.position, endPoint.position), height);
		// A zero-distance BoxCastAll acts as an overlap test of the box, rotated to startPoint's z
		// angle.
		RaycastHit2D[] hits = Physics2D.BoxCastAll(center, boxSize, startPoint.eulerAngles.z, Vector2.zero, 0, targetMask);
		for (int i = 0; i < hits.Length; i++) {
			if (hits[i].transform == transform)
				continue;
			if (hits[i].collider.CompareTag("KI_BLAST")) {
				hits[i].collider.GetComponent<BaseSkill>().GetDestroy();
				continue;
			}
			// Each hurtbox is hit once per cast.
			HitboxArea hitbox = hits[i].collider.GetComponent<HitboxArea>();
			if (hitbox != null && !hitedId.Contains(hitbox.GetInstanceID())) {
				hitedId.Add(hitbox.GetInstanceID());
				HitData hitData = owner.GetHitData(HitDataIndexName.ULTIMATE_MOVE_0);
				hitbox.parent.OnGetHit(hitData, hits[i].point);
				Transform fx = owner.effectSpam.SpawnPrefab(hitData.hitFx);
				fx.position = hits[i].point;
			}
		}
	}

	void OnDrawGizmos() {
	}
	#endregion

}
