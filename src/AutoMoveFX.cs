/*
 * Moves the object every frame by moveDirection times speed per second.
 */
using UnityEngine;

public class AutoMoveFX : MonoBehaviour {

    public Vector3 moveDirection;
    public float speed;

    Transform m_trans;
	void Start () {
        m_trans = transform;
	}
	
	void Update () {
        Vector3 moveStep = moveDirection * speed * Time.deltaTime;
        m_trans.position += moveStep;
	}
}
