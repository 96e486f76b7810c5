/*
 * Runs an in-app purchase button: a click forwards the configured product ID to the shared
 * IAPController. At start, the price texts are filled from localized templates and their layouts
 * are rebuilt to fit the new text.
 */
using Elronex.Core.Helpers;
using CyneMex.LocalizationModule;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ButtonIAP : MonoBehaviour
{
    #region Serialized fields
    [SerializeField] private Button button;


    [Header("Strings: ")]
    [SerializeField] private string productID;
    [SerializeField] private string detailsTextKey;
    [SerializeField] private string detailsWindowKey;
    [SerializeField] private string underButtonKey;

    [Header("Text components:")]
    [SerializeField] private Text textWithPrice;
    [SerializeField] private Text underButtonText;
    [SerializeField] private Text textWithPriceDetails;
    [SerializeField] private ContentSizeFitter content;
    [SerializeField] private ContentSizeFitter detailsContent;
    #endregion

    private void Start()
    {
        button.onClick.AddListener(Purchase);

        if (textWithPrice != null)
        {
            string localizedText = LocalizationManager.Instance.GetLocalizedLine(detailsTextKey);
            // When the store layer is not initialized, this fixed string replaces the store's
            // localized price. The same price goes into both texts, replacing every PRICE token in
            // each template.
            string price = EasyMobile.InAppPurchasing.IsInitialized() ? EasyMobile.InAppPurchasing.GetProduct(productID).metadata.localizedPriceString : "7.49 $";
            StringBuilder textPrice = new StringBuilder(localizedText);
            textPrice.Replace("PRICE", price);
            textWithPrice.text = textPrice.ToString();

            localizedText = LocalizationManager.Instance.GetLocalizedLine(underButtonKey);
            textPrice = new StringBuilder(localizedText);
            textPrice.Replace("PRICE", price);
            underButtonText.text = textPrice.ToString();

            // Rebuilding after both texts change makes the fitted sizes match the final strings in
            // this frame.
            ForceReconstructLayout(content);

            ForceReconstructLayout(detailsContent);
        }


    }

    /// <summary>
    /// Turns the fitter off, applies its vertical size and forces an immediate rebuild of its
    /// RectTransform, then turns it back on. This sizes the element right away instead of on the
    /// next layout pass.
    /// </summary>
    private void ForceReconstructLayout(ContentSizeFitter contentSize)
    {
        contentSize.enabled = false;
        contentSize.SetLayoutVertical();
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentSize.transform as RectTransform);
        contentSize.enabled = true;
    }

    private void Purchase()
    {
        Singleton<Elronex.Core.IAP.IAPController>.Instance.Purchase(productID);
    }
}
