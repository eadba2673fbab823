/*
 * Empty component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class DiamondFragment : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
