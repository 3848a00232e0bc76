/*
 * Spins the object about its z axis by speed degrees per second.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace



public class ColorChacnger : MonoBehaviour
{
    public int speed;

    private void Update()
    {
        transform.Rotate(0, 0, speed * Time.deltaTime);
    }
}
