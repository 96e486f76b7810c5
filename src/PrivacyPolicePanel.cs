/*
 * Panel whose close only calls the empty base CloseAction.
 */
using UnityEngine;
using Elronex.Core.Helpers;

public class PrivacyPolicePanel : Panel
{
    public override void CloseAction()
    {
        base.CloseAction();
    }
}
