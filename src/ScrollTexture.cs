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
        // Despite the name, the offset goes on the x axis and grows with total game time.
        float offsetY = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offsetY, 0f));
	}
}
