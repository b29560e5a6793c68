/*
 * Only stores the GoogleAnalyticsV4 reference given at construction.
 */
using UnityEngine;

public class GoogleAnalyticsSDKAdapter {

	private GoogleAnalyticsV4 googleAnalytics;

	public GoogleAnalyticsSDKAdapter(GoogleAnalyticsV4 googleAnalytics) {
		this.googleAnalytics = googleAnalytics;
	}
}
