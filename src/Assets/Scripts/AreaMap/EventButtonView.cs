/*
 * Shows a countdown balloon for one server event on the area map and, when tapped, opens either
 * that event's detail modal or its ranking modal. Init picks the event to show from the parsed
 * event list. It prefers an event whose start has passed and whose publish window is still open,
 * then falls back to one that is published but not yet started, and hides the object if neither is
 * found. Once an event is chosen, UpdateCount runs every second to rewrite the balloon and set the
 * flag that OnClickInternal reads to choose the modal.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EventButtonView : MonoBehaviour {
  [SerializeField] private Text balloonText;

  [SerializeField] private GameObject eventDetailModalPrefab;
  [SerializeField] private GameObject eventRankingModalPrefab;

  private Transform parent;
  private GameManager gameManager;

  private EventDetailResponseJSON.Event eventData;

  private bool duringEvent;
  private bool shouldOpenResult;
  private AreaMapScene areaMapScene;

  /// <summary>
  /// Although it is a coroutine, Init never waits, so every path finishes in its first step. It
  /// must run before OnClick, because the click path reads eventData, parent and gameManager set
  /// here.
  /// </summary>
  public IEnumerator Init(
      Transform parent,
      GameManager gameManager,
      EventDetailResponseJSON json,
      AreaMapScene areaMapScene = null) {

    this.parent = parent;
    this.gameManager = gameManager;
    duringEvent = false;
    shouldOpenResult = false;
    this.areaMapScene = areaMapScene;

    if (json.response.event_list.Length == 0) {
      gameObject.SetActive(false);
      yield break;
    }

    // Times from the JSON are parsed with DateTime.Parse and compared with local DateTime.Now, so
    // both sides are in the device's local clock.
    var now = System.DateTime.Now;
    foreach (var eventItem in json.response.event_list) {
      if (DateTime.Parse(eventItem.start_at) <= now && now <= DateTime.Parse(eventItem.publish_end_at)) {
        eventData = eventItem;
        // duringEvent is true only while end_at has not passed; between end_at and publish_end_at
        // the event is still shown but passed to the detail modal as not running.
        if (now <= DateTime.Parse(eventItem.end_at)) {
          duringEvent = true;
        }
        break;
      }
    }

    if (eventData == null) {
      foreach (var eventItem in json.response.event_list) {
      if (DateTime.Parse(eventItem.publish_start_at) <= now && now < DateTime.Parse(eventItem.start_at)) {
          eventData = eventItem;
          break;
        }
      }
    }

    if (eventData == null) {
      gameObject.SetActive(false);
      yield break;
    }

    // Fires at once and then every second until UpdateCount cancels it after publish_end_at.
    InvokeRepeating("UpdateCount", 0, 1f);
  }

  private void UpdateCount() {
    var now = System.DateTime.Now;
    var startAt = System.DateTime.Parse(eventData.start_at);
    var endAt = System.DateTime.Parse(eventData.end_at);
    // Results count as being tallied for one hour after end_at: with end_at 20:00 the tallying
    // text shows until 21:00, then the results text until publish_end_at.
    var aggregatedAt = endAt.AddHours(1);
    var publishEndAt = System.DateTime.Parse(eventData.publish_end_at);

    if (now < startAt) {
      balloonText.text = "開催まで" + ToTimeText(startAt - now);
    } else if (now <= endAt) {
      balloonText.text = "残り" + ToTimeText(endAt - now);
    } else if (now <= aggregatedAt) {
      balloonText.text = "集計中";
    } else if (now < publishEndAt) {
      balloonText.text = "結果発表";
      // Once set, shouldOpenResult is never cleared here, so every later tap opens the ranking
      // modal.
      shouldOpenResult = true;
    } else {
      CancelInvoke();
      gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Only the largest nonzero unit is shown, truncated: 1 day 5 hours gives "1日", and 59 minutes 59
  /// seconds gives "59分".
  /// </summary>
  private string ToTimeText(TimeSpan span) {
    if (span.Days > 0) {
      return span.Days + "日";
    } else if (span.Hours > 0) {
      return span.Hours + "時間";
    } else if (span.Minutes > 0) {
      return span.Minutes + "分";
    } else {
      return span.Seconds + "秒";
    }
  }

  public void OnClick() {
    StartCoroutine(OnClickInternal());
  }

  private IEnumerator OnClickInternal() {
    if (shouldOpenResult) {
      yield return Instantiate(eventRankingModalPrefab).GetComponent<EventRankingModal>()
          .Init(gameManager, eventData).Open(parent);
    } else {
      yield return Instantiate(eventDetailModalPrefab).GetComponent<EventDetailModal>()
          .Open(parent, gameManager, eventData, duringEvent, false, areaMapScene);
    }
  }
}
