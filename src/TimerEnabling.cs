/*
 * Refreshes the linked timer display each time this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
public class TimerEnabling : MonoBehaviour
{
    [SerializeField] private TimerUpdateList indicator;
    private void OnEnable()
    {
        indicator.SetView();   
    }

}
