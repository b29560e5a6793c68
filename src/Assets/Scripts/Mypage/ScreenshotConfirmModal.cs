/*
 * Confirms and uploads a captured screenshot. Open shows the texture and waits for the modal to
 * close. OK checks the one-hour posting limit against the saved last send time, then either
 * uploads or shows the error modal. The upload writes the PNG to persistent storage, posts it to
 * S3 with Cognito credentials, and polls flags set by the asynchronous callback. Success records
 * the send time, notifies the server and moves to the stroll scene; failure shows the error modal
 * and hides this one.
 */
using System;
using System.Collections;
using System.IO;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotConfirmModal : IModal
{
    [SerializeField]
#pragma warning disable 0649
    private RawImage content;
    [SerializeField]
    private GameObject errorModalPrefab;
#pragma warning restore 0649
    private Transform parent;
    private GameManager gameManager;
    private Texture2D screenshot;
    private int userId;

    // コールバック用
    private bool isUploading;
    private bool isSuccess;

    public IEnumerator Open(Transform parent, GameManager gameManager, Texture2D screenshot, int userId)
    {
        this.parent = parent;
        this.gameManager = gameManager;
        this.screenshot = screenshot;
        this.userId = userId;

        this.isUploading = false;
        this.isSuccess = false;

        content.texture = screenshot;

        transform.SetParent(parent, false);
        yield return Show();
        yield return new WaitWhile(() => isOpening);
    }

    public void OnClickCancelButton()
    {
        StartCoroutine(Hide());
    }

    public void OnClickOKButton()
    {
        // 投稿制限の判定を行う
        DateTime lastSendTime = DateTime.Parse(gameManager.saveData.LastScreenshotSendTime);
        // Uploads only once more than an hour has passed since the last send: a press 59 minutes
        // after it shows the error, one at 61 minutes uploads. The saved string must parse.
        if (lastSendTime + TimeSpan.FromHours(1) < DateTime.Now)
        {
            StartCoroutine(UploadScreenshotToS3());
        }
        else
        {
            StartCoroutine(ShowErrorModal());
        }
    }

    private IEnumerator UploadScreenshotToS3()
    {
        // アップロード中はLoading出す
        var loading = gameManager.modal.CreateLoading();
        loading.Open(parent, false);

        isUploading = true;

        // アップロード対象のスクリーンショットを一時保存する
        string filePath = Application.persistentDataPath + Path.DirectorySeparatorChar + "Screenshot.png";
        // The PNG is written to a fixed file name so the upload can read it back as a stream; each
        // upload overwrites the previous file.
        File.WriteAllBytes(filePath, screenshot.EncodeToPNG());

        // アップロード準備
        CognitoAWSCredentials credentials = new CognitoAWSCredentials(
            "YOUR_COGNITO_IDENTITY_POOL_ID",
            RegionEndpoint.APNortheast1
        );
        AmazonS3Client s3Client = new AmazonS3Client(credentials, RegionEndpoint.APNortheast1);
        // PostObjectを使ってUPしてみる
        var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        // The object key depends only on host and user id, so a later upload for the same user
        // replaces the earlier object.
        s3Client.PostObjectAsync(new PostObjectRequest()
        {
            Bucket = "screenshots.media.example",
            Key = string.Format("{0}/Screenshots/{1}.png", Config.Host.ToURL(), userId),
            InputStream = fs,
            CannedACL = S3CannedACL.PublicRead,
            Region = RegionEndpoint.APNortheast1
        }, OnCompletePostObjectAsync);

        // Checked every frame until OnCompletePostObjectAsync clears isUploading.
        yield return new WaitWhile(() => { return isUploading; });

        if (isSuccess)
        {
            // ここで送信に成功していたらThumbnail.save.post して投稿制限解除の時間を記録する。
            gameManager.saveData.LastScreenshotSendTime = System.DateTime.Now.ToString();
            GameAPIRequest<ThumbnailSaveResponseJSON> request = gameManager.api.Post(new ThumbnailSaveRequestJSON());
            yield return request.Send();
        }

        loading.Close();

        if (isSuccess)
        {
            yield return gameManager.modal.CreateAlert().Init(gameManager.text).OpenWithRawText(parent, "写真を\nアップロードしました！");
            gameManager.scene.ChangeScene(GameSceneName.Stroll);
        }
        else
        {
            yield return Instantiate(errorModalPrefab).GetComponent<ScreenshotErrorModal>().Open(parent);
            yield return Hide();
        }
    }

    private void OnCompletePostObjectAsync(AmazonServiceResult<PostObjectRequest, PostObjectResponse> responseObject)
    {
        // Success means the callback carried no exception.
        isSuccess = responseObject.Exception == null;
        isUploading = false;
    }

    /// <summary>
    /// Used when the time limit blocks the upload; this confirm modal hides only after the error
    /// modal closes.
    /// </summary>
    private IEnumerator ShowErrorModal()
    {
        yield return Instantiate(errorModalPrefab).GetComponent<ScreenshotErrorModal>().Open(parent);
        yield return Hide();
    }
}
