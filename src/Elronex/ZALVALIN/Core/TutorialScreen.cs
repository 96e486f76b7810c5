/*
 * Displays one tutorial page: its text (localized when a key is given), an optional props instance
 * and an Animator driven by triggers. Init fills the page and may be called again, in which case
 * it replaces the props and keeps the Animator. The owning panel calls PlayAnimation and
 * StopAnimation as the page becomes visible or hidden.
 */
using CyneMex.LocalizationModule;
using UnityEngine;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.Core
{
    public class TutorialScreen : MonoBehaviour
    {
        /// <summary>
        /// Trigger that StopAnimation fires; it is also Init's default for name.
        /// </summary>
        private const string DefaultAnimation = "Default";

        [SerializeField] private Text message;
        [SerializeField] private Transform propsZone;
        public Button ContinueButton;

        [SerializeField] private RuntimeAnimatorController controller;
        private Animator animator;
        private string animatorTrigger;
        private GameObject propsObject;

        private RectTransform rectTransform;

        public string Name { get; private set; }


        /// <summary>
        /// Looked up on first access and cached afterwards.
        /// </summary>
        public RectTransform RectTransform
        {
            get
            {
                if (rectTransform == null)
                {
                    rectTransform = this.GetComponent<RectTransform>();
                }

                return rectTransform;
            }
        }

        public void Init(string message, string animationTrigger, GameObject animationProps, string localizedKey, string name = DefaultAnimation)
        {
            // Name also labels the GameObject at the end of Init.
            Name = name;

            animatorTrigger = animationTrigger;

            // With no key, the page's own message is shown.
            if (string.IsNullOrEmpty(localizedKey) == false)
            {
                this.message.text = LocalizationManager.Instance.GetLocalizedLine(localizedKey);
            }
            else
            {
                this.message.text = message;
            }

            // A repeated Init destroys the previous props before creating new ones.
            if (propsObject != null)
            {
                Destroy(propsObject);
            }

            if (animationProps != null)
            {
                propsObject = Instantiate(animationProps, propsZone);
                propsObject.name = "AnimationProps";
            }

            // The Animator is added at runtime only once and carries the serialized controller.
            if (animator == null)
            {
                animator = gameObject.AddComponent<Animator>();
                animator.runtimeAnimatorController = controller;
            }

            gameObject.name = "Tutorial " + Name;
        }

        public void EnableContinueButton(bool value)
        {
            ContinueButton.gameObject.SetActive(value);
        }

        public void PlayAnimation()
        {
            // Pages with no trigger set play nothing, and a screen without Init has no Animator
            // yet.
            if (animator != null && string.IsNullOrEmpty(animatorTrigger) == false)
            {
                animator.SetTrigger(animatorTrigger);
            }
        }

        public void StopAnimation()
        {
            if (animator != null)
            {
                animator.SetTrigger(DefaultAnimation);
            }
        }

    }
}
