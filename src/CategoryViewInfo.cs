/*
 * A serializable value that pairs a string id with a color and a sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct CategoryViewInfo
{
    public string id;
    public Color color;
    public Sprite sprite;
}
