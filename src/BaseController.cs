using UnityEngine;

/// <summary>
/// Base of the scene controllers; subclasses extend Start and call base.Start().
/// </summary>
public class BaseController : MonoBehaviour
{
    protected virtual void Start()
    {
    }
}
