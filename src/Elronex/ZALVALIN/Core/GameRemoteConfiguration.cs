/*
 * Holds remote-tunable game values in three nested serializable groups: coloring, ads and
 * notifications. The outer constructor takes all seven values as one flat list and passes them in
 * order to each group's constructor.
 */
using UnityEngine;

namespace Elronex.ZALVALIN.Core
{
	[System.Serializable]
	public class GameRemoteConfiguration
	{
		/* Gameplay Configs - 3 fields */
		public ColoringSettings coloring;

		/* Ads - 3 fields */
		public AdsSettings ads;

		public NotificationSettings notifications;
		
		/// <summary>
		/// Every argument is positional and unchecked, so swapping two values of the same type,
		/// such as maxZoom and zoomPanOffset, still compiles.
		/// </summary>
		public GameRemoteConfiguration(float holdPaintDelay, float maxZoom, float zoomPanOffset
			, bool adsEnabled, bool bannerEnabled, int interstitialInterval
			, int notFinishedDelay)
		{
			coloring = new ColoringSettings(holdPaintDelay, maxZoom, zoomPanOffset); 
			ads = new AdsSettings(adsEnabled, bannerEnabled, interstitialInterval);
			notifications = new NotificationSettings(notFinishedDelay);
		}

		[System.Serializable]
		public class ColoringSettings
		{
			public float longtap_delay_sec; //RC key: "longtap_delay_sec"
			public float zoom_max; //RC key: "zoom_max"
			public float zoom_pan_offset; //RC key: "zoom_pan_offset"

			/// <summary>
			/// Without arguments, every coloring value is zero.
			/// </summary>
			public ColoringSettings() : this(0f, 0f, 0f) { }

			public ColoringSettings(float longtap_delay_sec, float zoom_max, float zoom_pan_offset)
			{
				this.longtap_delay_sec = longtap_delay_sec;
				this.zoom_max = zoom_max;
				this.zoom_pan_offset = zoom_pan_offset;
			}
		}

		[System.Serializable]
		public class AdsSettings
		{
			public bool enabled; //RC key: "ads_enabled"
			public bool banner; //RC key: "banner_enabled"
			public int interstitial_interval; //RC key: "interstitial_interval"

			/// <summary>
			/// Unlike the other groups, the empty constructor turns ads and banner on, with an
			/// interval of 0.
			/// </summary>
			public AdsSettings() : this(true, true, 0)  { }

			public AdsSettings(bool enabled, bool banner, int interstitial_interval)
			{
				this.enabled = enabled;
				this.banner = banner;
				this.interstitial_interval = interstitial_interval;
			}
		}

		[System.Serializable]
		public class NotificationSettings
		{
			public int not_finished_delay; //RC key: "notfinished_delay_min"

			public NotificationSettings() : this(0) { }

			/// <summary>
			/// The parameter name keeps the minutes unit of the remote key, but the stored field
			/// name drops it.
			/// </summary>
			public NotificationSettings(int notfinished_delay_min)
			{
				this.not_finished_delay = notfinished_delay_min;
			}
		}
	}
}
