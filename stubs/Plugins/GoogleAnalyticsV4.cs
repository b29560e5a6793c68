// Stand-in for the Google Analytics for Unity plugin: the GoogleAnalyticsV4 component, which src/ holds but never calls; it sends nothing.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
}
