using System.Collections;
using UnityEngine;

/// <summary>
/// A barricade in adaptive survival that the player opens with points.
/// </summary>
public class Barricade : MonoBehaviour
{
    public int cost;

    public IEnumerator Disable()
    {
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
}
