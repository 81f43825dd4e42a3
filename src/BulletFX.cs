using UnityEngine;

/// <summary>
/// A pooled tracer: shown at the fire point, it flies forward until its life time ends.
/// </summary>
public class BulletFX : MonoBehaviour
{
    public float speed = 500f;
    public float lifeTime = 0.2f;
    float currentLifeTime;

    public void FireBullet(Transform firePoint)
    {
        transform.position = firePoint.position;
        transform.rotation = firePoint.rotation;
        currentLifeTime = 0;
        gameObject.SetActive(true);
    }

    void Update()
    {
        transform.position += transform.forward * speed * Time.deltaTime;
        currentLifeTime += Time.deltaTime;
        if (currentLifeTime > lifeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
