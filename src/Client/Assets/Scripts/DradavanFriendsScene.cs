/*
 * Runs the friends screen as three stacked panels (series list, characters of a series, character
 * detail), each switched on and off via Show and Hide. Enter initializes all three with shared
 * managers, fetches the series list and shows it, and Show starts the tutorial if it has not been
 * done. Selecting an item hides panels, posts a request for the next level, awaits that panel's
 * Load and then shows it. The back button steps one level up, or leaves for the my-page scene from
 * the series list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DradavanFriendsScene : IGameScene
{
  [SerializeField]
  private DradavanCharacterList characterList = null;

  [SerializeField]
  private DradavanCharacterSkinList characterSkinList = null;

  [SerializeField]
  private DradavanCharacterDetail characterDetail = null;

  [SerializeField]
  private GameObject tutorialManager = null;

  [Header("Localization")]
  [SerializeField]
  private Text titleText = null;

  [SerializeField]
  private Text backButtonText = null;

  public override IEnumerator Enter(IGameSceneParameter parameter)
  {
    gameManager.audio.PlayMainBGM();

    characterList.Init(this, gameManager.assetBundle, gameManager.text);
    characterSkinList.Init(this, gameManager.assetBundle, gameManager.text);
    characterDetail.Init(this, gameManager.assetBundle, gameManager.text);

    gameManager.text.SetText(backButtonText, "BACK", 28);

    var request = gameManager.api.Post(new DradavanFriendsSeriesRequestJSON());
    yield return request.Send();

    characterList.Load(request.result);

    characterList.Show();
    characterSkinList.Hide();
    characterDetail.Hide();
  }

  public override IEnumerator Show()
  {
    // Runs only while the tutorial flag is False, and the scene's Show waits for the tutorial's
    // Init to complete.
    if (gameManager.saveData.TutorialDradavan == GameTutorial.BooleanState.False)
    {
      yield return Instantiate(tutorialManager).GetComponent<TutorialManager>().Init(GameTutorial.Type.DradavanCharacter, gameManager);
    }
  }

  public void SelectCharacter(int id, DradavanFriendsSeriesResponseJSON seriesJSON)
  {
    StartCoroutine(SelectCharacterInternal(id, seriesJSON));
  }

  private IEnumerator SelectCharacterInternal(int id, DradavanFriendsSeriesResponseJSON seriesJSON)
  {
    // Both panels are hidden before the request, so while it is in flight no panel reports
    // isShowing and the back button does nothing.
    characterList.Hide();
    characterSkinList.Hide();

    var request = gameManager.api.Post(new DradavanFriendsListRequestJSON(id));
    yield return request.Send();

    yield return characterSkinList.Load(seriesJSON, request.result);
    characterSkinList.Show();
  }

  public void SelectCharacterSkin(int id, DradavanFriendsListResponseJSON listJSON)
  {
    StartCoroutine(SelectCharacterSkinInternal(id, listJSON));
  }

  private IEnumerator SelectCharacterSkinInternal(int id, DradavanFriendsListResponseJSON listJSON)
  {
    characterSkinList.Hide();
    characterDetail.Hide();

    var request = gameManager.api.Post(new DradavanFriendsDetailRequestJSON(id));
    yield return request.Send();

    yield return characterDetail.Load(listJSON, request.result);
    characterDetail.Show();
  }

  private IEnumerator ChangeMyPageSceneAfterSeconds()
  {
    var loading = gameManager.modal.CreateLoading();
    loading.Open(transform, true);
    // The loading modal stays open for 0.25 seconds before the scene change.
    yield return new WaitForSeconds(0.25f);
    gameManager.scene.ChangeScene(GameSceneName.Mypage);
    loading.Close();
  }

  public void OnClickBackButton()
  {
    if (characterList.isShowing)
    {
      StartCoroutine(ChangeMyPageSceneAfterSeconds());
    }
    else if (characterSkinList.isShowing)
    {
      characterSkinList.Hide();
      characterList.Show();
    }
    else if (characterDetail.isShowing)
    {
      characterDetail.Hide();
      characterSkinList.Show();
    }
  }
}
