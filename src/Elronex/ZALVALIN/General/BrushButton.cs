using UnityEngine;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.General
{
    /// <summary>
    /// A brush of the brush menu with its count. A click makes it the board's brush, or turns it
    /// off again; with none left it opens the tool window, whose reward adds ToolsAddAmount.
    /// </summary>
    public class BrushButton : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private Image icon;
        [SerializeField] private Text amountText;
        [SerializeField] private BrushButtonToggle toggle;

        /// <summary>
        /// Brushes one reward adds.
        /// </summary>
        public int ToolsAddAmount = 2;

        private Playfield.BrushType type;

        public void Init(Playfield.BrushType type, Sprite sprite, int amount)
        {
            this.type = type;
            icon.sprite = sprite;
            gameObject.name = type.ToString();
            ShowAmount(type, amount);
            button.onClick.AddListener(OnClick);
            Playfield.OnBrushAmountChanged += ShowAmount;
        }

        public void Deinitialize()
        {
            button.onClick.RemoveListener(OnClick);
            Playfield.OnBrushAmountChanged -= ShowAmount;
        }

        private void ShowAmount(Playfield.BrushType brush, int amount)
        {
            if (brush == type) amountText.text = amount.ToString();
        }

        private void OnClick()
        {
            SoundManager.Instance.PlayButton();
            if (toggle.IsOn)
            {
                BrushButtonToggle.Deactivate();
            }
            else if (GameController.instance.PlayerData.GetBrushAmount(type) <= 0)
            {
                GameController.instance.ShowAdToolWindow(type, Reward);
            }
            else
            {
                toggle.Activate();
                Playfield.Instance.Brush = type;
            }
        }

        private void Reward()
        {
            Playfield.Instance.AddBrush(type, ToolsAddAmount);
            DialogWindow.Instance.OnCloseWindow();
        }
    }
}
