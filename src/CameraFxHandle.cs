using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps the camera between the two fighters and shakes it on heavy blows.
/// </summary>
public class CameraFxHandle : SingletonMono<CameraFxHandle>
{
    private Transform p1;
    private Transform p2;
    private Vector3 shake;

    public void SetP(Transform player1, Transform player2)
    {
        p1 = player1;
        p2 = player2;
    }

    void Update()
    {
        Vector3 pos = (p1.position + p2.position) / 2 + shake;
        pos.z = transform.position.z;
        transform.position = pos;
    }

    public void ShakeShort()
    {
        StartCoroutine(Shake(0.2f, 6f));
    }

    public void ShakeNormal()
    {
        StartCoroutine(Shake(0.5f, 10f));
    }

    IEnumerator Shake(float time, float power)
    {
        // The offset flips side every frame until the time runs out.
        while (time > 0)
        {
            shake.x = shake.x > 0 ? -power : power;
            time -= Time.deltaTime;
            yield return null;
        }
        shake = Vector3.zero;
    }
}
