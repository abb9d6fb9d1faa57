/*
 * Moves the player along FlyingDirection, which is straight up, at speed units per second, but
 * only during frames whose game state is Playing. At 5 units/s, sixty 1/60 s frames move it 5
 * units up.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance { get; private set; }

    [SerializeField]
    private float speed = 5f;

    public Vector2 FlyingDirection { get; private set; } = new Vector2(0f, 1f);

    private void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (GameManager.Instance.GameState == GameState.Playing)
        {
            transform.position = (Vector2)transform.position + speed * Time.deltaTime * FlyingDirection;
        }
    }
}
