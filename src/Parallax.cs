using UnityEngine;

public class Parallax : MonoBehaviour {

    private SpriteRenderer renderer;
    public float speed = 0.5f;

    Vector2 offset = new Vector2(0.0f,0.0f);
	// Use this for initialization
	void Start () {
        renderer = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        // Offset is computed from total game time, so changing speed makes the texture jump
        // instead of easing.
        offset.x = Time.time * speed;
        // Reading material gives this renderer its own material instance.
        renderer.material.mainTextureOffset = offset;
	}
}
