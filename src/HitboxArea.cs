using UnityEngine;

// A fighter's hurtbox (with its BoxCollider2D); skills and strikes find the fighter through it.
public class HitboxArea : MonoBehaviour
{
    public BaseCharacter parent;

    void Awake()
    {
        parent = GetComponentInParent<BaseCharacter>();
    }
}
