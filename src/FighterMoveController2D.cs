using UnityEngine;

/// <summary>
/// Moves a fighter inside the map's bounds. Fighters fly: there is no gravity here, the states add
/// their own. The flags describe the last move.
/// </summary>
public class FighterMoveController2D : MonoBehaviour
{
    public Vector2 velocity;
    public bool becameGroundedThisFrame, hitWall, hitSky;

    Transform _trans;
    BaseCharacter fighter;
    MapInfo map;

    public bool isGrounded { get { return _trans.position.y <= map.ground; } }

    void Awake()
    {
        _trans = transform;
        fighter = GetComponent<BaseCharacter>();
        map = FindObjectOfType<MapInfo>();
    }

    public void move(Vector2 delta)
    {
        Vector3 pos = _trans.position;
        Vector2 next = (Vector2)pos + delta;
        float x = Mathf.Clamp(next.x, map.left, map.right);
        float y = Mathf.Clamp(next.y, map.ground, map.sky);
        hitWall = x != next.x;
        hitSky = next.y > map.sky;
        becameGroundedThisFrame = y <= map.ground && pos.y > map.ground;
        velocity = Time.deltaTime > 0 ? new Vector2(x - pos.x, y - pos.y) / Time.deltaTime : Vector2.zero;
        _trans.position = new Vector3(x, y, pos.z);
    }

    // An attack lunge: it stops where the bodies meet, half a reach before the opponent's hurtbox,
    // so that strikes and shots from there still land.
    public void moveATK(Vector2 delta)
    {
        float gap = fighter.atkRange / 2;
        RaycastHit2D hit = Physics2D.Raycast(_trans.position, delta, delta.magnitude + gap, fighter.opMask);
        if (hit)
        {
            delta = delta.normalized * Mathf.Max(0, hit.distance - gap);
        }
        move(delta);
    }

    // An offset of 80 behind, before, above or below the opponent that stays inside the map.
    public Vector2 CalDashPosition(Vector3 opPos)
    {
        float d = Random.Range(0, 2) == 0 ? 80f : -80f;
        Vector2 offset = Random.Range(0, 2) == 0 ? new Vector2(d, 0) : new Vector2(0, d);
        if (opPos.x + offset.x < map.left || opPos.x + offset.x > map.right || opPos.y + offset.y < map.ground || opPos.y + offset.y > map.sky)
        {
            offset = -offset;
        }
        return offset;
    }
}
