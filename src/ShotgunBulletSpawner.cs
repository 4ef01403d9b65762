/*
 * Ejects two shells from the shotgun's left and right slots. The side matching the animator's
 * BadBullet gets the death prefab and the other side gets the free one. StartAnimation shows the
 * slot placeholders, and SpawnBullets hides them, plays the open sound and puts physics bodies in
 * their place.
 */
using UnityEngine;

public class ShotgunBulletSpawner : MonoBehaviour
{
    [SerializeField]
    private Rigidbody bulletFree;

    [SerializeField]
    private Rigidbody bulletDeath;

    [SerializeField]
    private Transform leftSpawn;

    [SerializeField]
    private Transform rightSpawn;

    [SerializeField]
    private AbstractShootAnimator shotgunAnimator;

    [SerializeField]
    private AudioSource openAudio;

    [SerializeField]
    private float force = 1;

    public void SpawnBullets()
    {
        // Searches the parents only when the field holds a true null reference, since `is null`
        // skips Unity's overloaded equality check.
        if (shotgunAnimator is null)
            shotgunAnimator = GetComponentInParent<AbstractShootAnimator>();

        leftSpawn.gameObject.SetActive(false);
        rightSpawn.gameObject.SetActive(false);

        openAudio.Play();
        SpawnBullet(leftSpawn, shotgunAnimator.BadBullet == BulletType.Left);
        SpawnBullet(rightSpawn, shotgunAnimator.BadBullet == BulletType.Right);
    }

    private void SpawnBullet(Transform from, bool isBadBullet)
    {
        // Copies the slot's world scale and position, then pushes the shell with a single impulse
        // along the slot's local right axis scaled by force.
        Rigidbody bullet = Instantiate(isBadBullet ? bulletDeath : bulletFree, from.position, from.rotation);
        bullet.transform.localScale = from.lossyScale;
        bullet.AddForce(from.right * force, ForceMode.Impulse);
    }

    public void StartAnimation()
    {
        leftSpawn.gameObject.SetActive(true);
        rightSpawn.gameObject.SetActive(true);
    }
}
