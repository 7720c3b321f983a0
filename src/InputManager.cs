/*
 * Reads the ControlFreak2 virtual controls and stores them in public fields, which the player
 * states read as a snapshot for each frame. The stick is normalized, so any tilt becomes unit
 * length. Fields filled by GetButtonDown are true only on the frame the button is pressed, while
 * blockHold and charge stay true while the button is held.
 */
using UnityEngine;
using ControlFreak2;

public class InputManager {

	[HideInInspector]
	public float moveX;
	[HideInInspector]
	public float moveY;
	[HideInInspector]
	public bool attack;
	[HideInInspector]
	public bool charge;
	[HideInInspector]
	public bool blockPress;
	[HideInInspector]
	public bool blockHold;
	[HideInInspector]
	public bool ki;
	[HideInInspector]
	public bool teleport;
    [HideInInspector]
    public bool screenTab;

    public void UpdateInput()
    {
		moveX = CF2Input.GetAxis("Horizontal");
		moveY = CF2Input.GetAxis("Vertical");
        Vector2 inputMove = new Vector2(moveX,moveY);
        // Unity's Normalize turns a near-zero vector into zero, so an untouched stick still reads
        // 0,0. A tilt of (0.3,0.4) becomes (0.6,0.8).
        inputMove.Normalize();
        moveX = inputMove.x;
        moveY = inputMove.y;
        attack = CF2Input.GetButtonDown("ATK");
        ki = CF2Input.GetButtonDown("KI");
        teleport = CF2Input.GetButtonDown("TELEPORT");
        blockPress = CF2Input.GetButtonDown("BLOCK");
        blockHold = CF2Input.GetButton("BLOCK");
        charge = CF2Input.GetButton("CHARGE");
        screenTab = CF2Input.GetButtonDown("SCREEN_TAB");
    }
}
