/*
 * Base for dialog containers: Constuct fills a view, and defaultTemplate is the fallback.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class DialogWindowElementContainer : MonoBehaviour
{
    [SerializeField] protected TemplateElements defaultTemplate;
    public abstract void Constuct(DialogWindowElementContainerInfo info);
}
