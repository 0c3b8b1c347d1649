/*
 * Gives components Awake and Start methods that subclasses may override.
 */
using UnityEngine;

public class AppObject : MonoBehaviour
{
    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }
}
