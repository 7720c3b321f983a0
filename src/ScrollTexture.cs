using UnityEngine;

public class ScrollTexture : MonoBehaviour {

    private SpriteRenderer rend;
    public float scrollSpeed = 0.5f;

    // Use this for initialization
    void Start () {
        rend = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        // The x offset grows with total game time.
        float offsetX = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offsetX, 0f));
	}
}
