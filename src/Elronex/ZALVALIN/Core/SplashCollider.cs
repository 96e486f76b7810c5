/*
 * Grows a 2D circle trigger from radius zero toward a maximum over time, paints the Tiles it
 * touches, and then switches itself off. The plain Init grows the circle and force-paints any tile
 * it hits. The position Init does not grow; it starts timed paints on tiles within 0.5 of a point
 * and disables after growTime. The tile Init overrides time, radius and smoothing for one run and
 * paints only tiles with the same number, up to a count. The first Init snapshots the serialized
 * settings and Disable restores them, so overrides last a single run. OnEnabled reports true on
 * each reset and false on disable.
 */
using System;
using UnityEngine;
using Elronex.Core.Utilities;
using Elronex.Core.Management;
using Elronex.Core.Helpers;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.Core
{
    public class SplashCollider : MonoBehaviour
    {
       
        /// <summary>
        /// Holds a snapshot of the serialized tuning values, which Disable copies back after each
        /// run.
        /// </summary>
        private class Settings {
            public float growTime;
            public float maxRadius;
            public bool isSmooth;
            public float smoothness;
            public bool strictColor;

            public Settings(float growTime, float maxRadius, bool isSmooth, float smoothness, bool strictColor) {
                this.growTime = growTime;
                this.maxRadius = maxRadius;
                this.isSmooth = isSmooth;
                this.smoothness = smoothness;
                this.strictColor = strictColor;
            }
        }

        private CircleCollider2D sphereCollider;

        public float GrowTime { get { return growTime; } }

        [SerializeField] private float growTime = 1.5f;
        [SerializeField] private float maxRadius = 4.5f;
        [SerializeField] private bool isSmooth = true;

        [SerializeField] private float smoothness = 0.35f;

        [SerializeField] private bool strictColor;

        private bool canGrow;
        private float elapsedTime;

        private Settings defaultSettings;
        private Tile collidedTile;
        public event Action<bool> OnEnabled;

        private int assignedNumber;
        private int floodTilesCount;
        private bool isSet;


        /// <summary>
        /// Runs once, guarded by isSet, so the snapshot holds the inspector values rather than a
        /// later override.
        /// </summary>
        private void StoreDefaults() {
            defaultSettings = new Settings(growTime, maxRadius, isSmooth,smoothness, strictColor);
        }

        /// <summary>
        /// The radius and elapsed time go back to zero so each run grows from the start. The
        /// collider is fetched on first use.
        /// </summary>
        private void ResetValues(bool colliderEnabled = true, bool growing = true) {
            if (sphereCollider == null) {
                sphereCollider = GetComponent<CircleCollider2D>();
            }

            sphereCollider.enabled = colliderEnabled;
            sphereCollider.radius = 0;
            elapsedTime = 0;
            if(OnEnabled != null) {
                OnEnabled(true);
            }
            gameObject.SetActive(true);
            canGrow = growing;
        }

        public void Init() {
            if (!isSet) {
                StoreDefaults();
                isSet = true;
            }

            ResetValues();
        }

        public void Init(Vector3 relativePos) {
            if (!isSet) {
                StoreDefaults();
                isSet = true;
            }

            ResetValues(false, false);

            // Gathers every collider within 0.5 of relativePos. Each one is expected to carry a
            // Tile component.
            Collider2D[] tiles = Physics2D.OverlapCircleAll(relativePos, 0.5f);

            for (int i = 0; i < tiles.Length; i++) {
                tiles[i].gameObject.GetComponent<Tile>().TimedPaint(relativePos);
            }

            // With growth off, this delayed Disable is what ends the run and restores the
            // settings.
            StartCoroutine(Utility.InvokeDelayed(growTime, Disable));
        }

        public void Init(Tile tile, float overTime,  float radius, int floodAmount, bool isSmooth = false) {
            if (!isSet) {
                StoreDefaults();
                isSet = true;
            }

            growTime = overTime;
            maxRadius = radius;
            // Strict mode limits painting to tiles whose number matches the given tile's number.
            strictColor = true;
            assignedNumber = tile.number;
            floodTilesCount = floodAmount;
            this.isSmooth = isSmooth;
            ResetValues();

        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (!canGrow) {
                return;
            }

            collidedTile = other.GetComponent<Tile>();

            if (collidedTile != null) {
                if (!strictColor) {
                    collidedTile.ForcePaint(true, false);
                }
                else {
                    if (collidedTile.number == assignedNumber && collidedTile.legitForFilling) {
                        collidedTile.Paint(true, false, true, true);
                        // Counts down one per matching tile and ends the run early at zero or
                        // below; a floodAmount of 3 stops after the third matching tile.
                        floodTilesCount -= 1;
                        if (floodTilesCount <= 0) {
                            Disable();
                        }
                    }
                }
            }
        }

        private void Update() {
            if (!canGrow) {
                return;
            }
            // Growth continues until Approximate reports the radius close to maxRadius with a
            // tolerance of 0.5, and then the run is disabled.
            if (!sphereCollider.radius.Approximate(maxRadius, 0.5f)) {
                elapsedTime += Time.deltaTime;
                var percent = elapsedTime / growTime;
                // When smoothing is on, percent is raised to the power smoothness; 0.25 to the
                // power 0.35 is about 0.62, so the radius jumps early and then slows. Mathf.Lerp
                // clamps the factor to 0..1.
                sphereCollider.radius = Mathf.Lerp(0, maxRadius, (isSmooth) ? Mathf.Pow(percent, smoothness) : percent);
            }
            else {
                Disable();
            }
        }

        /// <summary>
        /// Restores every overridable setting from the snapshot, so the next plain Init uses the
        /// inspector values again.
        /// </summary>
        private void Disable() {
            canGrow = false;
            sphereCollider.enabled = false;
            gameObject.SetActive(false);
            growTime = defaultSettings.growTime;
            maxRadius = defaultSettings.maxRadius;
            isSmooth = defaultSettings.isSmooth;
            smoothness = defaultSettings.smoothness;
            strictColor = defaultSettings.strictColor;
            if(OnEnabled != null) {
                OnEnabled(false);
            }
        }

        private void OnDestroy() {
            // Drops all subscribers so they are not held by the destroyed object.
            OnEnabled = null;
        }
    }
}
