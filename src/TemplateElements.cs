/*
 * Empty asset base type for the dialog element templates.
 */
using UnityEngine;

public class TemplateElements : ScriptableObject
{

}
