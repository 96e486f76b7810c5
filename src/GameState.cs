using Elronex.ZALVALIN.Core;
using UnityEngine;

/// <summary>
/// All fields are static, so the current selection survives scene loads and lasts until the app
/// exits. Nothing here resets it.
/// </summary>
public class GameState
{
    //Selected number for drawing
    public static int selectedNumber = 1;

    //Draw one fragment or more
    public static bool continuousPaint = false;

    //Current selected color for draw
    public static Color selectedColor;

    //Color image of selected item
    public static Texture2D colorImage;

    //Gray image of selected item
    public static Texture2D grayImage;

    //Selected item name
    public static string libraryItemName;

    //Selected Item is Royal
    public static bool royalItem;

    //Selected item for watching add.
    public static LibraryItem itemWatchingAd;

    
}
