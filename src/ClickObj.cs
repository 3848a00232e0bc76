/*
 * Moves the object at a constant random velocity, but only after StartMotion is called; until then
 * Update leaves it still.
 */
using UnityEngine;


public class ClickObj : MonoBehaviour
{
    private bool move;
    private Vector2 randomVector;

    public void StartMotion()
    {
        // Random.Range with int arguments excludes the upper bound, so each component is an
        // integer from -5 to 4.
        randomVector = new Vector2(Random.Range(-5, 5),
            Random.Range(-5, 5));
        move = true;
    }

    private void Update()
    {
        if (!move)
        {
            return;
        }

        transform.Translate(randomVector * Time.deltaTime);
    }
}
