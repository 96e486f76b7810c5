/*
 * Rebuilds a ContentSizeFitter container's layout immediately rather than waiting for Unity's
 * usual layout pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceRoyalConstructor : MonoBehaviour
{
    [SerializeField] private ContentSizeFitter container;
    [SerializeField] private Text priceText;
    [SerializeField] private Text priceSaleText;
    [SerializeField] private Text periodText;
    
    private void Constuct(int price, int salePercent, string period)
    {
        ForceReconstructLayout(container);
    }
    
    
    /// <summary>
    /// Turns the fitter off, applies its vertical sizing, forces the RectTransform's layout rebuild
    /// in the same frame, then turns the fitter back on.
    /// </summary>
    private void ForceReconstructLayout(ContentSizeFitter contentSize)
    {
        contentSize.enabled = false;
        contentSize.SetLayoutVertical();
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentSize.transform as RectTransform);
        contentSize.enabled = true;
    }
}
