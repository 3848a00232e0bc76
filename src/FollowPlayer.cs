/*
 * Keeps the object level with the player's height; it only ever moves upward, never back down.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace


public class FollowPlayer : MonoBehaviour
{
    public Transform player;

    private void Update()
    {
        if (player.position.y > transform.position.y)
        {
            transform.position = new Vector3(transform.position.x, player.position.y, transform.position.z);
        }
    }
}
