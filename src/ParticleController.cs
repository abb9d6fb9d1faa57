using System.Collections;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    [SerializeField]
    private float duration = 1f;

    /// <summary>Plays the explosion, then goes back to the pool after its duration.</summary>
    public void StartExposion()
    {
        StartCoroutine(Exploding());
    }

    private IEnumerator Exploding()
    {
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }
}
