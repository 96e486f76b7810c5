using System.Collections.Generic;
using Elronex.ZALVALIN.Core;
using UnityEngine;

/// <summary>
/// The palette under the board: one ColorButton per number, and the brush menu.
/// </summary>
public class BottomButtons : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private Transform content;
    [SerializeField] private ColorButton buttonPrefab;
    [SerializeField] private UIBrushMenu brushMenu;

    private readonly List<ColorButton> buttons = new List<ColorButton>();
    private bool menuReady;

    /// <summary>
    /// Colour i gets number i + 1; number 1 is selected, and everything is shown.
    /// </summary>
    public void Init(List<Color> colors)
    {
        foreach (ColorButton old in buttons)
        {
            Destroy(old.gameObject);
        }
        buttons.Clear();
        for (int i = 0; i < colors.Count; i++)
        {
            ColorButton button = Instantiate(buttonPrefab, content);
            button.Init(i + 1, colors[i], Select);
            buttons.Add(button);
        }
        if (!menuReady)
        {
            brushMenu.Initialize();
            menuReady = true;
        }
        Select(1);
        SetAlpha(1);
        SetButtonsActive(true);
        SetBrushesActive(true);
    }

    /// <summary>
    /// Makes the number and its colour the ones painted with.
    /// </summary>
    public void Select(int number)
    {
        GameState.selectedNumber = number;
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].SetSelected(i + 1 == number);
        }
        if (number <= buttons.Count) GameState.selectedColor = buttons[number - 1].Color;
    }

    public void SetAlpha(float alpha)
    {
        canvasGroup.alpha = alpha;
    }

    public void SetButtonsActive(bool value)
    {
        content.gameObject.SetActive(value);
    }

    public void SetBrushesActive(bool value)
    {
        brushMenu.gameObject.SetActive(value);
    }
}
