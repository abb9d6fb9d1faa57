using UnityEngine;

public class MissileController : MonoBehaviour
{
    public int difficultyIndex;

    /// <summary>Explodes where it is and goes back to the pool.</summary>
    public void Die()
    {
        GameManager.Instance.PlayMissileExplosion(transform.position);
        gameObject.SetActive(false);
    }
}
